/*
 * Defines a named pool of token types whose entries each hold a reference back to the pool and can
 * be shuffled into random order; TokenAndPool pairs a token with a pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class TokenPool
{
    public int id;
    public string techName;
    public List<TokenTypeAndPool> tokenTypeAndPools = new List<TokenTypeAndPool>();
    public int autoRemoveOwnedTokens;
    public int removeTokenWhenChosen; //<--if not, you can keep getting it from the ask for specific token dialog
    public int dontOfferTokensThatCastUnknownSpells;
    public int randomSortValue;

    public TokenPool(int id, string techName)
    {
        this.id = id;
        this.techName = techName;
        // removeTokenWhenChosen and dontOfferTokensThatCastUnknownSpells start at 1; the other
        // flags start at 0.
        removeTokenWhenChosen = 1;
        dontOfferTokensThatCastUnknownSpells = 1;
    }

    public string ToStringCustom()
    {
        string result = id.ToString() + " " + techName + "(" + tokenTypeAndPools.Count.ToString() + ")";
        foreach (TokenTypeAndPool t in tokenTypeAndPools)
        {
            result += "\n" + t.tokenType.technicalName;
        }
        return result;
    }

    /// <summary>
    /// Does not check for duplicates, so the same type can appear more than once.
    /// </summary>
    public void AddTokenType(TokenType tt)
    {
        tokenTypeAndPools.Add(new TokenTypeAndPool(tt, this));
    }

    /// <summary>
    /// Removes every entry whose type id matches, walking backwards so RemoveAt keeps the unvisited
    /// indices valid.
    /// </summary>
    public void RemoveTokenTypeInstances(TokenType tt)
    {
        for (int i = tokenTypeAndPools.Count - 1; i >= 0; i--)
        {
            if (tokenTypeAndPools[i].tokenType.id == tt.id)
            {
                tokenTypeAndPools.RemoveAt(i);
                if (Application.isEditor)
                {
                    Debug.Log("Removed: " + tt.technicalName);
                }
            }
        }
    }

    /// <summary>
    /// Gives each entry a random sort key from general.rnd and sorts ascending by it; equal keys
    /// are possible, and their order is not fixed because List.Sort is unstable.
    /// </summary>
    public void Shuffle(General general)
    {
        if (tokenTypeAndPools.Count <= 1)
        {
            return;
        }
        foreach (TokenTypeAndPool ttp in tokenTypeAndPools)
        {
            ttp.randomValue = general.rnd.Range("TokenPool.Shuffle", 0, 10000);
        }
        tokenTypeAndPools.Sort((pn1, pn2) => pn1.randomValue.CompareTo(pn2.randomValue));
    }
}

public class TokenTypeAndPool
{
    public TokenType tokenType;
    public TokenPool tokenPool;
    public int randomValue;

    public TokenTypeAndPool(TokenType tokenType, TokenPool tokenPool)
    {
        this.tokenType = tokenType;
        this.tokenPool = tokenPool;
    }

    public string ToStringCustom()
    {
        return tokenType.GetName();
    }
}

public class TokenAndPool
{
    public Token token;
    public TokenPool tokenPool;

    public TokenAndPool(Token token, TokenPool tokenPool)
    {
        this.token = token;
        this.tokenPool = tokenPool;
        if (tokenPool == null)
        {
            Debug.LogError("TokenAndPool: tokenpool null");
        }
    }
}
