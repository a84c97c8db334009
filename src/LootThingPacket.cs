/*
 * Carries data about one dying thing in public fields: its type, its owner, the killing player and
 * thing, its position and an amount. The constructor sets every field once.
 */
using UnityEngine;
using UnityEngine.UI;

public class LootThingPacket {
    public ThingType dyingThingType;
    public Player dyingThingsPlayer;
    public Player killingPlayer;
    public Thing killingThing;
    public V2Int dyingPos;
    public int amount;

    public LootThingPacket(ThingType dyingThingType, Player dyingThingsPlayer, Player killingPlayer, Thing killingThing, V2Int dyingPos, int amount) {
        this.dyingThingType = dyingThingType;
        this.dyingThingsPlayer = dyingThingsPlayer;
        this.killingPlayer = killingPlayer;
        this.killingThing = killingThing;
        this.dyingPos = dyingPos;
        this.amount = amount;
    }
}
