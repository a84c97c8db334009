/*
 * Keeps a computer player's tokens grouped by the ability or thing type that holds them, outside
 * the player's own token lists. ReplaceMapWithPlayerTokens fills the map from the player,
 * ReplacePlayerTokensWithMap writes it back, and TryAddAllTokensToMap merges it into another map
 * and empties this one. Each of these returns early for human players. Writing back places at most
 * two tokens per entry, which CountNonNullsThatFitInlist mirrors.
 */
using System.Collections.Generic;
using UnityEngine;


public class TokenMap
{
    public string techName;
    public Dictionary<Ability, List<Token>> abilityTokens = new();
    public Dictionary<ThingType, List<Token>> thingTypeTokens = new();

    public TokenMap(string techName)
    {
        this.techName = techName;
    }

    /// <summary>
    /// For a new key the target takes this map's List object itself, and existing keys get the
    /// tokens appended. ClearAll then clears only this map's dictionaries, so the moved lists stay
    /// intact in the target.
    /// </summary>
    public void TryAddAllTokensToMap(TokenMap newMap, Player p)
    {
        if (p == null)
        {
            Debug.LogError("TryAddAllTokensToMap: player null");
            return;
        }
        if (p.isHumanPlayer > 0)
        {
            return;
        }
        foreach (KeyValuePair<Ability, List<Token>> pair in abilityTokens)
        {
            if (!newMap.abilityTokens.ContainsKey(pair.Key))
            {
                newMap.abilityTokens.Add(pair.Key, pair.Value);
            }
            else
            {
                newMap.abilityTokens[pair.Key].AddRange(pair.Value);
            }
        }
        foreach (KeyValuePair<ThingType, List<Token>> pair in thingTypeTokens)
        {
            if (!newMap.thingTypeTokens.ContainsKey(pair.Key))
            {
                newMap.thingTypeTokens.Add(pair.Key, pair.Value);
            }
            else
            {
                newMap.thingTypeTokens[pair.Key].AddRange(pair.Value);
            }
        }
        ClearAll();
    }

    public void ClearAll()
    {
        abilityTokens.Clear();
        thingTypeTokens.Clear();
    }

    /// <summary>
    /// Counts up to two tokens per entry, matching the write-back limit: entries with 3, 1 and 0
    /// tokens give 2 + 1 + 0 = 3.
    /// </summary>
    public int CountNonNullsThatFitInlist()
    {
        int count = 0;
        foreach (KeyValuePair<Ability, List<Token>> pair in abilityTokens)
        {
            count += Mathf.Min(pair.Value.Count, 2);
        }
        foreach (KeyValuePair<ThingType, List<Token>> pair in thingTypeTokens)
        {
            count += Mathf.Min(pair.Value.Count, 2);
        }
        return count;
    }

    /// <summary>
    /// Returns the number of entries, not tokens, so an entry holding an empty list still counts.
    /// </summary>
    public int HasAnyTokens()
    {
        return abilityTokens.Count + thingTypeTokens.Count;
    }

    public void ReplacePlayerTokensWithMap(Player p)
    {
        if (p.isHumanPlayer > 0)
        {
            return;
        }
        p.ClearAllTokensNoCalcStats();
        foreach (KeyValuePair<Ability, List<Token>> pair in abilityTokens)
        {
            // Looked up by base ability id, so tokens go to the player's own ability with that
            // base even when the key is a different Ability object.
            Ability playerActualAbility = p.FindAbilityByBaseAbilityID(pair.Key.baseAbility.id);
            int i = 0;
            foreach (Token t in pair.Value)
            {
                playerActualAbility.tokenList.AddToken(t, 1);
                i++;
                if (i >= 2)
                {
                    break;
                }
            }
        }
        foreach (KeyValuePair<ThingType, List<Token>> pair in thingTypeTokens)
        {
            ThingType playerActualThingType = p.FindThingTypeByBaseThingType(pair.Key.baseThingType);
            int i = 0;
            foreach (Token t in pair.Value)
            {
                playerActualThingType.tokenList.AddToken(t, 1);
                i++;
                if (i >= 2)
                {
                    break;
                }
            }
        }
        // Every ability and thing type is recalculated at the end, which also covers those whose
        // tokens were cleared and got none back.
        foreach (Ability a in p.abilities)
        {
            a.CalcStatsWithTokens();
        }
        foreach (ThingType tt in p.thingTypes)
        {
            tt.CalcStatsWithTokens(p);
        }
    }

    public void ReplaceMapWithPlayerTokens(Player p)
    {
        if (p.isHumanPlayer > 0)
        {
            return;
        }
        ClearAll();
        foreach (ThingType tt in p.thingTypes)
        {
            if (tt.tokenList.HasAnyTokens() > 0)
            {
                List<Token> tList = new List<Token>();
                foreach (Token t in tt.tokenList.tokens)
                {
                    if (t != null)
                    {
                        tList.Add(t);
                    }
                }
                thingTypeTokens.Add(tt, tList);
            }
            // Abilities are reached through each thing type; the ContainsKey check keeps an
            // ability listed under several thing types from being added twice.
            foreach (Ability a in tt.abilities)
            {
                if (a.tokenList.HasAnyTokens() > 0)
                {
                    if (!abilityTokens.ContainsKey(a))
                    {
                        List<Token> tList = new List<Token>();
                        foreach (Token t in a.tokenList.tokens)
                        {
                            if (t != null)
                            {
                                tList.Add(t);
                            }
                        }
                        abilityTokens.Add(a, tList);
                    }                    
                }                
            }
        }
    }
}
