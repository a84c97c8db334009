/*
 * Captures a snapshot of the running match when constructed with arguments. It always records the
 * game step and per-player thing counts. Unless it is a placeholder, it also records thing, arrow,
 * player and dropped-weapon counts, resource totals, thing positions and HP, ability-effect ids,
 * and the sums of created and destroyed ids, all folded into one long sum. The parts are also kept
 * in their own fields, next to the last random range and caller passed in. Managers are found
 * through the scene object named Manager.
 */
using UnityEngine;
using System;

//Can be made into struct
[System.Serializable]
public class CheckSum
{
    public long sum;
    public int allThingsCount;
    public int[] playerThingsCounts;
    public int resourcesTotal;
    public int thingPositions;
    public long thingHps;
    public int pastOrdersCount;
    public int pastOrdersSum;
    public int lastRandomRange;
    public string lastRandomCaller;
    public int gameStepId;
    public int lastCreatedThingIdsSum;//this might be overkill, since the last create wont matter after first there cant be another new thing

    public int lastDestroyedThingIdsSum;
    public int thingAbilityEffectIdSum;

    //This is used by the host to keep track of old ones essentially
    public string str;

    /// <summary>
    /// 1 if this is placeholder for the host
    /// </summary>
    private int isPlaceHolder;


    /// <summary>
    /// Leaves every field at its default without reading any match state.
    /// </summary>
    public CheckSum()
    {

    }
    public CheckSum(int isPlaceholder, int lastRandomRange, string lastRandomCaller)
    {
        this.isPlaceHolder = isPlaceholder;
        this.lastRandomRange = lastRandomRange;
        this.lastRandomCaller = lastRandomCaller;

        General general = GameObject.Find("Manager").GetComponent<General>();
        ManageMatch tmm = general.manageMatch;
        Net net = general.net;

        str = "";


        gameStepId = net.gameStepId;

        allThingsCount = tmm.battleThings.Count;
        sum = 0;
        thingAbilityEffectIdSum = 0;

        // Indexed by player id, so ids must run from 0 to players.Count - 1. These per-player
        // counts go into the sum even for placeholders.
        playerThingsCounts = new int[general.players.Count];
        foreach (Player p in general.players)
        {
            playerThingsCounts[p.id] = p.thingsBattle.Count;
            sum += playerThingsCounts[p.id];
        }

        // A placeholder stops here, so its sum holds only the per-player thing counts.
        if (isPlaceholder == 0)
        {
            //Add general entropy
            sum += tmm.battleThings.Count;//nr things
            sum += tmm.arrows.Count;
            sum += general.players.Count;
            sum += tmm.droppedWeapons.Count;

            //Calculate resources
            for (int i = 0; i < general.players.Count; i++)
            {
                if (general.players[i] != null)
                {
                    for (int r = 0; r < general.manageContent.resourceTypes.Count; r++)
                    {
                        resourcesTotal += general.players[i].resources[r];
                    }
                }
            }

            sum += resourcesTotal;

            Thing t;

            //calculate thing values
            for (int i = 0; i < tmm.battleThings.Count; i++)
            {
                t = tmm.battleThings[i];
                if (t != null)
                {
                    // Each position contributes x + y; for example, a thing at (3000, 5000) adds
                    // 8000. This total is an int, while thingHps is a long.
                    thingPositions += t.currentPos.x + t.currentPos.y;
                    thingHps += t.hp;

                    //ability effects
                    foreach (AbilityEffect ae in t.abilityEffects)
                    {
                        if (ae != null)
                        {
                            thingAbilityEffectIdSum += ae.ability.id;
                        }
                    }
                }
            }

            // These id sums are read from GenerateMap and ManageMatch rather than computed here.
            lastCreatedThingIdsSum = general.generateMap.lastCreatedThingIdsSum;
            lastDestroyedThingIdsSum = general.manageMatch.lastDestroyedThingIdsSum;

            //Add values
            sum += thingPositions;
            sum += thingHps;
            sum += lastCreatedThingIdsSum;
            sum += lastDestroyedThingIdsSum;
            sum += thingAbilityEffectIdSum;
        }
    }
}
