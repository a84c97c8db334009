/*
 * One scored candidate option for a unit, where value is the score compared between candidates;
 * ToStringCustom builds debug text from the actor's name when set, the action type, a
 * capturingMine marker when positive, and the score.
 */
using UnityEngine;

public class AIAction
{
    public long value;

    public AIActionType aIActionType;
    
    public V2Int targetPos1000;
    public ThingType buyableThingType;
    public Thing actorThing;
    public Ability ability;
    public int capturingMine;

    public string debugStr;
    public AStarPath aStarPath;

    public AIAction(AIActionType aIActionType)
    {
        this.aIActionType = aIActionType;
    }

    public string ToStringCustom()
    {
        string txt = "";
        if(actorThing)
        {
            txt += actorThing.thingType.technicalName;
        }

        txt += " " + aIActionType.ToString();
        if(capturingMine > 0)
        {
            txt += " capturingMine";
        }
        txt += " " + value.ToString();

        return txt;
    }


}

public enum AIActionType
{
    build,
    move,
    attackPosition,
    ability,
    capture,
    follow,
    pass,
}
