/*
 * Tracks a star counter that fills a bar whose length grows with each completion. When the bar
 * fills, it offers the local player a menu of up to three free tokens drawn from shuffled pools.
 * NewGame resets the counters and builds the pools from content data. GainStars advances the
 * counter and opens ShowFreeTokensMenu, and ChooseThisFreeToken hands a picked token to the player
 * and updates its pool. Update redraws the world-view bar when the star count changes, and
 * LoadTokenPoolDatas replaces the pools from saved data. Init must run first because every other
 * method uses the sibling components it caches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using UnityEngine.Networking;

public class FreeTokensManager : MonoBehaviour
{
	/// <summary>
	/// Stars collected toward the current bar; when the bar fills, GainStars subtracts the bar
	/// length, so any excess carries over.
	/// </summary>
	public int stars;
	/// <summary>
	/// Number of filled bars; it lengthens the bar through GetStarsMax and decides recruit offers
	/// in ShowFreeTokensMenu.
	/// </summary>
	public int timesCompleted;
	public GameObject freeTokensProgressPrefab;
	public GameObject freeTokensProgressContent;
	public Text freeTokensProgressText;
	/// <summary>
	/// Star count at the last world-bar draw; NewGame sets it to -1 so the next Update redraws even
	/// at zero stars.
	/// </summary>
	int lastUpdatedStarsCount;
	/// <summary>
	/// Stars to mark as newly gained on the world bar: the whole gain, or after a fill only the
	/// leftover stars in the new bar.
	/// </summary>
	public int numberOfRecentlyGainedStarsForOW;
	/// <summary>
	/// Part of the last gain that went into the bar being filled; the menu's bar marks these as
	/// recent.
	/// </summary>
	public int numberOfRecentlyGainedStarsForChooseToken;

	public GameObject freeTokensMenu;
	public GameObject freeTokenOptionPrefab;
	public GameObject freeTokenOptionsContent;
	public GameObject freeTokensStarsContent;
	public Text freeTokensStarsText;

	General general;
	ManageContent mg;
	ManageTokens manageTokens;
	RandomTokenSource randomTokenSource;
	LocalizationManager localizationManager;

	public List<TokenPool> tokenPools = new List<TokenPool>();

	/// <summary>
	/// Looks up the components on this same GameObject; NewGame, Update and the menu code
	/// dereference them.
	/// </summary>
	public void Init() 
	{
		general = GetComponent<General>();
		mg = GetComponent<ManageContent>();
		manageTokens = GetComponent<ManageTokens>();
		randomTokenSource = GetComponent<RandomTokenSource>();
		localizationManager = GetComponent<LocalizationManager>();
	}

	/// <summary>
	/// Draws only in world view after app initialization, and only when stars differ from the last
	/// drawn count.
	/// </summary>
	void Update()
	{
		if (general.viewID != ViewID.world
		   || general.manageContent.appInitializationDone <= 0)
		{
			return;
		}
		if (lastUpdatedStarsCount != stars)
		{
			UpdateProgressVisual(freeTokensProgressContent, freeTokensProgressText, stars, numberOfRecentlyGainedStarsForOW);
		}
	}

	/// <summary>
	/// Needs general.locallyControlledPlayer with its race set, because CreateTokenPools reads that
	/// race's recruit list.
	/// </summary>
	public void NewGame()
	{
		timesCompleted = 0;
		stars = 0;
		lastUpdatedStarsCount = -1;
		CreateTokenPools();
	}

	/// <summary>
	/// Rebuilds a star bar from scratch: it removes old icons, spawns one icon per slot and fills
	/// the localized count text. An overWriteStarsMax above zero replaces the computed length.
	/// </summary>
	public void UpdateProgressVisual(GameObject contentObject, Text ttext, int showStars, int recentStarsToShow, int overWriteStarsMax = -1)
	{
		if (contentObject == null || ttext == null)
		{
			return;
		}
		// Only a world-bar draw records the drawn count, so drawing the menu bar does not stop
		// Update from redrawing the world bar.
		if (contentObject == freeTokensProgressContent)
		{
			lastUpdatedStarsCount = stars;
		}
		// Unity's Destroy takes effect at the end of the frame, so the old icons still exist while
		// the new ones are spawned.
		foreach (Transform t in contentObject.transform)
		{
			Destroy(t.gameObject);
		}
		int mx = GetStarsMax();
		if (overWriteStarsMax > 0)
		{
			mx = overWriteStarsMax;
		}
		for (int i = 0; i < mx; i++)
        {
			Instantiate(freeTokensProgressPrefab, contentObject.transform).GetComponent<FreeTokenProgressIcon>().Init(i, showStars, recentStarsToShow, general);
        }
		
		ttext.text = localizationManager.RTags2(localizationManager.dictionary["world_stars_count_and_max"], showStars.ToString(), mx.ToString());
	}
	/// <summary>
	/// The length is 5 plus 2 per completion, capped at 10. With 0 completions it is 5, with 1 it
	/// is 7, with 2 it is 9, and with 3 or more it is 10.
	/// </summary>
	public int GetStarsMax(int overWriteTimesCompleted = -1)
	{
		if (overWriteTimesCompleted == -1)
		{
			return Mathf.Min(5 + 2 * timesCompleted, 10);
		}
        return Mathf.Min(5 + 2 * overWriteTimesCompleted, 10);
	}

	public void GainStarsDebug()
	{
		GainStars(1);
    }
	//returns 1 if reached a free token point
	public int GainStars(int addAmount)
	{
		numberOfRecentlyGainedStarsForChooseToken = Mathf.Min(addAmount, GetStarsMax() - stars);
		stars += addAmount;

		// GetStarsMax still sees the old timesCompleted here, so the same length is both compared
		// and subtracted.
		if (stars >= GetStarsMax())
		{
			stars -= GetStarsMax();
			timesCompleted++;
			numberOfRecentlyGainedStarsForOW = stars;
			ShowFreeTokensMenu();
			return 1;
		}

		numberOfRecentlyGainedStarsForOW = addAmount;
		return 0;
    }

    /// <summary>
    /// Fills up to three slots. Each slot takes the first pool, in a chosen fallback order, that
    /// yields a type not already offered; the menu is hidden again if no slot was filled.
    /// </summary>
    public void ShowFreeTokensMenu()
	{
		if (general.locallyControlledPlayer == null)
		{
			return;
		}
        freeTokensMenu.SetActive(true);
		foreach (Transform t in freeTokenOptionsContent.transform)
		{
			Destroy(t.gameObject);
		}	
		List<TokenAndPool> options = new List<TokenAndPool>();
        // Pools are built at game start, so types the player gained since then must be removed
        // first.
        ClearPoolsOfOwnedTokenTypes();
		int recruitTokenCount = general.locallyControlledPlayer.GetRecruitTokenCountIncludingUnequipped();

        List<TokenType> listedTypes = new List<TokenType>();
		for (int i = 0; i < 3; i++)
		{
			List<TokenPoolId> poolsFromWhereToTry = new List<TokenPoolId>();
			bool recruitPoolsChosen = false;
			// From completion 2 on, the third slot offers recruits when the player holds two or
			// fewer recruit tokens, or when timesCompleted % 3 == 2 (completions 2, 5, 8 and so
			// on).
			if (i == 2 && timesCompleted > 1)
            {
				if (recruitTokenCount <= 2 || (timesCompleted % 3) == 2)
                {
					poolsFromWhereToTry.AddRange(new TokenPoolId[] { TokenPoolId.basicRecruitsNotOwned, TokenPoolId.advancedRecruitsNotOwned, TokenPoolId.lateGameMayBeOwned });
					recruitPoolsChosen = true;
				}
            }
			// Otherwise it prefers basic unowned types while at least 2 remain, then advanced
			// unowned types while at least 4 remain; the late-game pool is always the last
			// fallback.
			if (!recruitPoolsChosen)
			{
				var tokenPoolBasicNotOwnedHasTokens = GetPoolById(TokenPoolId.basicNotOwned);
				if (tokenPoolBasicNotOwnedHasTokens != null && tokenPoolBasicNotOwnedHasTokens.tokenTypeAndPools.Count >= 2)
	            {
					poolsFromWhereToTry.AddRange(new TokenPoolId[] { TokenPoolId.basicNotOwned, TokenPoolId.advancedNotOwned, TokenPoolId.lateGameMayBeOwned });
	            }
				else
				{
					var tokenPoolAdvancedNotOwnedHasTokens = GetPoolById(TokenPoolId.advancedNotOwned);
					if (tokenPoolAdvancedNotOwnedHasTokens != null && tokenPoolAdvancedNotOwnedHasTokens.tokenTypeAndPools.Count >= 4)
					{
						poolsFromWhereToTry.AddRange(new TokenPoolId[] { TokenPoolId.advancedNotOwned, TokenPoolId.lateGameMayBeOwned });
					}
					else
					{
						poolsFromWhereToTry.AddRange(new TokenPoolId[] { TokenPoolId.lateGameMayBeOwned });
					}
				}
			}
			for (int j = 0; j < poolsFromWhereToTry.Count; j++)
            {
				// Only a miss on the last pool is logged; a miss on an earlier pool just moves on
				// to the next one.
				int errorIfNotFoundAny = 0;
				if (j == poolsFromWhereToTry.Count - 1)
					errorIfNotFoundAny = 1;
				TokenTypeAndPool tt = TryGetTokenTypeFromPool(TokenCategory.any, poolsFromWhereToTry[j], listedTypes, errorIfNotFoundAny);
                if (tt != null)
                {
					listedTypes.Add(tt.tokenType);
					Token newToken = manageTokens.CreateToken(tt.tokenType);
					TokenAndPool forToken = new TokenAndPool(newToken, tt.tokenPool);
					options.Add(forToken);
					break;
                }
            }
		}
		int createdOptions = 0;
		foreach (TokenAndPool t in options)
        {
			if (t != null)
			{
				Instantiate(freeTokenOptionPrefab, freeTokenOptionsContent.transform).GetComponent<ChooseThisFreeToken>().Init(t, general);
				createdOptions++;
			}
			else
			{
				Debug.LogError("Free token option null");
			}
        }
		if (createdOptions <= 0)
		{
			freeTokensMenu.SetActive(false);
		}
		// After GainStars has incremented timesCompleted, timesCompleted - 1 gives the length of
		// the bar that just filled. That bar is drawn full, with the filling stars marked as
		// recent.
		int mx = GetStarsMax(timesCompleted - 1);
		UpdateProgressVisual(freeTokensStarsContent, freeTokensStarsText, mx, numberOfRecentlyGainedStarsForChooseToken, mx);
	}
	/// <summary>
	/// Gives the option's token to the local player and removes that type from its pool unless the
	/// pool keeps chosen types. It then reshuffles the pool, closes the menu and opens token
	/// assignment.
	/// </summary>
	public void ChooseThisFreeToken(TokenAndPool tap)
	{
		general.locallyControlledPlayer.availableTokens.AddToken(tap.token);
		if (tap.tokenPool.removeTokenWhenChosen > 0)
        {
			tap.tokenPool.RemoveTokenTypeInstances(tap.token.tokenType);
        }
		tap.tokenPool.Shuffle(general);
        freeTokensMenu.SetActive(false);
		general.tokenAssigningUI.ShowTokenAssigningMenuForLocalPlayer();
		general.manageSound.PlaySoundOnScreen(general.manageSound.openEquipTokenMenu);
	}

	/// <summary>
	/// Creates five pools whose list position equals their TokenPoolId value;
	/// TryGetTokenTypeFromPool relies on this when it indexes by id.
	/// </summary>
	void CreateTokenPools()
	{
		tokenPools.Clear();
		for (int i = 0; i < 5; i++)
        {
			tokenPools.Add(new TokenPool(i, ((TokenPoolId)i).ToString()));
        }
		// The four not-owned pools drop types the player owns before each menu. The late-game pool
		// keeps a type after it is chosen and skips the unknown-spell check.
		tokenPools[(int)TokenPoolId.basicNotOwned].autoRemoveOwnedTokens = 1;
        tokenPools[(int)TokenPoolId.advancedNotOwned].autoRemoveOwnedTokens = 1;
        tokenPools[(int)TokenPoolId.basicRecruitsNotOwned].autoRemoveOwnedTokens = 1;
        tokenPools[(int)TokenPoolId.advancedRecruitsNotOwned].autoRemoveOwnedTokens = 1;
        tokenPools[(int)TokenPoolId.lateGameMayBeOwned].removeTokenWhenChosen = 0;
        tokenPools[(int)TokenPoolId.lateGameMayBeOwned].dontOfferTokensThatCastUnknownSpells = 0;
        // Each used type joins every pool in its tokenPoolIds, so one type can sit in several
        // pools.
        foreach (TokenType tt in mg.tokenTypes)
        {
			if (tt.notUsed > 0)
				continue;
			foreach (TokenPoolId id in tt.tokenPoolIds)
            {
				tokenPools[(int)id].AddTokenType(tt);
            }
        }
		// A recruit token is added only when its base thing type is on the local player's race
		// recruit list, and it goes to the advanced or basic pool by isAdvancedOWRecruit.
		Race chosenRace = general.locallyControlledPlayer.race;
        foreach (TokenType tt in mg.tokenTypesRecruit)
        {
			if (tt.notUsed > 0)
				continue;
            ThingType baseTT = tt.recruitTokenType.baseThingType;
            if (chosenRace.recruitList.Contains(baseTT))
            {
				if (baseTT.isAdvancedOWRecruit > 0)
				{
					tokenPools[(int)TokenPoolId.advancedRecruitsNotOwned].AddTokenType(tt);
				}
				else
				{
					tokenPools[(int)TokenPoolId.basicRecruitsNotOwned].AddTokenType(tt);
				}
            }
        }
        // Shuffling gives a random draw order, because TryGetTokenTypeFromPool takes entries from
        // the end of each list.
        foreach (TokenPool p in tokenPools)
        {
			p.Shuffle(general);
        }
    }

	void ClearPoolsOfOwnedTokenTypes() //this is needed because the tokenpool creation happens at game start and new tokens may be created during the game
	{
		Player p = general.locallyControlledPlayer;
		foreach (TokenPool pool in tokenPools)
        {
			if (pool.autoRemoveOwnedTokens <= 0)
				continue;
			// Walks backward so that RemoveAt does not shift entries not yet visited.
			for (int j = pool.tokenTypeAndPools.Count - 1; j >= 0; j--)
			{
				TokenType tokenType = pool.tokenTypeAndPools[j].tokenType;
				if (TokenTypeIsInTokenList(p.availableTokens, tokenType) > 0)
				{
					pool.tokenTypeAndPools.RemoveAt(j);
					continue;
				}
				switch(tokenType.tokenCategory)
                {
					case TokenCategory.ability:
						foreach (Ability a in p.abilities)
                        {
							if (TokenTypeIsInTokenList(a.tokenList, tokenType) > 0)
							{
								pool.tokenTypeAndPools.RemoveAt(j);
								// This break leaves only the foreach; the following break ends the
								// switch, and the loop then moves to the next index.
								break;
							}
						}
						break;
					case TokenCategory.thingType:
						foreach (ThingType tt in p.thingTypes)
                        {
							if (TokenTypeIsInTokenList(tt.tokenList, tokenType) > 0)
							{
								pool.tokenTypeAndPools.RemoveAt(j);
								break;
							}
						}
						break;
					// Here continue moves on to the next pool entry.
					case TokenCategory.world:
						if (TokenTypeIsInTokenList(p.worldTokens, tokenType) > 0)
						{
							pool.tokenTypeAndPools.RemoveAt(j);
							continue;
						}
						continue;
					case TokenCategory.recruit:
						if (TokenTypeIsInTokenList(p.recruitTokens, tokenType) > 0)
						{
							pool.tokenTypeAndPools.RemoveAt(j);
							continue;
						}
						continue;
				}
			}
		}
    }

	/// <summary>
	/// Matches by token type id and skips null slots; returns 1 when found, otherwise 0.
	/// </summary>
	int TokenTypeIsInTokenList(TokenList tlist, TokenType tt)
	{
		foreach (Token t in tlist.tokens)
        {
			if (t != null && t.tokenType.id == tt.id)
			{
				return 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// Returns the last entry that matches the category, is not in listedTypes and passes the spell
	/// filter, without removing it from the pool. It returns null for an out-of-range id, an empty
	/// pool, or when no entry qualifies.
	/// </summary>
	TokenTypeAndPool TryGetTokenTypeFromPool(TokenCategory tokenCategory, TokenPoolId poolID, List<TokenType> listedTypes, int errorIfNotFoundAny)
	{
		if ((int)poolID < 0 || (int)poolID > tokenPools.Count - 1)
		{
			Debug.LogError("Tokenpool id out of range: " + poolID);
			return null;
		}
		TokenPool pool = tokenPools[(int)poolID];
		if (pool == null)
		{
			Debug.LogError("Tokenpool null at id: " + poolID);
			return null;
		}
		if (pool.tokenTypeAndPools.Count <= 0)
		{
			Debug.LogError("Probably ok: Tokenpool empty at id: " + poolID + " count: " + pool.tokenTypeAndPools.Count);
			return null;
		}
		Player p = general.locallyControlledPlayer;
		for (int i = pool.tokenTypeAndPools.Count - 1; i >= 0; i--)
        {
			TokenTypeAndPool tt = pool.tokenTypeAndPools[i];
			if (tokenCategory == TokenCategory.any || tt.tokenType.tokenCategory == tokenCategory)
			{
				int alreadyInList = 0;
                if (listedTypes != null)
                {
                    foreach (TokenType inList in listedTypes)
                    {
                        if (inList.id == tt.tokenType.id)
						{
                            alreadyInList = 1;
                            break;
                        }
                    }
                }
                if (alreadyInList <= 0)
				{
					int OK = 1;
					// With the filter on, a thing-type token whose attackersGainAbilityEffectID is
					// a valid ability index above 0 is offered only if the player's recruits have
					// that base ability.
					if (pool.dontOfferTokensThatCastUnknownSpells > 0 && tt.tokenType.tokenCategory == TokenCategory.thingType && (int)tt.tokenType.thingTokenType.attackersGainAbilityEffectID > 0 && (int)tt.tokenType.thingTokenType.attackersGainAbilityEffectID < mg.abilities.Count)
                    {
						Ability baseAbility = mg.abilities[(int)tt.tokenType.thingTokenType.attackersGainAbilityEffectID];
						OK = PlayerHasCreatureAvailableWithAbility(p, baseAbility);
					}
					if (OK > 0)
						return tt;
				}
				
            }
        }
		if (errorIfNotFoundAny > 0)
			Debug.LogError("GetAndRemoveTokenFromPool: didn't find for poolId: " + poolID + " category: " + tokenCategory);
        return null;
    }

	/// <summary>
	/// Returns 1 when any thing type behind the player's recruit tokens has an ability whose base
	/// ability id matches, otherwise 0.
	/// </summary>
	int PlayerHasCreatureAvailableWithAbility(Player p, Ability baseAbility)
	{
		if (baseAbility == null)
		{
			Debug.LogError("PlayerHasCreatureAvailableWithAbility: baseability null");
			return 0;
		}
		if (baseAbility.isBaseAbility <= 0)
		{
			Debug.LogError("PlayerHasCreatureAvailableWithAbility: ability is not baseability: " + baseAbility.id + " " + baseAbility.technicalName);
			return 0;
		}
		foreach (ThingType tt in p.GetRecruitTokenThingTypes())
        {
			foreach (Ability a in tt.abilities)
            {
				if (a.baseAbility.id == baseAbility.id)
				{
					return 1;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Matches the pool's id field rather than its list position.
	/// </summary>
	TokenPool GetPoolById(TokenPoolId tid)
	{
		foreach (TokenPool tp in tokenPools)
        {
			if (tp.id == (int)tid)
			{
				return tp;
			}
		}
		Debug.LogError("GetPoolById: null. Tid: " + tid + " count: " + tokenPools.Count);
        return null;
    }

	/// <summary>
	/// Rebuilds the pools in array order, copying their flags and sort value. Type ids are resolved
	/// only against mg.tokenTypes; an out-of-range id or a null type is logged and skipped.
	/// </summary>
	public void LoadTokenPoolDatas(TokenPoolData[] ds)
    {
		tokenPools.Clear();
        for (int i = 0; i < ds.Length; i++)
        {
			TokenPoolData d = ds[i];
			TokenPool newPool = new TokenPool(d.id, d.techName);
			tokenPools.Add(newPool);
			newPool.autoRemoveOwnedTokens = d.autoRemoveOwnedTokens;
			newPool.removeTokenWhenChosen = d.removeTokenWhenChosen;
			newPool.dontOfferTokensThatCastUnknownSpells = d.dontOfferTokensThatCastUnknownSpells;
			newPool.randomSortValue = d.randomSortValue;
			newPool.tokenTypeAndPools.Clear();
			for (int j = 0; j < d.tokenTypeAndPoolTokenTypeIDs.Length; j++)
            {
				if (d.tokenTypeAndPoolTokenTypeIDs[j] >= 0 && d.tokenTypeAndPoolTokenTypeIDs[j] < mg.tokenTypes.Count)
				{
					TokenType t = mg.tokenTypes[d.tokenTypeAndPoolTokenTypeIDs[j]];
					if (t != null)
					{
						newPool.AddTokenType(t);
					}
					else
					{
						Debug.LogError("LoadTokenPoolDatas: tokentype null. id = " + d.tokenTypeAndPoolTokenTypeIDs[j]);
					}
				}
				else
				{
					Debug.LogError("LoadTokenPoolDatas: tokentypeid out of range: " + d.tokenTypeAndPoolTokenTypeIDs[j]);
				}
			}
		}
    }
}
