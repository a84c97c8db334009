/*
 * Runs one row of the token market: a slot list that accepts any category, a price band that grows
 * with the row index, and a reroll cost. Refresh sets the prices, and FillEmptyNodes draws random
 * token types up to maxPrice into the null slots. ReRoll empties the row and refills it, and
 * TryBuyReRoll charges the local player before calling it.
 */
using System.Collections.Generic;
using UnityEngine;

public class TokenMarketRow
{
    public int index;
    public TokenList tokenList;
    General general;    
    public int minPrice;
    public int maxPrice;
    public int thisRowReRollPrice;
    TokenMarket tokenMarket;

    public TokenMarketRow(int index, int startColumns, General general, TokenMarket tokenMarket)
    {
        this.index = index;
        this.general = general;
        this.tokenMarket = tokenMarket;
        this.tokenList = new TokenList("marketRow " + index.ToString(), startColumns, general, TokenCategory.any, general.locallyControlledPlayer);
        // Needs tokenMarket assigned above, since Refresh reads its reroll price.
        Refresh();
    }

    public void Refresh()
    {
        // Example: minAnyTokenprice 10 and index 2 give 3 × 10 = 30, times 2² = 120 as maxPrice
        // and 60 as minPrice.
        this.maxPrice = (index + 1) * general.minAnyTokenprice;
        this.maxPrice = Mathf.RoundToInt(this.maxPrice * Mathf.Pow(2, index));
        this.minPrice = this.maxPrice / 2;
        if (tokenMarket != null)
        {
            this.thisRowReRollPrice = (index + 1) * tokenMarket.reRollPrice;
        }
        else
        {
            Debug.LogError("Refreshrow: tokenMarket = null");
        }
    }

    public void FillEmptyNodes()
    {
        // Only types added during this call are excluded, so one fill does not place the same type
        // twice; types left in the row from earlier fills are not excluded.
        List<TokenType> alreadyReleasedThisMarketRowTokenTypes = new();
        for (int t = 0; t < tokenList.tokens.Count; t++)
        {
            if (tokenList.tokens[t] == null)
            {
                TokenTypeLevelPrice ttlp = general.randomTokenSource.GetRandomTokenTypeOfPriceRange(this.maxPrice, TokenCategory.any, alreadyReleasedThisMarketRowTokenTypes, RaceID.random, 0);
                // If no type fits, the slot stays null.
                if (ttlp != null)
                {
                    Token nResult = general.manageTokens.CreateToken(ttlp.tokenType, ttlp.level, -1);
                    tokenList.SetTokenAtIndex(t, nResult);
                    alreadyReleasedThisMarketRowTokenTypes.Add(ttlp.tokenType);
                }
            }
        }
    }

    public int TryBuyReRoll()
    {
        if (general.locallyControlledPlayer.resources[0] >= this.thisRowReRollPrice)
        {
            general.locallyControlledPlayer.resources[0] -= this.thisRowReRollPrice;
            ReRoll();
            general.manageSound.PlaySoundOnScreenRandom(general.manageSound.metalHitWood);
            general.locallyControlledPlayer.worldStats.spendingOnMarketReRolls += this.thisRowReRollPrice;
            return 1;
        }
        else
        {
            general.manageSound.PlayCantSound();
            return 0;
        }
    }

    public void ReRoll()
    {
        for (int t = 0; t < tokenList.tokens.Count; t++)
        {
            // Slots are nulled directly, bypassing RemoveToken and its cantRemoveTokens check.
            tokenList.tokens[t] = null;
        }
        FillEmptyNodes();
    }

    public void NewTurnNewTokens()
    {
        FillEmptyNodes();
    }
}

[System.Serializable]
public class TokenMarketRowData
{
    public int index;
    public TokenListData tokenListData;

    public TokenMarketRowData(TokenMarketRow t)
    {
        this.index = t.index;
        this.tokenListData = new TokenListData(t.tokenList);
    }
}
