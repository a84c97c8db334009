/*
 * Defines village upgrade types and the village economy numbers. Init reads the General and
 * ManageContent components, sets the farmer counts and fills ManageContent's upgrade list with a
 * single "Farm" type, whose techName is then derived. The other methods calculate a level price
 * from the terrain's factor and add up the per-battle gold of discovered circles owned by human
 * players.
 */
using System;
using UnityEngine;

public class VillageUpgradeType {
	public int id;
	public string techName;
	public string name;
	public string description;
	public int startLevel;
	public int humanCircleMinLevel;
	public int maxLevel;

	/// <summary>
	/// Defaults: start at level 0, a human circle needs level 1, and the maximum level is 5.
	/// </summary>
	public VillageUpgradeType (int id) {
		this.id = id;
		startLevel = 0;
		humanCircleMinLevel = 1;
		maxLevel = 5;
	}
}

public class ManageVillages : MonoBehaviour {
	public int initialFarmerCount;
	public int maxFarmerCount;

	private General general;
	private ManageContent mg;

	public void Init () {
		general = GetComponent<General>();
		mg = GetComponent<ManageContent>();
		initialFarmerCount = 1;
		maxFarmerCount = 5;
		// Define needs mg, so the GetComponent calls above must come first.
		Define ();
	}

	void Define() {
		for (int i = 0; i < 1; i++) {
			mg.villageUpgradeTypes.Add (new VillageUpgradeType (i));
		}

		int id = 0;

		// The name must be set before PostProcess runs, because PostProcess calls Trim on it.
		mg.villageUpgradeTypes[id].name = "Farm";


		PostProcess ();
	}

	void PostProcess () {
		foreach (VillageUpgradeType vup in mg.villageUpgradeTypes) {
			// Builds a lowercase id with underscores: "Farm" becomes "farm", and " Big Farm "
			// would become "big_farm".
			vup.techName = vup.name.Trim().ToLower().Replace(" ", "_");
		}
	}

	public int GetPriceToBuyLevel (int level, TerrainType terrainType) {
		// The factor is in thousandths, with integer division: a factor of 1500 gives 300 * 1500 /
		// 1000 = 450.
		int a = 300 * terrainType.farmPriceFactor / 1000;
		return a;
	}

	public int GetTotalProfitAtLevel (int level) {
		// 50 per level, so level 0 returns 0. Any other level outside 0 to 5 returns 250.
		switch (level) {
		case 0:
			return 0;
		case 1:
			return 50;
		case 2:
			return 100;
		case 3:
			return 150;
		case 4:
			return 200;
		case 5:
			return 250;
		}
		return 250;
	}

	/// <summary>
	/// Adds up gold only from circles that are discovered and owned by a human player.
	/// </summary>
	public int GetTotalCircleProfit () {
		int gold = 0;
		foreach (WorldCircle wc in general.worldManager.worldCircles) {
			if (wc.discovered > 0 && wc.player.isHumanPlayer > 0) {
				gold += wc.village.goldProductionPerBattle;
			}
		}
		return gold;
	}

}
