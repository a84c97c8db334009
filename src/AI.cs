/*
 * Per-player AI state: per-grid-cell arrays for reservations, shoot targets, goodness and risk,
 * plus one candidate-action list that is cleared and refilled for each unit in turn.
 */
using UnityEngine;
using System.Collections.Generic;

// the main data structure for the AI
public class AI
{
    public Player player;

    public Movement[,] aiReserved;

    public int[,] reservedShootTarget;

    public long[,] locationGoodness;

    public long[,] locationGoodnessKing;
    public long minLocationGoodness;
    public long maxLocationGoodness;
    public long[,] locationRisk;

    public long minLocationRisk;
    public long maxLocationRisk;

    public long ourKingAttackersAIValue;
    public long kingDefendersValue;
    /// <summary>
    /// Reused across units, so GetActionsString prints whatever the list holds when called; the
    /// passed Thing only supplies the header name and does not filter the list.
    /// </summary>
    public List<AIAction> aIActions = new List<AIAction>();
    public List<Thing> ourKingAttackers = new List<Thing>();
    public List<Thing> kingDefenders = new List<Thing>();
    public List<ThingType> recruitList = new List<ThingType>();

    public List<ThingType> recruitListStart = new List<ThingType>();

    public int hasOfferedSurrender;

    public AI(Player p)
    {
        this.player = p;
    }

    public string GetActionsString(Thing t)
    {
        string txt = t.thingType.technicalName + ":\n";
        foreach(AIAction a in aIActions)
        {
            txt += a.ToStringCustom() + "\n";
        }
        return txt;
    }
}
