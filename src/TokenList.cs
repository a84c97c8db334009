/*
 * Holds a fixed number of token slots, where an empty slot is null, and checks each token against
 * an expected category before it goes into a slot. AddToken finds the first empty slot and hands
 * off to SetTokenAtIndex, which in turn asks CanAcceptToken. Removing a token nulls its slot
 * instead of shrinking the list. After a change, the list recalculates whichever owner its
 * category points to: an ability, a thing type or the player's recruit stats. Bulk operations pass
 * a zero flag to skip per-slot recalculation and then recalculate once at the end.
 */
using System.Collections.Generic;
using UnityEngine;

public class TokenList
{
    public List<Token> tokens = new();
    public string techName;
    /// <summary>
    /// Number of slots the constructor creates; RemoveNullsAndReduceSlots lowers it to the
    /// remaining count.
    /// </summary>
    public int maxCount;
    public TokenCategory expectedTokenCategory; //<-- should always be any unless "abilitytokens" and "thingtokens"
    /// <summary>
    /// When above zero, RemoveToken, DeleteAllTokens and MoveAllTokensToTokenList log an error and
    /// leave the slots untouched; SetTokenAtIndex does not check it.
    /// </summary>
    public int cantRemoveTokens;
    public Ability ability; //<-- only goes here if expected token category == ability
    public ThingType thingType; //<-- only goes here if expected token category == thing type
    public Player player; //<-- only goes here if expected token category == ability or thingType, but player sets the other two
    General general;

    /// <summary>
    /// Creates maxCount null slots so that a later add fills an existing slot instead of growing
    /// the list. For ability, thingType and recruit lists a missing player is logged, but
    /// construction still completes.
    /// </summary>
    public TokenList(string techName, int maxCount, General general, TokenCategory expectedTokenCategory = TokenCategory.any, Player p = null)
    {
        this.techName = techName;
        this.maxCount = maxCount;
        this.general = general;
        this.expectedTokenCategory = expectedTokenCategory;
        player = p;
        for (int i = 0; i < maxCount; i++)
        {
            tokens.Add(null);

        }
        if (expectedTokenCategory == TokenCategory.ability || expectedTokenCategory == TokenCategory.thingType || expectedTokenCategory == TokenCategory.recruit)
        {
            if (player == null)
            {
                Debug.LogError(techName + " Player null");
            }
        }
    }

    /// <summary>
    /// Builds a new slot list holding the same Token objects, so changing a slot in one list leaves
    /// the other alone; cantRemoveTokens is not copied and starts at zero.
    /// </summary>
    public TokenList(TokenList tlist)
    {
        this.tokens = new List<Token>();
        foreach (Token t in tlist.tokens)
        {
            this.tokens.Add(t);
        }
        this.techName = tlist.techName;
        this.maxCount = tlist.maxCount;
        this.expectedTokenCategory = tlist.expectedTokenCategory;
        this.ability = tlist.ability;
        this.thingType = tlist.thingType;
        this.player = tlist.player;
        this.general = tlist.general;
    }

    /// <summary>
    /// Returns 1 when the token was placed and 0 otherwise, filling the first null slot: with slots
    /// [a, null, null] a new token goes to index 1. The null and duplicate checks sit inside the
    /// empty-slot branch, so on a full list a null token is only reported as having no empty place.
    /// </summary>
    public int AddToken(Token t, int triggerCalcStats = 1)
    {
        for (int i = 0; i < tokens.Count; i++)
        {
            if (tokens[i] == null)
            {
                if (t == null)
                {
                    Debug.LogError("AddToken: token null");
                    return 0;
                }
                else
                {
                    if (tokens.Contains(t))
                    {
                        Debug.LogError(techName + " AddToken: already has this token: " + t.ToStringCustom());
                        return 0;
                    }
                    else
                    {
                        // The category check and the recalculation happen inside SetTokenAtIndex,
                        // and its 0 for a rejected category passes straight back to the caller.
                        return SetTokenAtIndex(i, t, triggerCalcStats);
                    }
                }
            }
        }
        if (Application.isEditor)
        {
            Debug.Log(techName + " Can't add token, no empty place");
        }
        return 0;
    }    

    /// <summary>
    /// Overwrites whatever is in the slot without a duplicate check; null always passes
    /// CanAcceptToken, which is how DeleteAllTokens empties slots.
    /// </summary>
    public int SetTokenAtIndex(int index, Token t, int triggerCalcStats = 1)
    {
        if (index < 0 || index >= tokens.Count)
        {
            Debug.LogError("SetTokenAtIndex: index (" + index.ToString() + " out of range, count = " + tokens.Count.ToString());
            return 0;
        }

        if (CanAcceptToken(t) <= 0)
        {
            return 0;
        }

        tokens[index] = t;
        if (triggerCalcStats > 0)
        {
            TriggerCalcStatsInParents();
        }
        return 1;
    }

    /// <summary>
    /// Returns 1 for lists of category any, for null, and for a token of the expected category.
    /// Otherwise it shows a localized toast at the mouse position and returns 0; for example, a
    /// thing type token offered to an ability list shows the ability error text. Without a General
    /// it only logs an error, still returning 0.
    /// </summary>
    public int CanAcceptToken(Token t)
    {
        if (expectedTokenCategory == TokenCategory.any || t == null || t.tokenType.tokenCategory == expectedTokenCategory)
        {
            return 1;
        }
        if (general != null)
        {
            string errorMessage = "";
            LocalizationManager l = general.localizationManager;
            switch (expectedTokenCategory)
            {
                case TokenCategory.ability: errorMessage = l.dictionary["tokens_wrong_tokentype_error_ability"]; break;
                case TokenCategory.thingType: errorMessage = l.dictionary["tokens_wrong_tokentype_error_thing"]; break;
                case TokenCategory.world: errorMessage = l.dictionary["tokens_wrong_tokentype_error_world"]; break;
                case TokenCategory.recruit: errorMessage = l.dictionary["tokens_wrong_tokentype_error_recruit"]; break;
                default: Debug.LogError("Token category error message missing: " + expectedTokenCategory); break;
            }
            general.manageUI.ShowToast(errorMessage, Input.mousePosition);
        }
        else
        {
            Debug.LogError("General null");
        }
        return 0;
    }

    public void RemoveToken(Token t, int calcStats = 1)
    {
        if (cantRemoveTokens > 0)
        {
            Debug.LogError(techName + " CantRemoveTokens is set, you shouldn't try to remove tokens from this list");
            return;
        }
        if (t == null)
        {
            Debug.LogError(techName + " trying to remove null token");
            return;
        }
        if (tokens.Contains(t))
        {
            // The slot is set to null instead of being removed, so the list keeps its slot count
            // and the other tokens keep their positions.
            int index = tokens.IndexOf(t);
            tokens[index] = null; //<--don't need to remove Me links, they will be destroyed in a bit
            if (calcStats > 0)
            {
                TriggerCalcStatsInParents();
            }
        }
        else
        {
            Debug.LogError(techName + " does not have this token, can't remove: " + t.ToStringCustom());
        }
    }

    /// <summary>
    /// Recalculates the owner chosen by expectedTokenCategory; for lists of category any or world
    /// nothing happens. Ability texts are refreshed only for a non-base ability owned by the
    /// locally controlled player.
    /// </summary>
    public void TriggerCalcStatsInParents()
    {
        switch (expectedTokenCategory)
        {
            case TokenCategory.ability:
                if (ability != null)
                {
                    ability.CalcStatsWithTokens();
                    if (ability.isBaseAbility <= 0 && ability.player.id == general.locallyControlledPlayer.id)
                    {
                        general.manageContent.UpdateAbilityTexts(new() { ability });
                    }
                }
                break;
            case TokenCategory.thingType:
                if (thingType != null)
                {
                    thingType.CalcStatsWithTokens(player);
                }
                break;
            case TokenCategory.recruit:
                if (player != null)
                {
                    player.CalcStatsWithRecruitTokens();
                }
                break;
        }
    }

    /// <summary>
    /// Empties each slot with recalculation turned off, then recalculates once if asked, so a list
    /// of n tokens triggers one recalculation instead of n.
    /// </summary>
    public void DeleteAllTokens(int triggerCalcStatsInparents = 1)
    {
        if (cantRemoveTokens > 0)
        {
            Debug.LogError(techName + " CantRemoveTokens is set, you shouldn't try to remove tokens from this list");
            return;
        }
        for (int i = 0; i < tokens.Count; i++)
        {            
            SetTokenAtIndex(i, null, 0);
        }
        if (triggerCalcStatsInparents > 0)
        {
            TriggerCalcStatsInParents();
        }
    }

    /// <summary>
    /// Adds the same Token objects, not copies. Tokens the destination rejects (full, wrong
    /// category or already present) are skipped with its log message, and each accepted token
    /// recalculates the destination's owner.
    /// </summary>
    public void DuplicateAllTokensToTokenList(TokenList destination)
    {        
        foreach (Token t in tokens)
        {
            if (t != null)
            {
                destination.AddToken(t, 1);
            }
        }        
    }

    /// <summary>
    /// This list is emptied afterwards even for tokens the destination did not accept.
    /// </summary>
    public void MoveAllTokensToTokenList(TokenList destination)
    {
        if (cantRemoveTokens > 0)
        {
            Debug.LogError(techName + " CantRemoveTokens is set, you shouldn't try to remove tokens from this list");
            return;
        }
        if (destination == null)
        {
            Debug.LogError("MoveAllTokensToTokenList: destination null");
            return;
        }
        foreach (Token t in tokens)
        {
            if (t != null)
            {
                destination.AddToken(t, 1);
            }
        }
        DeleteAllTokens(1);
    }

    /// <summary>
    /// Upgrades only tokens whose type has levels, using the upgrade that skips recalculation, then
    /// recalculates the owner once.
    /// </summary>
    public void IncreaseLevelOfAllTokens()
    {
        foreach (Token t in tokens)
        {
            if (t != null && t.tokenType.hasLevels > 0)
            {
                t.UpgradeNoCalcStats();
            }
        }
        TriggerCalcStatsInParents();
    }

    public int HasRoomForOneMore()
    {
        foreach (Token t in tokens)
        {
            if (t == null)
            {
                return 1;
            }
        }
        return 0;
    }

    public int HasAnyTokens()
    {
        foreach (Token t in tokens)
        {
            if (t != null)
            {
                return 1;
            }
        }
        return 0;
    }
    
    public int HasAnyEmptySlots()
    {
        foreach (Token t in tokens)
        {
            if (t == null)
            {
                return 1;
            }
        }
        return 0;
    }

    public int CountNonNulls()
    {
        int count = 0;
        foreach (Token t in tokens)
        {
            if (t != null)
            {
                count++;
            }
        }
        return count;
    }

    public int CountTokensOfCategory(TokenCategory ttokenCategory)
    {
        int count = 0;
        foreach (Token t in tokens)
        {
            if (t != null && t.tokenType.tokenCategory == ttokenCategory)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Adds up each filled slot's price as GetPrice(1000, 0) reports it; empty slots add nothing.
    /// </summary>
    public int GetTotalPrice()
    {
        int returnInt = 0;
        foreach (Token t in tokens)
        {
            if (t != null)
            {
                returnInt += t.GetPrice(1000, 0);
            }
        }
        return returnInt;
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not shift slots not yet visited. Then maxCount is set to
    /// the new count: [a, null, b, null] becomes [a, b] with maxCount 2, leaving AddToken no free
    /// slot.
    /// </summary>
    public void RemoveNullsAndReduceSlots()
    {
        for (int i = tokens.Count - 1; i >= 0; i--)
        {
            if (tokens[i] == null)
            {
                tokens.RemoveAt(i);
            }
        }
        maxCount = tokens.Count;
    }

    public Token FindFirstNonNull()
    {
        foreach (Token t in tokens)
        {
            if (t != null)
            {
                return t;
            }
        }
        return null;
    }


}
