/*
 * Builds the nine battle types and hands them out in a shuffled cycle. Define must run first: it
 * fetches the sibling General and ManageContent components, fills mg.battleTypes with entries
 * whose ids match their indexes, sets each type's maps and tuning, and derives technical names in
 * PostProcess. NewGame then shuffles every type except the final boss into a private list and
 * picks a random starting point. Each GetNextBattleType call advances one step through that list,
 * wrapping to the start.
 */
using System.Collections.Generic;
using UnityEngine;

public class DefineBattleTypes : MonoBehaviour
{
    private General general;
    private ManageContent mg;
    /// <summary>
    /// Position in the shuffled list of the last type handed out; the next call returns the entry
    /// after it.
    /// </summary>
    private int lastUsedBattleTypeID;
	/// <summary>
	/// Every battle type except the final boss, in random order for the current game.
	/// </summary>
	private List<BattleType> shuffledBattleTypeList = new List<BattleType>();

	public void NewGame()
	{
		// Rebuilt from scratch on each new game, so no order carries over between games.
		shuffledBattleTypeList.Clear();
		shuffledBattleTypeList.AddRange(mg.battleTypes);
		// Index 8 is the final boss set up in Define; it is kept out of the rotation.
		shuffledBattleTypeList.Remove(mg.battleTypes[8]);
		if (shuffledBattleTypeList.Count > 0)
		{
			// Each type gets a random key and the list is sorted by that key, which shuffles it.
			foreach (BattleType battleType in shuffledBattleTypeList)
			{
				battleType.randomValue = general.rnd.Range("DefineBatNewGame1", 0, 10000);
			}
			shuffledBattleTypeList.Sort((BattleType pn1, BattleType pn2) => pn1.randomValue.CompareTo(pn2.randomValue));
		}

		// Random starting index; the first GetNextBattleType call returns the entry after it,
		// wrapping to 0 past the end.
		lastUsedBattleTypeID = general.rnd.Range("DefineBatNewGame2", 0, shuffledBattleTypeList.Count);
	}

	public BattleType GetNextBattleType(WorldCircle c)
	{
		// If NewGame has not filled the list, this logs an error and falls back to the first
		// battle type.
		if (shuffledBattleTypeList.Count <= 0)
		{
			Debug.LogError("GetNextBattleType: shuffledBattleTypeList count = " + shuffledBattleTypeList.Count);
			return mg.battleTypes[0];
		}

		int n = lastUsedBattleTypeID + 1;
		// Wraps around: with 8 entries and lastUsedBattleTypeID 7, n becomes 8 and is reset to 0;
		// a negative stored value is also reset to 0.
		if (n >= shuffledBattleTypeList.Count || n < 0)
		{
			n = 0;
		}
		BattleType battleType = shuffledBattleTypeList[n];

		lastUsedBattleTypeID = n;
		return battleType;
	}

	public void Define()
    {
        general = GetComponent<General>();
        mg = GetComponent<ManageContent>();

        // Creates nine entries whose ids equal their indexes; the blocks below fill them in the
        // same order, so the running counter n must reach each block's intended id.
        for (int i = 0; i < 9; i++)
        {
            mg.battleTypes.Add(new BattleType(i));
        }

        int n = 0;

        BattleType open = mg.battleTypes[n];
        open.name = "Open battle";
        open.guardGroupTypes.AddRange(new GuardGroupType[] { GuardGroupType.boss, GuardGroupType.mass, GuardGroupType.smallGroup });
        open.mapNames.Add("battle_1");
        open.mapNames.Add("battle_2");
        open.mapNames.Add("battle_3");
		open.mapNames.Add("battle_4");
		open.mapNames.Add("battle_5");
		open.mapNames.Add("battle_6");
		open.mapNames.Add("battle_7");
		open.mapNames.Add("battle_8");

        // -------------------------------------------------------------------------------------\\
        n++;
        BattleType siege = mg.battleTypes[n];
        siege.name = "Siege";
        siege.guardGroupTypes.AddRange(new GuardGroupType[] { GuardGroupType.mass });
        // Overrides the default spread of 3 set by the BattleType constructor.
        siege.maxPlacementSpread = 1;
        siege.haveSomeRangedGuards = 1;
        siege.mapNames.Add("battle_range_1");
        siege.mapNames.Add("battle_range_2");
        siege.mapNames.Add("battle_range_3");
		siege.mapNames.Add("battle_range_4");
		// Siege is the only type that gets small map names here.
		siege.mapNamesSmall.Add("battle_range_small_1");
		siege.mapNamesSmall.Add("battle_range_small_2");
		siege.mapNamesSmall.Add("battle_range_small_3");
		siege.mapNamesSmall.Add("battle_range_small_4");
		siege.mapNamesSmall.Add("battle_range_small_5");

		// -------------------------------------------------------------------------------------\\
		n++;
		BattleType ambush = mg.battleTypes[n];
		ambush.name = "Ambush";
		ambush.guardGroupTypes.AddRange(new GuardGroupType[] { GuardGroupType.mass, GuardGroupType.smallGroup });
		ambush.maxPlacementSpread = 1;
		ambush.mapNames.Add("battle_ambush_1");
		ambush.mapNames.Add("battle_ambush_2");
		ambush.mapNames.Add("battle_ambush_3");
		ambush.mapNames.Add("battle_ambush_4");

		// -------------------------------------------------------------------------------------\\
		n++;
        BattleType survival = mg.battleTypes[n];
        survival.name = "Survival";
        survival.guardGroupTypes.AddRange(new GuardGroupType[] { GuardGroupType.mass });
        // Turns off the time limit that the BattleType constructor allows by default.
        survival.canHaveTimeLimit = 0;
        // Four times the default of 1000; PostProcess expects these factors to be given in
        // thousands.
        survival.circleStrengthFactor = 4000;
        survival.maxPlacementSpread = 0;
        survival.mapNames.Add("survive_1");
        survival.mapNames.Add("survive_2");
        survival.mapNames.Add("survive_3");
		survival.mapNames.Add("survive_4");

		// -------------------------------------------------------------------------------------\\
		n++;
        BattleType escape = mg.battleTypes[n];
        escape.name = "Escape";
        escape.guardGroupTypes.AddRange(new GuardGroupType[] { GuardGroupType.mass });
        escape.maxPlacementSpread = 1;
		escape.circleStrengthFactor = 5000;
        escape.mapNames.Add("move_1");
        escape.mapNames.Add("move_2");
        escape.mapNames.Add("move_3");
		escape.mapNames.Add("move_4");

		// -------------------------------------------------------------------------------------\\
		n++;
        BattleType assassinate = mg.battleTypes[n];
        assassinate.name = "Assassinate";
        assassinate.guardGroupTypes.AddRange(new GuardGroupType[] { GuardGroupType.mass, GuardGroupType.smallGroup });
		assassinate.circleStrengthFactor = 4000;
        assassinate.mapNames.Add("boss_1");
        assassinate.mapNames.Add("boss_2");
        assassinate.mapNames.Add("boss_3");
		assassinate.mapNames.Add("boss_4");

		// -------------------------------------------------------------------------------------\\
		n++;
        BattleType mining = mg.battleTypes[n];
        mining.name = "Mine everything";
        mining.guardGroupTypes.AddRange(new GuardGroupType[] { GuardGroupType.boss, GuardGroupType.mass, GuardGroupType.smallGroup });
        mining.canHaveTimeLimit = 0;
        mining.circleStrengthFactor = 1000;
        mining.mapNames.Add("mine_1");
        mining.mapNames.Add("mine_2");
        mining.mapNames.Add("mine_3");
		mining.mapNames.Add("mine_4");

		// -------------------------------------------------------------------------------------\\
		n++;
        BattleType tunnel = mg.battleTypes[n];
        tunnel.name = "Tunnel";
        tunnel.maxPlacementSpread = 1;
        tunnel.guardGroupTypes.AddRange(new GuardGroupType[] { GuardGroupType.boss, GuardGroupType.mass, GuardGroupType.smallGroup });
        tunnel.mapNames.Add("tunnel_1");
        tunnel.mapNames.Add("tunnel_2");
        tunnel.mapNames.Add("tunnel_3");
        tunnel.mapNames.Add("tunnel_4");
		tunnel.mapNames.Add("tunnel_5");

		// -------------------------------------------------------------------------------------\\
		n++;
        BattleType finalBoss = mg.battleTypes[n];
        finalBoss.name = "Final boss";
        finalBoss.guardGroupTypes.AddRange(new GuardGroupType[] { GuardGroupType.mass });
        finalBoss.canHaveTimeLimit = 0;
        finalBoss.mapNames.Add("final");

		// Runs after all types are filled, because technical names come from the final names.
		PostProcess();
    }

    private void PostProcess()
    {
        foreach (BattleType battleType in mg.battleTypes)
        {
            // Example: Mine everything becomes mine_everything, and Final boss becomes final_boss.
            battleType.technicalName = battleType.name.Trim().ToLower().Replace(" ", "_");

            // Any factor under 100 is logged as an error, since 1000 is the default scale.
            if(battleType.circleStrengthFactor < 100)
            {
                Debug.LogError("Guardcountfactor should be in thousands: " + battleType.name);
            }
        }
    }
}

/// <summary>
/// Data for one battle type; the constructor sets a strength factor of 1000, allows a time limit
/// and uses a placement spread of 3, and Define overrides these per type.
/// </summary>
public class BattleType
{
    public int id;
    public string technicalName;
    public string name;
    public List<string> mapNames = new List<string>();
    public List<string> mapNamesSmall = new List<string>();
    public List<GuardGroupType> guardGroupTypes = new List<GuardGroupType>();
    public int circleStrengthFactor;
    /// <summary>
    /// Shuffle key written by DefineBattleTypes.NewGame.
    /// </summary>
    public int randomValue;
    public int maxPlacementSpread;
    public int haveSomeRangedGuards;
    public int canHaveTimeLimit;

    public BattleType(int id)
    {
        this.id = id;
        this.name = "Unnamed battle";
        this.circleStrengthFactor = 1000;
        this.canHaveTimeLimit = 1;
        this.maxPlacementSpread = 3;
    }
}
