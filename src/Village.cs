using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The village of a world circle: its upgrades, the gold they yield per battle and the farmers
/// shown for them.
/// </summary>
public class Village : MonoBehaviour
{
	public List<VillageUpgrade> villageUpgrades = new List<VillageUpgrade>();
	public int goldProductionPerBattle;
	public List<GameObject> farmers = new List<GameObject>();

	WorldCircle worldCircle;
	General general;

	public void Init(WorldCircle worldCircle, General general)
	{
		this.worldCircle = worldCircle;
		this.general = general;
	}

	public VillageUpgrade CreateVillageUpgrade(VillageUpgradeType villageUpgradeType)
	{
		VillageUpgrade vu = new VillageUpgrade(villageUpgradeType);
		villageUpgrades.Add(vu);
		return vu;
	}

	VillageUpgrade GetVillageUpgrade(VillageUpgradeType villageUpgradeType)
	{
		foreach (VillageUpgrade vu in villageUpgrades)
		{
			if (vu != null && vu.villageUpgradeType == villageUpgradeType)
			{
				return vu;
			}
		}
		return null;
	}

	/// <summary>
	/// 0 for an upgrade the village does not have yet.
	/// </summary>
	public int GetVillageUpgradeLevel(VillageUpgradeType villageUpgradeType)
	{
		VillageUpgrade vu = GetVillageUpgrade(villageUpgradeType);
		return vu == null ? 0 : vu.level;
	}

	/// <summary>
	/// Raises an upgrade by one level, creating it at its start level first if needed.
	/// </summary>
	public void AddVillageUpgradeLevel(VillageUpgradeType villageUpgradeType)
	{
		VillageUpgrade vu = GetVillageUpgrade(villageUpgradeType) ?? CreateVillageUpgrade(villageUpgradeType);
		vu.level = Mathf.Min(vu.level + 1, villageUpgradeType.maxLevel);
		RefreshWithOwner();
	}

	/// <summary>
	/// A circle taken by a human player gets every upgrade at least at humanCircleMinLevel.
	/// </summary>
	public void AdjustUpgradesOnOwnerChange(Player newPlayer, Player oldPlayer)
	{
		if (newPlayer == null || newPlayer.isHumanPlayer <= 0)
		{
			return;
		}
		foreach (VillageUpgradeType t in general.manageContent.villageUpgradeTypes)
		{
			VillageUpgrade vu = GetVillageUpgrade(t) ?? CreateVillageUpgrade(t);
			vu.level = Mathf.Max(vu.level, t.humanCircleMinLevel);
		}
	}

	/// <summary>
	/// Sums the profit of every upgrade above level 0 and refreshes the visuals.
	/// </summary>
	public void RefreshWithOwner()
	{
		goldProductionPerBattle = 0;
		foreach (VillageUpgrade vu in villageUpgrades)
		{
			if (vu != null && vu.level > 0)
			{
				goldProductionPerBattle += general.manageVillages.GetTotalProfitAtLevel(vu.level);
			}
		}
		RefreshUpgradeVisuals();
	}

	/// <summary>
	/// Shows one farmer per upgrade level on human circles, between the initial and the maximum
	/// farmer count; other circles show none.
	/// </summary>
	public void RefreshUpgradeVisuals()
	{
		int count = 0;
		if (worldCircle != null && worldCircle.player != null && worldCircle.player.isHumanPlayer > 0)
		{
			int levels = 0;
			foreach (VillageUpgrade vu in villageUpgrades)
			{
				if (vu != null)
				{
					levels += vu.level;
				}
			}
			count = Mathf.Clamp(levels, general.manageVillages.initialFarmerCount, general.manageVillages.maxFarmerCount);
		}
		for (int i = 0; i < farmers.Count; i++)
		{
			if (farmers[i] != null)
			{
				farmers[i].SetActive(i < count);
			}
		}
	}
}
