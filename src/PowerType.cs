using UnityEngine;

/// <summary>
/// A favor a quest giver can grant; id is its PowerID and its index in ManageContent.powerTypes.
/// price is in reputation, maxUses -1 means unlimited, amount is what the favor gives.
/// </summary>
public class PowerType
{
	public int id;
	public string techName;
	public int price;
	public int amount;
	public int maxUses;
	public int notUsed;
	public Sprite sprite;

	public PowerType(int id, string techName)
	{
		this.id = id;
		this.techName = techName;
		maxUses = -1;
	}

	public int GetPrice()
	{
		return price;
	}

	/// <summary>
	/// The favor's request line, with #1 replaced by amount.
	/// </summary>
	public string GetDescription(LocalizationManager localizationManager)
	{
		return localizationManager.RTags1(localizationManager.dictionary["powers_benefit_description_" + techName], amount.ToString());
	}
}
