using System.Collections.Generic;
using UnityEngine;

public class DefinePowerTypes : MonoBehaviour
{
	/// <summary>
	/// Indexed by power id.
	/// </summary>
	public List<Sprite> sprites = new List<Sprite>();

	ManageContent mg;

	/// <summary>
	/// One power per PowerID, in that order. The three menu-based favors cost nothing here: they
	/// charge when the token or circle is picked.
	/// </summary>
	public void Define()
	{
		mg = GetComponent<ManageContent>();
		Add(PowerID.moveAndAttackWithCircles, "move_and_attack_with_circles", 0, 0);
		Add(PowerID.alterMoney, "alter_money", 25, 100);
		Add(PowerID.alterLives, "alter_lives", 25, 1);
		Add(PowerID.alterReputation, "alter_reputation", 25, 10);
		Add(PowerID.rerollMarket, "reroll_markets", 25, 0);
		Add(PowerID.changeTokenLevel, "change_token_level", 0, 0);
		// Not handled by ManagePowers.TryApplyPower.
		Add(PowerID.teleportCircle, "teleport_circle", 25, 0).notUsed = 1;
		Add(PowerID.controlTokenTypes, "control_token_types", 0, 0);
	}

	PowerType Add(PowerID id, string techName, int price, int amount)
	{
		PowerType p = new PowerType((int)id, techName);
		p.price = price;
		p.amount = amount;
		if (p.id < sprites.Count)
		{
			p.sprite = sprites[p.id];
		}
		mg.powerTypes.Add(p);
		return p;
	}
}
