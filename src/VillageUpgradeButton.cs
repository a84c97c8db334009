using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Buys the next level of one village upgrade for a human-owned world circle.
/// </summary>
public class VillageUpgradeButton : MonoBehaviour
{
	public Text text;
	public Text priceText;

	WorldCircle worldCircle;
	VillageUpgradeType villageUpgradeType;
	General general;
	int price;

	public void Init(WorldCircle worldCircle, VillageUpgradeType villageUpgradeType, General general)
	{
		this.worldCircle = worldCircle;
		this.villageUpgradeType = villageUpgradeType;
		this.general = general;
		int nextLevel = worldCircle.village.GetVillageUpgradeLevel(villageUpgradeType) + 1;
		price = general.manageVillages.GetPriceToBuyLevel(nextLevel, worldCircle.terrainType);
		text.text = villageUpgradeType.name + " " + nextLevel;
		priceText.text = price.ToString();
	}

	/// <summary>
	/// Charges the local player's gold only when the whole price can be paid.
	/// </summary>
	public void Click()
	{
		Player p = general.locallyControlledPlayer;
		if (p == null || worldCircle.player != p || p.resources[0] < price)
		{
			general.manageSound.PlayCantSound();
			return;
		}
		p.resources[0] -= price;
		worldCircle.village.AddVillageUpgradeLevel(villageUpgradeType);
		worldCircle.ReCreateCircleBadge();
	}
}
