/*
 * Picks reward tokens by price. After Init fetches General and ManageContent, NewGame rebuilds a
 * price-sorted list of every usable token type and level. GetRandomTokenTypeOfPriceRange filters
 * that list by price window, category, appearance turn and race, drops excluded types and returns
 * a least-spawned candidate, counting the pick on the shared entry and copying it into resultsLog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RandomTokenSource : MonoBehaviour
{
	private General general;

	private ManageContent mg;

	public List<TokenTypeLevelPrice> tokenTypeLevelPrices = new List<TokenTypeLevelPrice>();

	public List<long> rewardValueRanges = new List<long>();

	public List<ResultLogItem> resultsLog = new List<ResultLogItem>();

	public void Init()
	{
		general = GetComponent<General>();
		mg = GetComponent<ManageContent>();
	}

	private void Update()
	{
	}

	public void NewGame()
	{
		// Rebuilding makes new entries, so timesSpawned counts from zero in each game.
		rewardValueRanges.Clear();
		resultsLog.Clear();
		AssembleTokenTypePriceLevels();
	}

	public void AssembleTokenTypePriceLevels()
	{
		tokenTypeLevelPrices.Clear();
		foreach (TokenType tokenType in mg.tokenTypes)
		{
			if (tokenType.notUsed <= 0)
			{
				tokenTypeLevelPrices.Add(new TokenTypeLevelPrice(tokenType, 1));
				// Levelled types other than recruit tokens also get levels 2 up to one below
				// min(20, maxLevel), stopping at the first level priced at or above tokenMaxPrice;
				// e.g. maxLevel 5 adds levels 2, 3 and 4.
				if (tokenType.hasLevels > 0 && tokenType.tokenCategory != TokenCategory.recruit)
				{
					for (int i = 2; i < Mathf.Min(20, tokenType.maxLevel); i++)
					{
						if (tokenType.GetPriceAtLevel(i, 1000) >= general.tokenMaxPrice)
						{
							break;
						}
						tokenTypeLevelPrices.Add(new TokenTypeLevelPrice(tokenType, i));
					}
				}
			}
		}
		if (tokenTypeLevelPrices.Count > 1)
		{
			// Ascending price order lets ListTokenAndLevelOptions stop at the first entry above
			// the maximum.
			tokenTypeLevelPrices.Sort((TokenTypeLevelPrice t1, TokenTypeLevelPrice t2) => t1.price.CompareTo(t2.price));
		}
	}

	public TokenTypeLevelPrice GetRandomTokenTypeOfPriceRange(long maxPrice, TokenCategory tokenCategory, List<TokenType> excludeTokenTypes = null, RaceID onlyRaceId = RaceID.random, int noResultIsOk = 0)
	{
		// The window's lower bound is half the maximum; e.g. maxPrice 300 gives 150 to 300.
		long num = maxPrice / 2;
		if (Application.isEditor)
		{
			rewardValueRanges.Add(maxPrice);
		}
		if (onlyRaceId != RaceID.random && tokenCategory != TokenCategory.recruit)
		{
			if (Application.isEditor)
			{
				Debug.LogError((object)"Should not call for onlyRaceId non-random if category != recruit. Defaulting to onlyraceid.random");
			}
			onlyRaceId = RaceID.random;
		}
		// Example with tokenMaxPrice 1000 and maxPrice 4000: the minimum 2000 is cut to 500 and
		// 4000 stays, giving 500 to 4000.
		if (num >= general.tokenMaxPrice)
		{
			if (Application.isEditor)
			{
				Debug.LogError((object)("Minprice (" + num + ") was over maxpricever (" + general.tokenMaxPrice + "), using maxpricever / 2"));
			}
			num = general.tokenMaxPrice / 2;
		}
		// A negative maximum, or one below the adjusted minimum, is replaced by tokenMaxPrice.
		if (maxPrice < 0 || maxPrice < num)
		{
			if (Application.isEditor)
			{
				Debug.LogError((object)("Maxprice ( " + maxPrice + ") was <= 0 or larger than minprice (" + num + "), using maxprice=maxpricever (" + general.tokenMaxPrice + ")"));
			}
			maxPrice = general.tokenMaxPrice;
		}
		List<TokenTypeLevelPrice> list = ListTokenAndLevelOptions(num, maxPrice, tokenCategory, onlyRaceId);
		RemoveExcludedTokenTypes(excludeTokenTypes, list);
		if (list.Count > 0)
		{
			foreach (TokenTypeLevelPrice item in list)
			{
				// Random keys order the candidates first; the sort by timesSpawned then puts an
				// entry with the fewest spawns at index 0, and raising its count steers later
				// calls toward others.
				item.tempSortValue = general.rnd.Range("GetRndToken", 0, 10000);
			}
			list.Sort((TokenTypeLevelPrice pn1, TokenTypeLevelPrice pn2) => pn1.tempSortValue.CompareTo(pn2.tempSortValue));
			list.Sort((TokenTypeLevelPrice pn1, TokenTypeLevelPrice pn2) => pn1.timesSpawned.CompareTo(pn2.timesSpawned));
			TokenTypeLevelPrice tokenTypeLevelPrice = list[0];
			tokenTypeLevelPrice.timesSpawned++;
			resultsLog.Add(new ResultLogItem(resultsLog.Count, maxPrice, tokenTypeLevelPrice, -1));
			return tokenTypeLevelPrice;
		}
		// With nothing in range the result is null; noResultIsOk only silences the editor log.
		if (noResultIsOk <= 0 && Application.isEditor)
		{
			Debug.Log((object)("GetRandomTokenTypeOfPriceRange: didn't find in " + num + " to " + maxPrice + " category: " + tokenCategory));
		}
		return null;
	}

	private void RemoveExcludedTokenTypes(List<TokenType> excludeTokenTypes, List<TokenTypeLevelPrice> tlist)
	{
		if (excludeTokenTypes == null || excludeTokenTypes.Count <= 0)
		{
			return;
		}
		// Both loops run backwards so RemoveAt does not shift unvisited entries; matching is by
		// id, which removes every level of that type.
		for (int num = excludeTokenTypes.Count - 1; num >= 0; num--)
		{
			TokenType toke_out = excludeTokenTypes[num];
			for (int num2 = tlist.Count - 1; num2 >= 0; num2--)
			{
				if (tlist[num2].tokenType.id == toke_out.id)
				{
					tlist.RemoveAt(num2);
				}
			}
		}
	}

	private List<TokenTypeLevelPrice> ListTokenAndLevelOptions(long minPrice, long maxPrice, TokenCategory tokenCategory, RaceID onlyRaceId)
	{
		List<TokenTypeLevelPrice> list = new List<TokenTypeLevelPrice>();
		foreach (TokenTypeLevelPrice tokenTypeLevelPrice in tokenTypeLevelPrices)
		{
			if (tokenTypeLevelPrice.price < minPrice)
			{
				continue;
			}
			if (tokenTypeLevelPrice.price > maxPrice)
			{
				break;
			}
			// Keeps entries whose category matches or any was asked, whose earliestAppearDay is
			// unset or already reached by worldTurn, and whose recruit race matches unless random
			// was asked.
			if ((tokenCategory == TokenCategory.any || tokenTypeLevelPrice.tokenType.tokenCategory == tokenCategory) && (tokenTypeLevelPrice.tokenType.earliestAppearDay <= 0 || tokenTypeLevelPrice.tokenType.earliestAppearDay <= general.worldTurnsManager.worldTurn) && (onlyRaceId == RaceID.random || tokenTypeLevelPrice.tokenType.recruitTokenType.raceID == onlyRaceId))
			{
				list.Add(tokenTypeLevelPrice);
			}
		}
		return list;
	}
}
