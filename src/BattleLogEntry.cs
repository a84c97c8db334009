/*
 * Records one battle event for the log: its kind, the acting and target things, an optional
 * ability and an amount, plus each thing's type and owner copied when the thing is attached.
 */
using UnityEngine;

public class BattleLogEntry
{
    public BattleLogEntryType battleLogEntryType;
    public Thing actingThing, targetThing;
    public ThingType actingThingType, targetThingType;
    public Player actingThingPlayer, targetThingPlayer;
    public Ability ability;
    public long amount;

    public BattleLogEntry(BattleLogEntryType battleLogEntryType)
    {
        this.battleLogEntryType = battleLogEntryType;
    }

    public void AddActingThing(Thing t)
    {
        actingThing = t;
        // A null thing skips the copy, leaving type and player for the caller to fill.
        if (t != null)
        {
            actingThingType = t.thingType;
            actingThingPlayer = t.player;
        }
    }

    public void AddTargetThing(Thing t)
    {
        targetThing = t;
        if (t != null)
        {
            targetThingType = t.thingType;
            targetThingPlayer = t.player;
        }
    }
}
