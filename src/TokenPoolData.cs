/*
 * Saves a token pool's settings and the ids of its token types in list order; the entries' back
 * references are not stored, since every id belongs to this pool.
 */
using UnityEngine;

[System.Serializable]
public class TokenPoolData
{
    public int id;
    public string techName;
    public int autoRemoveOwnedTokens;
    public int removeTokenWhenChosen;
    public int dontOfferTokensThatCastUnknownSpells;
    public int randomSortValue;
    public int[] tokenTypeAndPoolTokenTypeIDs;

    public TokenPoolData(TokenPool t)
    {
        this.id = t.id;
        this.techName = t.techName;
        this.autoRemoveOwnedTokens = t.autoRemoveOwnedTokens;
        this.removeTokenWhenChosen = t.removeTokenWhenChosen;
        this.dontOfferTokensThatCastUnknownSpells = t.dontOfferTokensThatCastUnknownSpells;
        this.randomSortValue = t.randomSortValue;
        this.tokenTypeAndPoolTokenTypeIDs = new int[t.tokenTypeAndPools.Count];
        for (int i = 0; i < t.tokenTypeAndPools.Count; i++)
        {
            this.tokenTypeAndPoolTokenTypeIDs[i] = t.tokenTypeAndPools[i].tokenType.id;
        }
    }
}
