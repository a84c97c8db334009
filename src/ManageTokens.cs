/*
 * Creates tokens and hands them out to players. Each new Token takes a sequential id and is kept
 * in allTokens. Every player gets its own copies of the base abilities and thing types. A player's
 * available tokens can be placed automatically on thing types, abilities, world slots and recruit
 * slots, and moved back again. AI players have their tokens replaced from a world circle's
 * per-player token maps before a battle, and those maps are cleared after a won battle. Init must
 * run first because every other method reads the sibling components it fetches.
 */
using System.Collections.Generic;
using UnityEngine;

public class ManageTokens : MonoBehaviour
{
    /// <summary>
    /// Sibling component fetched in Init; null until Init has run, so any other call before it
    /// throws.
    /// </summary>
    private General general;
    private ManageContent mg;
    /// <summary>
    /// A token's id is normally its index here, because CreateToken uses the current Count as the
    /// next id.
    /// </summary>
    public List<Token> allTokens = new List<Token>();


    /// <summary>
    /// Both lookups read components on the same GameObject, so General and ManageContent must be
    /// attached next to this one.
    /// </summary>
    public void Init()
    {
        general = GetComponent<General>();
        mg = GetComponent<ManageContent>();
    }

    /// <summary>
    /// The id is the list size at the moment of creation, so with 5 tokens stored the new one gets
    /// id 5. overWriteId is used only while a load is in progress; otherwise the error is logged
    /// and the count-based id is still used. A token loaded with overWriteId 12 into a list of 5
    /// therefore sits at index 5 with id 12.
    /// </summary>
    public Token CreateToken(TokenType tt, int level = 1, int overWriteId = -1)
    {
        if (tt == null)
        {
            Debug.LogError("Can't create token: tokentype null");
            return null;
        }

        var tokenId = allTokens.Count;
        if (overWriteId != -1)
        {
            if (general.saving.loadingIsInProgress > 0)
            {
                tokenId = overWriteId;
            }
            else
            {
                Debug.LogError("Token ID can be set only for loading: " + overWriteId);
            }
        }

        var t = new Token(tokenId, tt, level, general);
        allTokens.Add(t);
        return t;
    }

    public void CleanLastGame()
    {
        // After clearing, the next CreateToken starts again at id 0.
        allTokens.Clear();
    }

    /// <summary>
    /// Once non-base abilities are removed, mg.abilities holds only base abilities. Each player
    /// gets one copy of each, and the copies are also appended to mg.abilities so they can be found
    /// there by id.
    /// </summary>
    public void CreatePlayerAbilities()
    {
        mg.defineAbilities.RemoveNonBaseAbilities();
        
        // all the original base abilities start with id 0...x and original are then 0...y. We now copy base abilities for each player
        // and these have to get ids starting from y...
        
        var allBaseAbilities = new List<Ability>(mg.abilities);
        // Ids continue after the base entries. With 10 base abilities and 2 players, the first
        // player's copies get ids 10 to 19 and the second player's get 20 to 29.
        int idCounter = mg.abilities.Count;
        foreach (Player p in general.players)
        {
            p.abilities.Clear();
            foreach (Ability originalAbility in allBaseAbilities)
            {
                var newAbility = new Ability(originalAbility, idCounter, p);
                p.abilities.Add(newAbility);
                mg.abilities.Add(newAbility);
                idCounter++;
            }
        }
    }


    /// <summary>
    /// Uses the same copy-and-number scheme as CreatePlayerAbilities, applied to thing types, and
    /// then prepares player stats.
    /// </summary>
    public void CreatePlayerThingTypes()
    {
        mg.defineThingTypes.RemoveNonBaseThingTypes();
        mg.defineThingTypes.RefreshLocalPlayerLockedThingtypes();
        
        // A snapshot is taken for the same reason as with abilities: mg.thingTypes is appended to
        // while copying.
        var allBaseThingTypes = new List<ThingType>(mg.thingTypes);
        int idCounter = mg.thingTypes.Count;
        foreach (Player p in general.players)
        {
            p.thingTypes.Clear();
            foreach (ThingType originalThingType in allBaseThingTypes)
            {
                var newThingType = new ThingType(originalThingType, idCounter, p, general);
                p.thingTypes.Add(newThingType);
                mg.thingTypes.Add(newThingType);
                // The recruit list holds base thing types, so membership is checked on the
                // original, and the player's copy is what gets recorded.
                if (p.race.recruitList.Contains(originalThingType))
                {
                    p.recruitListWithTokens.Add(newThingType);
                }

                idCounter++;
            }
        }

        // Inits stats are used to optimize calculation (and make easier)
        
        foreach (Player p in general.players)
        {
            // Stats are initialised only after every player's copies exist. The UI ordering and
            // the stat calculation below both rely on those copies.
            p.InitStats();
        }
        mg.AssembleThingTypesInUiOrder();


        // player thing types have to be ready already as this uses them to calc stats
        foreach (Player p in general.players)
        {
            p.CalcStatsForThingTypesAndAbilities();
        }
    }


    public int ApplyAITokensFromWorldCircleToPlayer(WorldCircle worldCircle, Player p)
    {
        if (worldCircle == null)
        {
            Debug.LogError("ApplyAITokensFromWorldCircle: worldcircle null");
            return 0;
        }

        if (p == null)
        {
            Debug.LogError("ApplyAITokensFromWorldCircle: Worldcircle player null");
            return 0;
        }

        if (p.isHumanPlayer > 0)
        {
            Debug.LogError("ApplyAITokensFromWorldCircle: cant apply to humanplayer");
            return 0;
        }

        worldCircle.aiTokenMaps[p.id].ReplacePlayerTokensWithMap(p);
        return 1;
    }


    /// <summary>
    /// Places each available token into the first fitting slot, one level (count 1) at a time. It
    /// returns the summed GetPrice(1000, 0) of the placed tokens as a log value. Tokens that find
    /// no room stay in availableTokens.
    /// </summary>
    private int AutoAssignTokens(Player p, List<ThingType> usefulThingTypes)
    {
        var priceSpentLog = 0;
        // available tokens is modified while iteration - start from last
        for (var tokenIndex = p.availableTokens.tokens.Count - 1; tokenIndex >= 0; tokenIndex--)
        {
            var token = p.availableTokens.tokens[tokenIndex];
            if (token == null)
            {
                continue;
            }

            // sort thing types by how many spots are left
            usefulThingTypes.Sort((t1, t2) => t1.tokenList.CountNonNulls().CompareTo(t2.tokenList.CountNonNulls()));
            switch (token.tokenType.tokenCategory)
            {
                case TokenCategory.thingType:
                    foreach (var thingType in usefulThingTypes)
                    {
                        if (thingType.tokenList.HasRoomForOneMore() > 0)
                        {
                            thingType.tokenList.AddToken(token, 1);
                            p.availableTokens.RemoveToken(token, 1);
                            priceSpentLog += token.GetPrice(1000, 0); // order is not important
                            break;
                        }
                    }

                    break;

                // The token goes to the first ability, across the ordered thing types, that
                // accepts it and has room. AI players skip abilities they cannot cast.
                case TokenCategory.ability:
                    var appliedThingType = 0;
                    foreach (var thingType in usefulThingTypes)
                    {
                        foreach (var ability in thingType.abilities)
                        {
                            if (p.isHumanPlayer <= 0 && ability.aiIsAbledToCastThis <= 0)
                            {
                                continue;
                            }
                            if (token.tokenType.abilityTokenType.IsApplicableToAbility(ability) <= 0)
                            {
                                continue;
                            }
                            // summons have no token list, can't apply
                            if (ability.tokenList == null)
                            {
                                Debug.LogError("AutoAssignTokens: ability " + ability.id + " " + ability.technicalName +
                                               " tokenlist null");
                                continue;
                            }

                            if (ability.tokenList.HasRoomForOneMore() <= 0)
                            {
                                continue;
                            }
                            ability.tokenList.AddToken(token, 1);
                            p.availableTokens.RemoveToken(token, 1);
                            appliedThingType = 1;
                            priceSpentLog += token.GetPrice(1000, 0); // order is not important
                            break;
                        }

                        // The flag stops the outer loop too, so one token is never placed twice.
                        if (appliedThingType > 0)
                        {
                            break;
                        }
                    }

                    break;

                case TokenCategory.world:

                    if (p.worldTokens.HasRoomForOneMore() <= 0)
                    {
                        // Inside the switch, continue moves on to the next token of the for loop
                        // and leaves this one available.
                        continue;
                    }

                    p.worldTokens.AddToken(token, 1);
                    p.availableTokens.RemoveToken(token, 1);
                    priceSpentLog += token.GetPrice(1000, 0); // order is not important
                    break;
                case TokenCategory.recruit:

                    if (p.recruitTokens.HasRoomForOneMore() <= 0)
                    {
                        continue;
                    }

                    p.recruitTokens.AddToken(token, 1);
                    p.availableTokens.RemoveToken(token, 1);
                    priceSpentLog += token.GetPrice(1000, 0); // order is not important
                    break;
                // Tokens of other categories are left in availableTokens.
                default:
                    Debug.LogError("Autoassign not handled for: " + token.tokenType.tokenCategory);
                    break;
            }
        }

        return priceSpentLog;
    }

    /// <summary>
    /// Only the local player is handled. The price total returned by AutoAssignTokens is discarded,
    /// and the menu is redrawn afterwards.
    /// </summary>
    public void AutoAssignTokensForLocalPlayer()
    {
        // sort/list actual thing types (not player thing types as it doesn't matter for now)
        var useful = ListLocalPlayerRecruitsStartThingsAndSummons();
        AutoAssignTokens(general.locallyControlledPlayer, useful);
        general.tokenAssigningUI.ShowSameTokenAssigningMenu();
    }

    // used also for match window
    public void UnAssignAllTokensForPlayer(Player p, int refreshView, int onlyThingAndAbility = 0)
    {
        if (p == null)
        {
            return;
        }

        if (onlyThingAndAbility <= 0)
        {
            p.worldTokens.MoveAllTokensToTokenList(p.availableTokens);
            p.recruitTokens.MoveAllTokensToTokenList(p.availableTokens);
        }

        foreach (var ability in p.abilities)
        {
            ability.tokenList.MoveAllTokensToTokenList(p.availableTokens);
        }

        foreach (var thingType in p.thingTypes)
        {
            thingType.tokenList.MoveAllTokensToTokenList(p.availableTokens);
        }

        if (refreshView > 0)
        {
            general.tokenAssigningUI.ShowSameTokenAssigningMenu();
        }
    }


    public void UnAssignAllForLocalPlayer()
    {
        // The view is refreshed, and only thing-type and ability tokens are returned.
        UnAssignAllTokensForPlayer(general.locallyControlledPlayer, 1, 1);
    }

    /// <summary>
    /// Runs only in modes with an overworld. An AI player gets its tokens from the circle's map
    /// only if at least one of the circle's world things belongs to it.
    /// </summary>
    public void PrepareForBattle(WorldBattle b)
    {
        if (general.gameMode.hasOverWorld <= 0 || b == null)
        {
            return;
        }

        if (b.worldCircle == null)
        {
            Debug.LogError("Battle not null but battle.worldcircle null! Can't copy tokens for AI");
            return;
        }

        foreach (var p in general.players)
        {
            if (p.isHumanPlayer > 0)
            {
                continue;
            }

            var hasThings = 0;
            foreach (var wt in b.worldCircle.worldThings)
            {
                if (wt.player.id == p.id)
                {
                    hasThings = 1;
                    break;
                }
            }

            if (hasThings > 0)
            {
                ApplyAITokensFromWorldCircleToPlayer(b.worldCircle, p);
            }
        }
    }

    /// <summary>
    /// The result lists the local player's start things first, then its recruit thing types sorted
    /// by base uiOrder, then any summons those abilities create. It is empty when there is no local
    /// player.
    /// </summary>
    public List<ThingType> ListLocalPlayerRecruitsStartThingsAndSummons()
    {
        var p = general.locallyControlledPlayer;
        if (p == null)
        {
            return new List<ThingType>();
        }

        var recruits = p.GetRecruitTokenThingTypes();
        if (recruits.Count > 1)
        {
            recruits.Sort((t1, t2) => t1.baseThingType.uiOrder.CompareTo(t2.baseThingType.uiOrder));
        }

        // add start things
        foreach (var pack in p.race.startThings)
        {
            var tt = p.FindThingTypeByBaseThingType(pack.thingType);
            if (tt != null)
            {
                // Inserting each start thing at index 0 reverses their order: start things A, B
                // give the order B, A, recruits.
                recruits.Insert(0, tt); // add to start
            }
        }

        // add summon
        for (var index = recruits.Count - 1; index >= 0; index--)
        {
            foreach (var ability in recruits[index].abilities)
            {
                // An id of 0 means no summon. Any other value is used directly as an index into
                // mg.thingTypes.
                if (ability.summonBaseThingTypeID != 0)
                {
                    var summon = p.FindThingTypeByBaseThingType(mg.thingTypes[(int)ability.summonBaseThingTypeID]);
                    if (summon != null && !recruits.Contains(summon))
                    {
                        recruits.Add(summon); // add to end
                    }
                }
            }
        }

        return recruits;
    }

    /// <summary>
    /// Both handled categories shuffle by giving every token type a random key and sorting by it.
    /// The first type that passes the checks becomes a new level-1 token, which is then upgraded as
    /// far as maxPrice allows. Returns null when nothing matches.
    /// </summary>
    public Token GetRandomTokenForAI(TokenCategory tokenCategory, ThingTokenCategory thingTokenCategory, int maxPrice)
    {
        switch (tokenCategory)
        {
            case TokenCategory.thingType:
            {
                var tokenTypesNow = new List<TokenType>(mg.tokenTypesThings);
                foreach (var p in tokenTypesNow)
                {
                    // randomValue is written on the shared TokenType objects, not on the copied
                    // list.
                    p.randomValue = Random.value;
                }

                tokenTypesNow.Sort((pn1, pn2) => pn1.randomValue.CompareTo(pn2.randomValue));
                foreach (var tt in tokenTypesNow)
                {
                    if (tt.thingTokenType.thingTokenCategory == thingTokenCategory && tt.price <= maxPrice &&
                        tt.aiCantUse <= 0)
                    {
                        // Because the token comes from CreateToken, it is also stored in
                        // allTokens.
                        var newToken = CreateToken(tt, 1); // upgraded later
                        newToken.UpgradeToMaxLevelForPrice(maxPrice);
                        return newToken;
                    }
                }

                break;
            }
            case TokenCategory.ability:
            {
                var tokenTypesNow = new List<TokenType>(mg.tokenTypesAbilities);
                foreach (var p in tokenTypesNow)
                {
                    p.randomValue = Random.value;
                }

                tokenTypesNow.Sort((pn1, pn2) => pn1.randomValue.CompareTo(pn2.randomValue));
                foreach (var tt in tokenTypesNow)
                {
                    if (tt.price <= maxPrice && tt.aiCantUse <= 0)
                    {
                        var newToken = CreateToken(tt, 1);
                        newToken.UpgradeToMaxLevelForPrice(maxPrice);
                        return newToken;
                    }
                }

                break;
            }
            default:
                Debug.LogError("Token category not handled: " + tokenCategory);
                return null;
        }

        return null;
    }

    // removes tokens that were put on player thing types etc during the match as they were temporary
    public void CleanAITokensAfterWonBattle()
    {
        // This reads the last battle because the battle has already been closed by the time this
        // method runs.
        var b = general.worldManager.lastBattle; // battle is closed before this is run
        if (general.gameMode.hasOverWorld <= 0 || b == null || b.worldCircle == null ||
            general.locallyControlledPlayer == null || general.locallyControlledPlayer.diplomacy == null ||
            general.locallyControlledPlayer.diplomacy.Count <= 0)
        {
            return;
        }

        // Runs only when the match finished with a victory.
        if (general.manageMatch.matchFinishResult != FinishResult.victory)
        {
            return;
        }

        // only enemies remain, and enemies attacked this worldCircle so lets temporary clean their tokens
        foreach (var player in general.players)
        {
            // A player whose id lies beyond the local player's diplomacy list is skipped.
            // Otherwise a map is cleared only when the diplomacy value toward that player is 0 or
            // less.
            if (player.id >= general.locallyControlledPlayer.diplomacy.Count ||
                general.locallyControlledPlayer.diplomacy[player.id] > 0)
            {
                continue;
            }

            b.worldCircle.aiTokenMaps[player.id].ClearAll();
        }
    }

    /// <summary>
    /// A null token leaves the counter unchanged; every other token raises it by one.
    /// </summary>
    public void CheckOnPlayerGainToken(Token t)
    {
        if (t == null)
        {
            return;
        }

        general.worldManager.playerHasGainedTokens++;
    }

    /// <summary>
    /// Checks that a local player exists and then only calls SaveUnlockedStatusesAndProgress with
    /// 0. No tokens are created here.
    /// </summary>
    public void GiveStartTokens()
    {
        var p = general.locallyControlledPlayer;
        if (p == null)
        {
            Debug.LogError("GiveStartTokens: Localplayer null");
            return;
        }

        general.SaveUnlockedStatusesAndProgress(0);
    }

    /// <summary>
    /// Linear search over the recruit token types, matching the base thing type by reference.
    /// Returns the first match, or null if there is none.
    /// </summary>
    public TokenType FindTokenTypeForBaseThingType(ThingType baseThingType)
    {
        foreach (var tt in mg.tokenTypesRecruit)
        {
            if (tt.recruitTokenType == null)
            {
                continue;
            }

            if (tt.recruitTokenType.baseThingType == baseThingType)
            {
                return tt;
            }
        }

        return null;
    }
}
