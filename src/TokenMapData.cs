/*
 * Converts a token map into serializable lists that name each thing type or ability by id and
 * carry a TokenData for every token.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TokenMapData
{
    public string techName;
    public List<TokenToTokenlistData> thingTypeTokens = new();
    public List<TokenToTokenlistData> abilityTokens = new();

    public TokenMapData(TokenMap map)
    {
        this.techName = map.techName;

        foreach (KeyValuePair<ThingType, List<Token>> pair in map.thingTypeTokens)
        {
            List<TokenData> tList = new();
            foreach (Token t in pair.Value)
            {
                tList.Add(new TokenData(t));
            }
            this.thingTypeTokens.Add(new TokenToTokenlistData(pair.Key.id, tList));
        }

        foreach (KeyValuePair<Ability, List<Token>> pair in map.abilityTokens)
        {
            List<TokenData> tList = new();
            foreach (Token t in pair.Value)
            {
                tList.Add(new TokenData(t));
            }
            this.abilityTokens.Add(new TokenToTokenlistData(pair.Key.id, tList));
        }
    }
}

/// <summary>
/// Pairs an owner id with its token data; whether the id belongs to a thing type or an ability
/// depends on which TokenMapData list holds it.
/// </summary>
[System.Serializable]
public class TokenToTokenlistData
{
    public int id;
    public List<TokenData> tokenDatas;

    public TokenToTokenlistData(int id, List<TokenData> tokenDatas)
    {
        this.id = id;
        this.tokenDatas = tokenDatas;
    }
}
