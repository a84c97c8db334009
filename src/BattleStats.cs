/*
 * Counts one player's battle results: gold by source and, per thing type and per ability, how many
 * were created, bought, lost, killed or cast. Each counter list is indexed in parallel with the
 * content manager's thingTypes or abilities list, so position i means the same type or ability in
 * both. Objects can be copied, summed across battles, turned into a colored summary text, priced
 * for spending and scored. The text builders rank entries by writing counts into the tempSortValue
 * field of the shared ThingType and Ability objects, overwriting those values for any other user.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BattleStats
{
    public int lastRecordedLockStepId;
    public int goldFromKills, goldFromMines, goldFromAbilities;
    public List<int> thingsCreatedPerThingType;
    public List<int> thingsBoughtPerThingType;
    public List<int> lossesPerThingType;
    public List<int> killsPerThingType;
    public List<int> castsPerAbility;
    public int playerID;
    /// <summary>
    /// The General reference is not serialized, so it is null on a deserialized object until
    /// GetStatsString or a constructor sets it.
    /// </summary>
    [System.NonSerialized]
    private General general;

    /// <summary>
    /// Creates one zero counter per thing type and per ability known at construction; content added
    /// later has no slot.
    /// </summary>
    public BattleStats(General general, Player p)
    {
        this.general = general;

        playerID = p.id;

        thingsCreatedPerThingType = new List<int>();
        thingsBoughtPerThingType = new List<int>();
        lossesPerThingType = new List<int>();
        killsPerThingType = new List<int>();

        for (int i = 0; i < general.manageContent.thingTypes.Count; i++)
        {
            thingsCreatedPerThingType.Add(0);
            thingsBoughtPerThingType.Add(0);
            lossesPerThingType.Add(0);
            killsPerThingType.Add(0);
        }

        castsPerAbility = new List<int>();

        for (int i = 0; i < general.manageContent.abilities.Count; i++)
        {
            castsPerAbility.Add(0);
        }
    }

    /// <summary>
    /// Copies the gold totals into new counter lists, so later changes to the copy do not reach the
    /// source; playerID and lastRecordedLockStepId are not copied and stay 0.
    /// </summary>
    public BattleStats(BattleStats b, General general)
    {
        this.general = general;

        goldFromKills = b.goldFromKills;
        goldFromMines = b.goldFromMines;
        goldFromAbilities = b.goldFromAbilities;
        thingsCreatedPerThingType = new List<int>(b.thingsCreatedPerThingType);
        thingsBoughtPerThingType = new List<int>(b.thingsBoughtPerThingType);
        lossesPerThingType = new List<int>(b.lossesPerThingType);
        killsPerThingType = new List<int>(b.killsPerThingType);
        castsPerAbility = new List<int>(b.castsPerAbility);
    }

    /// <summary>
    /// Adds another battle's totals element by element; the loops run over this object's lists, so
    /// the other's lists must be at least as long, and any extra elements in them are ignored.
    /// </summary>
    public void AddNumbersFromOtherBattle(BattleStats b)
    {
        goldFromKills += b.goldFromKills;
        goldFromMines += b.goldFromMines;
        goldFromAbilities += b.goldFromAbilities;

        for (int i = 0; i < thingsCreatedPerThingType.Count; i++)
        {
            thingsCreatedPerThingType[i] += b.thingsCreatedPerThingType[i];
        }
        for (int i = 0; i < thingsBoughtPerThingType.Count; i++)
        {
            thingsBoughtPerThingType[i] += b.thingsBoughtPerThingType[i];
        }
        for (int i = 0; i < lossesPerThingType.Count; i++)
        {
            lossesPerThingType[i] += b.lossesPerThingType[i];
        }
        for (int i = 0; i < killsPerThingType.Count; i++)
        {
            killsPerThingType[i] += b.killsPerThingType[i];
        }
        for (int i = 0; i < castsPerAbility.Count; i++)
        {
            castsPerAbility[i] += b.castsPerAbility[i];
        }
    }

    public string GetStatsString(General general, int includeGeneralStats = 1)
    {
        if (this.general == null)
        {
            // Restores the reference on a deserialized object; GetLossesString relies on it below.
            this.general = general;
        }

        Dictionary<string, string> d = general.localizationManager.dictionary;

        ManageContent manCon = general.manageContent;
        ManageUI manUI = general.manageUI;
        string res = "";

        // Passing 0 leaves out the player name, round and gold lines, keeping only the per-type
        // lists.
        if (includeGeneralStats > 0)
        {
            if (playerID >= 0 && playerID < general.players.Count)
            {
                res += general.players[playerID].name + "\n";
            }
            else
            {
                Debug.LogError("playerid (" + playerID + ") negative or not < general.players.Count (" + general.players.Count + ")");
            }

            res += d["stats_round"] + ": " + lastRecordedLockStepId + "\n";
            res += "\n";
            res += "<color=#" + manUI.colorYellowUIHex + ">" + d["game_end_stats_gold_title"] + ": \n</color>";

            res += d["game_end_stats_gold_mines"] + ": " + goldFromMines + "\n";

            res += d["game_end_stats_gold_abilities"] + ": " + goldFromAbilities + "\n";

            res += d["game_end_stats_gold_kills"] + ": " + goldFromKills + "\n";

            res += "\n\n";
        }
        string createdString = "";
        general.defineThingTypes.ResetTempSortValues();
        // The copy shares the same ThingType objects, so after tempSortValue is rewritten it can
        // be sorted again for the kills list below.
        List<ThingType> sortList = new List<ThingType>(manCon.thingTypes);

        for (int i = 0; i < thingsCreatedPerThingType.Count; i++)
        {
            if (i < manCon.thingTypes.Count)
            {
                // For example, created counts [0, 3, 5] for types A, B, C print as "5 C" then "3
                // B"; types with zero are left out.
                manCon.thingTypes[i].tempSortValue = thingsCreatedPerThingType[i];
            }
            else
            {
                Debug.LogError("not met: i (" + i + ") < mg.thingTypes.Count (" + manCon.thingTypes.Count + ")");
                break;
            }
        }

        // Sorts by descending count; List.Sort is not stable, so types with equal counts may
        // appear in any order.
        sortList.Sort((pn1, pn2) => pn2.tempSortValue.CompareTo(pn1.tempSortValue));

        foreach (ThingType d1 in sortList)
        {
            if (d1.tempSortValue > 0)
            {
                createdString += d1.tempSortValue + " " + d1.name + "\n";
            }
        }
        if (createdString != "")
        {
            res += "<color=#" + manUI.colorHappyGreenHex + ">" + d["game_end_stats_things_created_per_type"] + ": \n</color>" + createdString;
            res += "\n\n";
        }

        string lostString = "";
        // GetLossesString rewrites the same tempSortValue fields, which is why the kills pass
        // resets them again before use.
        lostString = GetLossesString(manCon);
        if (lostString != "")
        {
            res += "<color=#" + manUI.colorRedUIHex + ">" + d["game_end_stats_things_lost_per_type"] + ": \n</color>" + lostString;
            res += "\n\n";
        }
        string killedString = "";
        general.defineThingTypes.ResetTempSortValues();
        for (int i = 0; i < killsPerThingType.Count; i++)
        {
            if (i >= manCon.thingTypes.Count)
            {
                break;
            }
            manCon.thingTypes[i].tempSortValue = killsPerThingType[i];
        }
        sortList.Sort((pn1, pn2) => pn2.tempSortValue.CompareTo(pn1.tempSortValue));

        foreach (ThingType d1 in sortList)
        {
            if (d1.tempSortValue > 0)
            {
                killedString += d1.tempSortValue + " " + d1.name + "\n";
            }
        }
        if (killedString != "")
        {
            res += "<color=#" + manUI.colorYellowUIHex + ">" + d["game_end_stats_things_killed_per_type"] + ": \n</color>" + killedString;
            res += "\n\n";
        }
        string castsString = "";
        // Abilities follow the same rank-and-print scheme through their own tempSortValue.
        manCon.defineAbilities.ResetTempSortValues();
        List<Ability> sortList2 = new List<Ability>(manCon.abilities);

        for (int i = 0; i < castsPerAbility.Count; i++)
        {
            if (i >= manCon.abilities.Count)
            {
                break;
            }
            manCon.abilities[i].tempSortValue = castsPerAbility[i];
        }
        sortList2.Sort((pn1, pn2) => pn2.tempSortValue.CompareTo(pn1.tempSortValue));

        foreach (Ability a in sortList2)
        {
            if (a.tempSortValue > 0)
            {
                castsString += a.tempSortValue + " " + a.name + "\n";
            }
        }
        if (castsString != "")
        {
            res += "<color=#" + manUI.colorYellowUIHex + ">" + d["game_end_stats_things_ability_casts_per_type"] + ": \n</color>" + castsString;
            res += "\n\n";
        }


        return res;
    }

    public string GetLossesString(ManageContent mg)
    {
        string res = "";

        List<ThingType> sortList = new List<ThingType>(mg.thingTypes);

        // Uses the cached general field, so on a deserialized object GetStatsString or a
        // constructor must have set it first.
        general.defineThingTypes.ResetTempSortValues();
        for (int i = 0; i < lossesPerThingType.Count; i++)
        {
            if (i >= mg.thingTypes.Count)
            {
                break;
            }
            mg.thingTypes[i].tempSortValue = lossesPerThingType[i];
        }
        sortList.Sort((pn1, pn2) => pn2.tempSortValue.CompareTo(pn1.tempSortValue));

        foreach (ThingType d in sortList)
        {
            if (d.tempSortValue > 0)
            {
                res += d.tempSortValue + " " + d.name + "\n";
            }
        }
        return res;
    }


    public int SpentForUnits()
    {
        int res = 0;

        // Takes the shorter of the two lists so neither list is indexed past its end when content
        // and counters differ in length.
        int uBound = Mathf.Min(general.manageContent.thingTypes.Count, thingsBoughtPerThingType.Count);

        for (int i = 0; i < uBound; i++)
        {
            ThingType t = general.manageContent.thingTypes[i];
            if (t != null)
            {
                // Only the first price entry counts; for example 3 bought at a first price of 50
                // add 150.
                res += thingsBoughtPerThingType[i] * t.prices[0];
            }
        }

        return res;
    }

    public int CalcScore()
    {
        // The score is the gold earned from kills, mines and abilities; spending does not reduce
        // it.
        return goldFromKills + goldFromMines + goldFromAbilities;
    }
}
