using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Overworld rewards, on the Manager object next to General. Circles get their reward token
/// list when their content is generated; a won battle or an accepted surrender pays gold and
/// stars and opens tokenRewardMenu, where the player takes one of the offered tokens. Values
/// are per mille where named ...1000.
/// </summary>
public class RewardsManager : MonoBehaviour
{
	public GameObject tokenRewardMenu;
	public Transform rewardTokensContent;
	public Text rewardText;
	public GameObject chooseStartTokensMenu;
	public List<TokenUISlot> startTokenUISlots = new List<TokenUISlot>();
	public GameObject confirmNoCreatureStartMenu;
	public GameObject incomeDetailsMenu;

	// Battles won since a circle last offered a recruit token; saved as battlesWonAfterLastRecruitReward.
	public int recruitTokenFrequencyCounter;
	TokenList rewardOptions;

	int goldPerStrength1000 = 500;
	int tokenValuePerStrength1000 = 500;
	int quickVictoryRound = 10;
	int quickVictoryBonus1000 = 200;
	int hpMaintainedRatio1000 = 500;
	int hpMaintainedBonus1000 = 200;
	static readonly TokenCategory[] rewardCategories = { TokenCategory.ability, TokenCategory.thingType, TokenCategory.world };

	General general;
	ManageTokens manageTokens;
	RandomTokenSource randomTokenSource;
	LocalizationManager localizationManager;
	string bonusLines = "";

	void Start()
	{
		general = GetComponent<General>();
		manageTokens = GetComponent<ManageTokens>();
		randomTokenSource = GetComponent<RandomTokenSource>();
		localizationManager = GetComponent<LocalizationManager>();
	}

	public int CalcGoldAmountFromBattleValue(long battleValue)
	{
		long gold = battleValue * goldPerStrength1000 / 1000;
		foreach (Token t in LocalWorldTokens())
		{
			gold = gold * t.CalcRewardGoldFactor() / 1000;
		}
		return (int)LongMath.Clamp(gold, 0, 1073741823);
	}

	public long CalcTokenValueFromBattleValue(long battleValue)
	{
		long value = battleValue * tokenValuePerStrength1000 / 1000;
		foreach (Token t in LocalWorldTokens())
		{
			value = value * t.CalcOneRewardPriceFactor() / 1000;
		}
		return value;
	}

	/// <summary>
	/// rarityPlusCount tokens of about tokenValue, all of different types, plus one recruit token
	/// of the local player's race when purchasePlusToken &gt; 0. Too small a value gives none.
	/// </summary>
	public TokenList CreateBattleRewardTokenList(long tokenValue, int purchasePlusToken, int rarityPlusCount, WorldCircle c)
	{
		TokenList tl = new TokenList(c.permaID + "_rewards", rarityPlusCount + purchasePlusToken, general, TokenCategory.any, c.player);
		List<TokenType> used = new List<TokenType>();
		for (int i = 0; i < rarityPlusCount; i++)
		{
			AddIfNotNull(tl, DrawToken(tokenValue, used));
		}
		if (purchasePlusToken > 0 && general.locallyControlledPlayer != null)
		{
			// Recruit tokens may all cost more than the value; then the dearest that exists is offered.
			RaceID race = (RaceID)general.locallyControlledPlayer.race.id;
			TokenTypeLevelPrice ttp = Draw(tokenValue, TokenCategory.recruit, used, race) ?? Draw(general.tokenMaxPrice, TokenCategory.recruit, used, race);
			if (ttp != null)
			{
				AddIfNotNull(tl, manageTokens.CreateToken(ttp.tokenType, ttp.level));
			}
		}
		return tl;
	}

	public void GiveRewardAfterBattle(long hostileStrength, WorldCircle c)
	{
		WorldManager wm = general.worldManager;
		recruitTokenFrequencyCounter++;
		int gold = CalcGoldAmountFromBattleValue(hostileStrength);
		int total = gold;
		bonusLines = GoldLine(gold, localizationManager.dictionary["other_gold_reward"]);
		if (wm.lastBattleTurnsToWin > 0 && wm.lastBattleTurnsToWin < quickVictoryRound)
		{
			int b = gold * quickVictoryBonus1000 / 1000;
			total += b;
			bonusLines += GoldLine(b, localizationManager.RTags1(localizationManager.dictionary["other_early_finish_bonus"], quickVictoryRound.ToString()));
		}
		if (wm.lastBattleLowestHPRatio1000 >= hpMaintainedRatio1000)
		{
			int b = gold * hpMaintainedBonus1000 / 1000;
			total += b;
			bonusLines += GoldLine(b, localizationManager.RTags1(localizationManager.dictionary["other_hp_maintained"], (hpMaintainedRatio1000 / 10).ToString()));
		}
		wm.lastBattleLowestHPRatio1000 = 1000;

		// The circle's reward tokens are the offer; the circle keeps none of them.
		TokenList won = new TokenList(c.permaID + "_won", c.rewardTokenList.tokens.Count, general);
		c.rewardTokenList.DuplicateAllTokensToTokenList(won);
		c.rewardTokenList.DeleteAllTokens(1);
		c.ReCreateRewardTokenVisuals();
		GiveReward(CalcTokenValueFromBattleValue(hostileStrength), total * general.locallyControlledPlayer.handicapFactor / 1000, wm.lastRewardUnminedGold, won, 1);
	}

	/// <summary>
	/// Pays gold, gives battlesCount stars and offers the tokens to choose one from. World tokens
	/// add options of about tokenValue, but only when the reward has any token at all.
	/// unminedGold was already paid in battle and is only listed.
	/// </summary>
	public void GiveReward(long tokenValue, int gold, int unminedGold, TokenList tokens, int battlesCount)
	{
		Player p = general.locallyControlledPlayer;
		if (p == null)
		{
			return;
		}
		p.resources[0] += gold;
		List<TokenType> used = new List<TokenType>();
		List<Token> offer = new List<Token>();
		if (tokens != null)
		{
			foreach (Token t in tokens.tokens)
			{
				if (t != null)
				{
					offer.Add(t);
					used.Add(t.tokenType);
				}
			}
		}
		if (offer.Count > 0)
		{
			int extra = 0;
			foreach (Token t in LocalWorldTokens())
			{
				extra += t.CalcRewardOptionsCount();
			}
			for (int i = 0; i < extra; i++)
			{
				Token t = DrawToken(tokenValue, used);
				if (t != null)
				{
					offer.Add(t);
				}
			}
		}
		rewardOptions = new TokenList("reward_options", offer.Count, general);
		foreach (Token t in offer)
		{
			rewardOptions.AddToken(t, 0);
		}

		string s = bonusLines == "" ? GoldLine(gold, localizationManager.dictionary["other_gold_reward"]) : bonusLines;
		if (unminedGold > 0)
		{
			s += GoldLine(unminedGold, localizationManager.dictionary["other_unmined_gold_got"]);
		}
		rewardText.text = s + localizationManager.dictionary["other_gold_gained"] + ": " + (gold + unminedGold);
		bonusLines = "";
		tokenRewardMenu.SetActive(true);
		general.tokenAssigningUI.ShowTokenList(rewardOptions, general.tokenAssigningUI.tokenUISlotPrefab, rewardTokensContent, TokenUISlotCategory.reward);
		general.freeTokensManager.GainStars(battlesCount);
	}

	/// <summary>
	/// The reward menu's take button: index of an offered token, or -1 for the slot selected in the
	/// menu. With tokens on offer one must be chosen; a full inventory sells it at full price.
	/// </summary>
	public void TakeReward(int index)
	{
		Token t = null;
		if (rewardOptions != null && index >= 0 && index < rewardOptions.tokens.Count)
		{
			t = rewardOptions.tokens[index];
		}
		else if (rewardOptions != null && general.tokenAssigningUI.selectedTokenUISlot != null && rewardOptions.tokens.Contains(general.tokenAssigningUI.selectedTokenUISlot.token))
		{
			t = general.tokenAssigningUI.selectedTokenUISlot.token;
		}
		if (t == null && rewardOptions != null && rewardOptions.CountNonNulls() > 0)
		{
			general.manageSound.PlayCantSound();
			return;
		}
		Player p = general.locallyControlledPlayer;
		if (t != null && p != null)
		{
			if (p.availableTokens.HasAnyEmptySlots() > 0)
			{
				p.availableTokens.AddToken(t);
				general.manageTokens.CheckOnPlayerGainToken(t);
				p.worldStats.tokensCollected++;
				general.tokenopedia.GainToTokenopedia(t.tokenType);
			}
			else
			{
				int refund = t.GetPrice(1000, 0);
				p.resources[0] += refund;
				general.manageUI.ShowToast(localizationManager.dictionary["menus_inventory_full"] + " " + localizationManager.RTags1(localizationManager.dictionary["menus_reward_tokens_refunded_because_no_space"], refund.ToString()));
			}
		}
		Hide();
		general.worldUI.Refresh();
	}

	public void Hide()
	{
		tokenRewardMenu.SetActive(false);
		rewardOptions = null;
	}

	string GoldLine(int gold, string reason)
	{
		return localizationManager.RTags1(localizationManager.dictionary["other_gold_gained_simple"], gold.ToString()) + " " + reason + "\n";
	}

	List<Token> LocalWorldTokens()
	{
		List<Token> list = new List<Token>();
		Player p = general.locallyControlledPlayer;
		if (p != null && p.worldTokens != null)
		{
			foreach (Token t in p.worldTokens.tokens)
			{
				if (t != null && t.tokenType.tokenCategory == TokenCategory.world)
				{
					list.Add(t);
				}
			}
		}
		return list;
	}

	Token DrawToken(long tokenValue, List<TokenType> used)
	{
		int first = general.rnd.Range("DrawRewardToken", 0, rewardCategories.Length);
		for (int i = 0; i < rewardCategories.Length; i++)
		{
			TokenTypeLevelPrice ttp = Draw(tokenValue, rewardCategories[(first + i) % rewardCategories.Length], used, RaceID.random);
			if (ttp != null)
			{
				return manageTokens.CreateToken(ttp.tokenType, ttp.level);
			}
		}
		return null;
	}

	// The source draws from value/2..value; halving the value walks down to cheaper tokens.
	TokenTypeLevelPrice Draw(long value, TokenCategory category, List<TokenType> used, RaceID race)
	{
		for (long v = value; v >= general.minAnyTokenprice; v /= 2)
		{
			TokenTypeLevelPrice ttp = randomTokenSource.GetRandomTokenTypeOfPriceRange(v, category, used, race, 1);
			if (ttp != null)
			{
				used.Add(ttp.tokenType);
				return ttp;
			}
		}
		return null;
	}

	void AddIfNotNull(TokenList tl, Token t)
	{
		if (t != null)
		{
			tl.AddToken(t, 0);
		}
	}
}
