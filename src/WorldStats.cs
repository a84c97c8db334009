/*
 * Holds per-player end-of-game statistics: counters for tokens, quests and battles plus a summed
 * BattleStats, all serializable except the General reference. GetStatsString turns them into a
 * localized rich-text report and mixes in values read from General, such as achievement counts,
 * the world turn and the AI difficulty. GetMostExpensiveToken scans the token collections tied to
 * a player for the highest price. Both constructors take a General because that field is not
 * serialized.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class WorldStats
{
	public int playerID;

	public int battles;

	public int tokensCollected;

	public int tokensBought;

	public int tokensSold;

	public int tokensUpgraded;

	public int goldFromTokensSold;

	public int spendingOnMarketReRolls;

	public int questsStarted;

	public int questsCompleted;

	public int extraLivesFromQuests;

	public int questgiversSlain;

	public int goldFromQuests;

	public BattleStats battleStatsSumTotal;

	/// <summary>
	/// Excluded from serialization, so a deserialized instance holds null here until something sets
	/// it; GetStatsString falls back to it only when its own argument is null.
	/// </summary>
	[NonSerialized]
	private General general;

	/// <summary>
	/// Creates a fresh record for player p: the counters start at zero and the battle totals start
	/// as a new BattleStats for the same player.
	/// </summary>
	public WorldStats(General general, Player p)
	{
		this.general = general;
		playerID = p.id;
		battleStatsSumTotal = new BattleStats(general, p);
	}

	/// <summary>
	/// Copies every counter except playerID, which stays at its default of 0; the battle totals are
	/// built as a new BattleStats from w's, not the same object.
	/// </summary>
	public WorldStats(WorldStats w, General general)
	{
		this.general = general;
		battles = w.battles;
		tokensCollected = w.tokensCollected;
		tokensBought = w.tokensBought;
		tokensSold = w.tokensSold;
		tokensUpgraded = w.tokensUpgraded;
		goldFromTokensSold = w.goldFromTokensSold;
		spendingOnMarketReRolls = w.spendingOnMarketReRolls;
		questsStarted = w.questsStarted;
		questsCompleted = w.questsCompleted;
		questgiversSlain = w.questgiversSlain;
		extraLivesFromQuests = w.extraLivesFromQuests;
		goldFromQuests = w.goldFromQuests;
		battleStatsSumTotal = new BattleStats(w.battleStatsSumTotal, general);
	}

	public string GetStatsString(General general)
	{
		// A null argument is logged and replaced by the stored reference.
		if (general == null)
		{
			Debug.LogError((object)"General null!!!");
			general = this.general;
		}
		// The most-expensive-token line reads from the locally controlled player, not from
		// playerID, so with no such player the method returns "-" instead of a report.
		if (general.locallyControlledPlayer == null)
		{
			Debug.LogError((object)"Worldstsats.GetStatsString.General.localplayer null");
			return "-";
		}
		LocalizationManager localizationManager = general.localizationManager;
		Dictionary<string, string> dictionary = localizationManager.dictionary;
		ManageContent manageContent = general.manageContent;
		ManageUI manageUI = general.manageUI;
		string text = "";
		// An out-of-range playerID drops only the name line; the rest of the report is still
		// built.
		if (playerID >= 0 && playerID < general.players.Count)
		{
			text = text + general.players[playerID].name + "\n";
		}
		else
		{
			Debug.LogError((object)("playerid (" + playerID.ToString() + ") negative or not < general.players.Count (" + general.players.Count.ToString() + ")"));
		}
		// Each dictionary indexer throws KeyNotFoundException if a localization key is missing.
		text = text + dictionary["game_end_stats_difficulty"] + ": " + general.selectedAIDifficulty.name + "\n";
		text += "\n";
		// Section headings are wrapped in a rich-text color tag that uses the UI's yellow hex
		// string.
		text = text + "<color=#" + manageUI.colorYellowUIHex + ">" + dictionary["game_end_stats_tokens_stats_title"] + ": </color>\n";
		text = text + dictionary["game_end_stats_tokens_collected"] + ": " + tokensCollected + "\n";
		text = text + dictionary["game_end_stats_tokens_bought"] + ": " + tokensBought + "\n";
		text = text + dictionary["game_end_stats_tokens_sold"] + ": " + tokensSold + "\n";
		text = text + dictionary["game_end_stats_tokens_upgraded"] + ": " + tokensUpgraded + "\n";
		text = text + dictionary["game_end_stats_token_max_level"] + ": " + general.achievementManager.tokenUpgradeMaxLevel + "\n";
		text = text + dictionary["game_end_stats_gold_from_sold_tokens"] + ": " + goldFromTokensSold + "\n";
		text = text + dictionary["game_end_stats_spending_on_market_rerolls"] + ": " + spendingOnMarketReRolls + "\n";
		Token mostExpensiveToken = GetMostExpensiveToken(general.locallyControlledPlayer);
		if (mostExpensiveToken != null)
		{
			// Shows the token's full type name, its level through the localized level template,
			// and its price shortened by NumbersToKilosMegasBillions.
			text = text + dictionary["game_end_stats_most_expensive_token"] + ": " + mostExpensiveToken.tokenType.GetFullName() + ")(" + localizationManager.RTags1(dictionary["game_end_stats_level"], mostExpensiveToken.level + "") + ") - " + general.manageUI.NumbersToKilosMegasBillions(mostExpensiveToken.GetPrice()) + "\n";
		}
		text += "\n";
		text = text + "<color=#" + manageUI.colorYellowUIHex + ">" + dictionary["game_end_stats_quests_title"] + ": </color>\n";
		text = text + dictionary["game_end_stats_quests_started"] + ": " + questsStarted + "\n";
		text = text + dictionary["game_end_stats_quests_completed"] + ": " + questsCompleted + "\n";
		text = text + dictionary["game_end_stats_extra_lives_from_quests"] + ": " + extraLivesFromQuests + "\n";
		text = text + dictionary["game_end_stats_quest_givers_slain"] + ": " + questgiversSlain + "\n";
		text = text + dictionary["game_end_stats_gold_from_quests"] + ": " + goldFromQuests + "\n";
		text += "\n";
		text = text + "<color=#" + manageUI.colorYellowUIHex + ">" + dictionary["game_end_stats_battles_title"] + ": </color>\n";
		text = text + dictionary["game_end_stats_battles_count"] + ": " + battles + "\n";
		text = text + dictionary["game_end_stats_battles_survived"] + ": " + general.achievementManager.battlesWonThisGame + "\n";
		text = text + dictionary["game_end_stats_battles_lost"] + ": " + general.achievementManager.battlesLostThisGame + "\n";
		int worldTurn = general.worldTurnsManager.worldTurn;
		text = text + dictionary["game_end_stats_days"] + ": " + worldTurn + "\n";
		// Share of days without a battle, rounded to a whole percent: with worldTurn 20 and
		// battles 5, (20 - 5) / 20 * 100 = 75.
		float daysWithoutBattlesPercentage = Mathf.RoundToInt((float)(worldTurn - battles) / (float)worldTurn * 100f);
		text = text + dictionary["game_end_stats_days_without_battles_percentage"] + ": " + daysWithoutBattlesPercentage + "%\n";
		BattleStats battleStats = battleStatsSumTotal;
		if (battleStats != null)
		{
			// Total gold adds quest and token-sale gold to the ability, kill and mine gold from
			// the summed battle stats; market reroll spending is not subtracted.
			int value = goldFromQuests + goldFromTokensSold + battleStats.goldFromAbilities + battleStats.goldFromKills + battleStats.goldFromMines;
			text = text + dictionary["game_end_stats_total_gold_earned"] + ": " + manageUI.NumbersToKilosMegasBillions(value) + "\n";
			text += "\n";
			// The per-battle breakdown is added only when at least one battle was counted.
			if (battles > 0)
			{
				text += battleStats.GetStatsString(general, 0);
			}
		}
		return text;
	}

	/// <summary>
	/// Walks the player's available, world and recruit token lists, then the token lists of each
	/// thing type and each ability. It keeps the first token with the strictly highest GetPrice, so
	/// later tokens with an equal price do not replace it. Null entries are skipped, and it returns
	/// null when no token is found.
	/// </summary>
	public Token GetMostExpensiveToken(Player p)
	{
		Token result = null;
		// Starting at int.MinValue lets the first non-null token win even when its price is zero
		// or negative.
		int maxPrice = int.MinValue;
		int price = 0;
		foreach (Token token in p.availableTokens.tokens)
		{
			if (token != null)
			{
				price = token.GetPrice();
				if (token != null && price > maxPrice)
				{
					result = token;
					maxPrice = price;
				}
			}
		}
		foreach (Token token in p.worldTokens.tokens)
		{
			if (token != null)
			{
				price = token.GetPrice();
				if (token != null && price > maxPrice)
				{
					result = token;
					maxPrice = price;
				}
			}
		}
		foreach (Token token in p.recruitTokens.tokens)
		{
			if (token != null)
			{
				price = token.GetPrice();
				if (token != null && price > maxPrice)
				{
					result = token;
					maxPrice = price;
				}
			}
		}
		// Tokens held in thing types and abilities count too, so the winner may come from outside
		// the three plain lists.
		foreach (ThingType thingType in p.thingTypes)
		{
			foreach (Token token in thingType.tokenList.tokens)
			{
				if (token != null)
				{
					price = token.GetPrice();
					if (token != null && price > maxPrice)
					{
						result = token;
						maxPrice = price;
					}
				}
			}
		}
		foreach (Ability ability in p.abilities)
		{
			foreach (Token token in ability.tokenList.tokens)
			{
				if (token != null)
				{
					price = token.GetPrice();
					if (token != null && price > maxPrice)
					{
						result = token;
						maxPrice = price;
					}
				}
			}
		}
		return result;
	}
}
