using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
#if !UNITY_WEBGL
using System.Xml.Serialization;
#endif
using System;


public class Player
{
    Player player;
    public ColorScheme colorScheme;
    public ColorScheme worldColorScheme;

    public int id;
	public string name;
	public string discordNameAndTag;
    public Sprite badge;

    public int isVisible; //Visible to teammates
    public int minSpawnDistanceFromStart; //if set to != -1, ai player calculates spawn locations differently.
	public int isHumanPlayer;
	public int isAIPlayer;
	public int isLocallyControlledPlayer;
    public PlayerNet playerNet;

    //This is for PlayerScript game logic lua script. Set to -1 normally
    public int playerScriptIgnoreOrdersUntilGameStep;

    public Sprite icon;
    GameObject manager;

    General general;
    ManageContent manageContent;
    ManageMatch manageMatch;

    //ORDERS###############################################################

    //CIRCLES########################################################
    public List<Thing> thingsBattle = new List<Thing>();

    public List<int> thingsOfType = new List<int>();

    public List<Circle> circles = new List<Circle>();

    public List<int> thingTypeIsLocked  = new List<int>();
    public List<CheckSum> checkSums = new List<CheckSum>();

    public List<OrderList> orderLists = new List<OrderList>();

    public List<Thing> idleThings = new List<Thing>();


    public List<StatRecorder> legendaryKills = new List<StatRecorder>();
    public List<StatRecorder> legendaryResources = new List<StatRecorder>();
    public List<StatRecorder> legendaryHealed = new List<StatRecorder>();
    public List<StatRecorder> legendarySpawned = new List<StatRecorder>();
    public List<StatRecorder> legendaryAbilityCasters = new List<StatRecorder>();


    //ResourceFields, just incase
    public List<int> resources = new List<int>();
    public List<int> resourcesHarvestedEver = new List<int>();

    public PlayerType playerType;
    public Race race;
    public int hardPopulationLimit;
    public int softPopulationLimit;
    public int populationPeak;

    public int actionCountForApm;

    public List<int> thingsOfTypeFraggedEver = new List<int>();

    //Control groups
    public List<Thing> controlGroup0 = new List<Thing>();
    public List<Thing> controlGroup1 = new List<Thing>();
    public List<Thing> controlGroup2 = new List<Thing>();
    public List<Thing> controlGroup3 = new List<Thing>();
    public List<Thing> controlGroup4 = new List<Thing>();
    public List<Thing> controlGroup5 = new List<Thing>();
    public List<Thing> controlGroup6 = new List<Thing>();
    public List<Thing> controlGroup7 = new List<Thing>();
    public List<Thing> controlGroup8 = new List<Thing>();
    public List<Thing> controlGroup9 = new List<Thing>();

    public List<int> controlGroupBackup0 = new List<int>();
    public List<int> controlGroupBackup1 = new List<int>();
    public List<int> controlGroupBackup2 = new List<int>();
    public List<int> controlGroupBackup3 = new List<int>();
    public List<int> controlGroupBackup4 = new List<int>();
    public List<int> controlGroupBackup5 = new List<int>();
    public List<int> controlGroupBackup6 = new List<int>();
    public List<int> controlGroupBackup7 = new List<int>();
    public List<int> controlGroupBackup8 = new List<int>();
    public List<int> controlGroupBackup9 = new List<int>();

    public int nextTurnIncome;

    public long tempStrength;

    public int kills;

    public List<int> profitFactors = new List<int>();
    public int teamDuringSetup;
    public int handicapFactor;
    public int defeatedThisBattle;
    public int hasQuittedGame;
    public int isObserver;
    public ulong steamId;
    public int hasBecomeObserverMessageSent;

    public int spawnTurn;
    public int noRecruiting;
    public int startGold;
    public int aiRecruitsThisBattle;

    public List<int> diplomacy = new List<int>();
    public List<StatRecorder> statRecorders = new List<StatRecorder>();

    public Dictionary<int, LeaderBoardEntryLocal> leaderBoardScores = new Dictionary<int, LeaderBoardEntryLocal>();

    public WorldStats worldStats;
    public BattleStats battleStats;

    public List<Thing> kings = new List<Thing>();

    public V2Int startLocation;
    public List<long> tsres = new List<long>();
    public V2Int buildPosForAIThisTurn;

    public List<ThingPlaceHolder> thingPlaceHoldersBuild = new List<ThingPlaceHolder>();
    public List<ThingPlaceHolder> thingPlaceHoldersAbility = new List<ThingPlaceHolder>();

    public List<V2Int> aiStartLocationListForSpread = new List<V2Int>();

    public AI ai;

    //WORLD MAP#################################
    public int alivePlayersAfterDefeated;
    public int overworldLives;

    public List<WorldCircle> worldCircles = new List<WorldCircle>();
    public List<WorldThing> worldThings = new List<WorldThing>();

    public int tokensValueEstimate;

    public WorldAI worldAI;

    public List<Ability> abilities = new List<Ability>();

    public List<ThingType> thingTypes = new List<ThingType>();
    public List<ThingType> recruitListWithTokens = new List<ThingType>();
    public List<RecruitCount> recruitCounts = new List<RecruitCount>();

    public TokenList worldTokens;
    public TokenList recruitTokens;
    public TokenList availableTokens;

    public QuestList questList;
    public QuestList permaQuestList;

    public ControllerID controllerID;


    public Player(int tid)
    {
        manager = GameObject.FindGameObjectWithTag("Manager");
        general = manager.GetComponent<General>();
        manageContent = manager.GetComponent<ManageContent>();
        manageMatch = manager.GetComponent<ManageMatch>();
        player = this; //Just for self-check
        id = tid;
        isVisible = 0;
        minSpawnDistanceFromStart = -1;
        isHumanPlayer = 0;
        playerNet = null;
        playerScriptIgnoreOrdersUntilGameStep = -1;

        race = manageContent.races[0];

        orderLists.Add(new OrderList()); //Starting order list has id 0, always has been in the game.
        teamDuringSetup = id;
        handicapFactor = 1000;
        alivePlayersAfterDefeated = -1;
        UpdatePopulationLimit(general.popLimitSetting);
        startGold = -1;
        overworldLives = general.startOverWorldLives;

        if (id == 0)
        {
            hardPopulationLimit = 10000;
            softPopulationLimit = hardPopulationLimit;
        }

        if (softPopulationLimit > hardPopulationLimit)
        {
            Debug2.LogError("Player " + id.ToString() + " softPopulation limit > hard population limit!");
        }

        RefreshColors(0);

        InitResources();

        availableTokens = new TokenList("p" + id.ToString(), 64, general, TokenCategory.any, this);
        worldTokens = new TokenList("p" + id.ToString() + "_world", 9, general, TokenCategory.world, this);
        recruitTokens = new TokenList("p" + id.ToString() + "_recruit", 12, general, TokenCategory.recruit, this);
        questList = new QuestList("p" + id.ToString(), general);
        permaQuestList = new QuestList("p" + id.ToString() + "_perma", general);
	}

    public void RefreshColors(int colorSchemeIndex)
    {
        int colorSchemeIndex2 = Mathf.Clamp(colorSchemeIndex, 0, general.manageColorSchemes.colorSchemes.Count-1);
        worldColorScheme = general.manageColorSchemes.colorSchemes[colorSchemeIndex2];

        if(general.gameMode.hasOverWorld <= 0 && (general.allyColors <= 0 || general.locallyControlledPlayer == null || general.locallyControlledPlayer.teamDuringSetup <= 0))
        {
            colorScheme = general.manageColorSchemes.colorSchemes[colorSchemeIndex2];
            return;
        }

        if(general.locallyControlledPlayer != null)
        {
            if (general.locallyControlledPlayer.id == id)
            {
                colorScheme = general.manageColorSchemes.colorSchemes[1];
                return;
            }
            else if (id < general.locallyControlledPlayer.diplomacy.Count)
            {
                if(general.locallyControlledPlayer.diplomacy[id] > 0)
                {
                    colorScheme = general.manageColorSchemes.colorSchemes[3];
                    return;
                }else
                {
                    colorScheme = general.manageColorSchemes.colorSchemes[2];
                }
            }
        }
        
    }

    public void InitStats()
	{
        if (general == null)
        {
            Debug.LogError("p.initsats: general null");
        }

        worldStats = new WorldStats(general, this);
        battleStats = new BattleStats(general, this);

        //Placeholders
        for (int i = 0; i < manageContent.thingTypes.Count; i++)
        {
            thingsOfType.Add(0);
        }
    }

    void InitResources()
	{
        for (int i = 0; i < manageContent.resourceTypes.Count; i++)
		{
            resources.Add(0);
			resourcesHarvestedEver.Add(0);
            tsres.Add(0L);
            profitFactors.Add(0);
		}

        if (resources.Count <= 0)
        {
            Debug2.LogError("player.resources.count <= 0");
        }

        for (int i = 0; i < manageContent.resourceTypes.Count; i++)
        {
            if (resources[i] >= general.tsVar && id >= general.firstPlayerIdThatsHumanOrAI)
            {
                general.resourceAmountHasExceededTSCheckableAmountThisGame = 1;
            }
        }

        FixTS();
    }

    public void SetResources(int resourceTypeId, int tamount)
    {
        resources[resourceTypeId] = tamount;
        if (resources[resourceTypeId] >= general.tsVar && id >= general.firstPlayerIdThatsHumanOrAI)
        {
            general.resourceAmountHasExceededTSCheckableAmountThisGame = 1;
        }
        FixTS();
    }

	public void GainResource (int resourceTypeId, int amount)
	{
        if(isHumanPlayer <= 0)
        {
            int amountFactor = general.selectedAIDifficulty.incomeFactors;
            if (amountFactor != 1000)
            {
                amount = amount * amountFactor / 1000;
            }
        }

        resources [resourceTypeId]  = CalcNewAmountCapped(resources[resourceTypeId], amount);
        if (resources[resourceTypeId] >= general.tsVar && id >= general.firstPlayerIdThatsHumanOrAI)
        {
            general.resourceAmountHasExceededTSCheckableAmountThisGame = 1;
        }

        resourcesHarvestedEver [resourceTypeId] = CalcNewAmountCapped(resourcesHarvestedEver[resourceTypeId], amount);

        tsres[resourceTypeId] += general.CalcTSAmount(resourceTypeId, amount);
    }

    int CalcNewAmountCapped(int old, int addedAmount)
    {
        if(old + addedAmount < general.maxResourceAmountEverAllowed)
        {
            return old + addedAmount;
        }
        else
        {
            return general.maxResourceAmountEverAllowed;
        }
    }

    public void SpendResourcesList(List<int> prices, ref List<int> tres, int priceFactor = 1000)
    {
        for (int i = 0; i < prices.Count; i++)
        {
            int finalPrice = prices[i] * priceFactor / 1000;
            tres[i] -= finalPrice;
            tsres[i] -= general.CalcTSAmount(i, finalPrice);
        }
    }

    public int HasResourcesForPriceList(List<int> prices, int testingForLocallySpentAllowed, List<int> tres = null)
    {
        if(tres == null)
        {
            tres = resources;
        }
        if (testingForLocallySpentAllowed > 0 && this == general.locallyControlledPlayer)
        {
            for (int i = 0; i < prices.Count; i++)
            {
                if (tres[i] - general.manageUI.GetLocallySpentResourceAmount(i) < prices[i])
                {
                    return 0;
                }
            }
        }
        else
        {
            for (int i = 0; i < prices.Count; i++)
            {
                if (tres[i] < prices[i])
                {
                    return 0;
                }
            }
        }

    

        return 1;
    }

    public int HasResourcesToBuy(ThingType tthingType, int count, int testingForLocallySpentAllowed)
    {
        if (testingForLocallySpentAllowed > 0 && this == general.locallyControlledPlayer)
        {
            for (int i = 0; i < tthingType.prices.Count; i++)
            {
                if(i >= resources.Count || i >= tthingType.prices.Count)
                {
                    return 0;
                }else if (resources[i] - general.manageUI.GetLocallySpentResourceAmount(i) < tthingType.prices[i] * count)
                {
                    return 0;
                }
            }
        }
        else
        {
            for (int i = 0; i < tthingType.prices.Count; i++)
            {
                if (resources[i] < tthingType.prices[i] * count)
                {
                    return 0;
                }
            }
        }

        return 1;
    }

    public void CheckTS()
    {
        if(general.TsIsApplicable() < 0)
        {
            return;
        }
        for (int rt = 0; rt < manageContent.resourceTypes.Count; rt++)
        {
            long trueTS = general.CalcTSAmount(rt, resources[rt]);
            if (tsres[rt] != trueTS)
            {
                general.nrOfTSErrors++;
                FixTS();
                return;
            }
        }
    }


    void FixTS()
    {
        for (int rt = 0; rt < manageContent.resourceTypes.Count; rt++)
        {
            tsres[rt] = general.CalcTSAmount(rt, resources[rt]);
        }
    }

    public int ThingsOfTypeIncludingAllLevels(ThingType t)
    {
        return thingsOfType[t.id];
    }

    public int GetLeaderBoardScore(int leaderBoardId = 0)
    {
        int score = 0;
        if (leaderBoardScores.ContainsKey(leaderBoardId))
        {
            score = leaderBoardScores[leaderBoardId].score;
        }
        return score;
    }

    public void UpdatePopulationPeak()
    {
        if (thingsBattle.Count > populationPeak)
        {
            populationPeak = thingsBattle.Count;
        }
    }

    public void UpdatePopulationLimit(int newSoftLimit)
    {
        softPopulationLimit = newSoftLimit;
        hardPopulationLimit = Mathf.Min(softPopulationLimit + 50, int.MaxValue - 1);
    }

	public void CalcProfitFactors()
	{
        for (int i = 0; i < manageContent.resourceTypes.Count; i++)
        {
            int p = 1000;
            profitFactors[i] = p;
        }
    }

    public Thing GetFirstAliveKing()
    {
        foreach (Thing t in kings)
        {
            if (t.ThingNotNull(t) > 0)
            {
                if (general.gameMode.hasOverWorld <= 0)
                {
                    return t;
                }
                else
                {
                    WorldCircle tc = t.GetWorldCircle();
                    if (tc != null)
                    {
                        if (manageMatch.worldBattle != null)
                        {
                            if (manageMatch.worldBattle.worldCircle == tc)
                            {
                                return t;
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else
                        {
                            Debug.LogError("p" + id.ToString() + " " + name + " GetFirstAliveKing: worldbattle null");
                        }
                    }
                    else
                    {
                        Debug.LogError("p" + id.ToString() + " " + name + "  getFirstAliveKing: thing not null, but thing.worldcircle null. t.worldcircle=" + tc);
                    }

                    
                }
            }
        }

        return null;
    }

    public int CountFightingUnitsInOverworldBattle()
    {
        if (general.gameMode.hasOverWorld <= 0)
        {
            Debug.LogError("only applicable in overworld mode");
            return 1;
        }

        int n = 0;
        foreach (Thing t in thingsBattle)
        {
            if (t.ThingNotNull(t) > 0 && t.thingType.canAttack > 0 && t.thingType.isMobile > 0)
            {
                WorldCircle tc = t.GetWorldCircle();
                if (tc != null)
                {
                    if (manageMatch.worldBattle != null)
                    {
                        if (manageMatch.worldBattle.worldCircle == tc)
                        {
                            n++;
                        }
                    }
                }
            }
        }

        return n;
    }

    public void AssignNewKingFromThingsBattleInOverworld(Thing notThisThing)
    {
        if (general.gameMode.hasOverWorld <= 0)
        {
            Debug.LogError("AssignNewKingFromThingsBattleInOverworld: shouldn't use this outside overworld");
            return;
        }

        foreach (Thing t in thingsBattle)
        {
            if (t.ThingNotNull(t) > 0 && t.thingType.isMobile > 0 && t.thingType.unSpawnDelay == -1 && t != notThisThing)
            {
                WorldCircle tc = t.GetWorldCircle();
                if (tc != null)
                {
                    if (manageMatch.worldBattle != null)
                    {
                        if (manageMatch.worldBattle.worldCircle == tc)
                        {
                            t.MakeKing();
                            return;
                        }
                        else
                        {
                            Debug.LogError("P" + id.ToString() + " " + name + " AssignNewKingFromThingsBattle: thing.worldcircle != worldbattle.worldcircle, thing is from p.thingsbattle");
                        }
                    }
                    else
                    {
                        Debug.LogError("P" + id.ToString() + " " + name + " AssignNewKingFromThingsBattle: worldbattle null");
                    }
                }
                else
                {
                    Debug.LogError("P" + id.ToString() + " " + name + " AssignNewKingFromThingsBattle: thingsbattle notnull thing worldcircle null");
                }
            }
        }
    }

    public long GetBattleStrengthRating()
    {
        long strength = 0;
        foreach (Thing t in thingsBattle)
        {
            if (manageMatch.ThingNotNull(t) > 0)
            {
                strength += t.thingType.baseAIValue;
            }
        }
        return strength;
    }

    public void RemoveThingPlaceHolders()
    {
        for (int i = thingPlaceHoldersBuild.Count-1; i >= 0; i--)
        {
            ThingPlaceHolder t = thingPlaceHoldersBuild[i];
            if (t != null)
            {
                t.Remove();
            }
        }

        for (int i = thingPlaceHoldersAbility.Count - 1; i >= 0; i--)
        {
            ThingPlaceHolder t = thingPlaceHoldersAbility[i];
            if (t != null)
            {
                t.Remove();
            }
        }
    }

    public void NewRoundForPlaceHolders()
    {
        for (int i = thingPlaceHoldersBuild.Count - 1; i >= 0; i--)
        {
            if (thingPlaceHoldersBuild[i] != null)
            {
                thingPlaceHoldersBuild[i].NewRound();
            }
        }

        for (int i = thingPlaceHoldersAbility.Count - 1; i >= 0; i--)
        {
            if (thingPlaceHoldersAbility[i] != null)
            {
                thingPlaceHoldersAbility[i].NewRound();
            }
        }
    }

    public int AnyAlliedKingLives()
    {
        foreach(Player p in general.players)
        {
            if (p != null && p.id >= general.firstPlayerIdThatsHumanOrAI)
            {
                if (diplomacy[p.id] > 0 && p.diplomacy[id] > 0 && p != this && p.GetFirstAliveKing() != null)
                {
                    return 1;
                }
            }
        }
        return 0;
    }

    public int AnyOurMobileUnitLives()
    {
        foreach(Thing t in thingsBattle)
        {
            if(manageMatch.ThingNotNull(t) > 0 && t.thingType.isMobile > 0)
            {
                return 1;
            }
        }
        return 0;
    }

    public int LocalPlayerCanSeeMyOrders()
    {
        if(general.showEveryonesMovesInActionPhase > 0 && general.managePhases.IsActionPhaseOrSubSet() > 0)
        {
            return 1;
        }
        if(general.seeAIMoves > 0 && isHumanPlayer <= 0)
        {
            return 1;
        }
        if(this == general.locallyControlledPlayer)
        {
            return 1;
        }
        if(general.locallyControlledPlayer.diplomacy[id] > 0)
        {
            return 1;
        }
        if (general.locallyControlledPlayer.isObserver > 0 && general.gameMode.hasOverWorld <= 0)
        {
            return 1;
        }
        return 0;
    }

    public Ability FindAbilityByBaseAbilityID(int baseAbilityID)
    {
        foreach (Ability a in abilities)
        {
            if (a.baseAbility.id == baseAbilityID)
            {
                if (Application.isEditor && a.isBaseAbility > 0)
                {
                    Debug.LogError("p.FindAbilityByBaseAbilityID: p.abilities contained baseability, should only contain non-base abilities");
                }
                return a;
            }
        }
        return null;
    }

    public ThingType FindThingTypeByBaseThingType(ThingType baseTT)
    {
        foreach (ThingType tt in thingTypes)
        {
            if (tt.baseThingType.id == baseTT.id)
            {
                return tt;
            }
        }
        return null;
    }

    public int CanTargetPlayerWithAbility(Player p2, Ability ability)
    {
        if ((ability.targetHostileThings > 0 && diplomacy[p2.id] <= 0) || (ability.targetOurThingsAndAllies > 0 && diplomacy[p2.id] > 0))
        {
            return 1;
        }
        return 0;
    }

    public int PlayerHasAnyTokens()
    {
        Player p = general.locallyControlledPlayer;
        if (p.availableTokens.HasAnyTokens() > 0)
        {
            return 1;
        }

        foreach (Ability a in p.abilities)
        {
            if (a.tokenList.HasAnyTokens() > 0)
            {
                return 1;
            }
        }

        foreach (ThingType tt in p.thingTypes)
        {
            if (tt.tokenList.HasAnyTokens() > 0)
            {
                return 1;
            }
        }

        return 0;
    }

    public int GetTokensValue()
    {
        tokensValueEstimate = 0;

        foreach (Token t in availableTokens.tokens)
        {
            if (t != null)
            {
                tokensValueEstimate += t.GetPrice();
            }
        }

        foreach (Ability a in abilities)
        {
            foreach (Token t in a.tokenList.tokens)
            {
                if (t != null)
                {
                    tokensValueEstimate += t.GetPrice();
                }
            }
        }

        foreach (ThingType tt in thingTypes)
        {
            foreach (Token t in tt.tokenList.tokens)
            {
                if (t != null)
                {
                    tokensValueEstimate += t.GetPrice();
                }
            }
        }
        return tokensValueEstimate;
    }
    

    public void CalcStatsWithRecruitTokens()
    {
        recruitCounts.Clear();

        foreach (Token t in recruitTokens.tokens)
        {
            if (t != null)
            {
                RecruitTokenType tokenType = t.tokenType.recruitTokenType;
                int uniqueType = 1;

                ThingType t2 = FindThingTypeByBaseThingType(tokenType.baseThingType);
                if (t2 != null)
                {
                    foreach (RecruitCount rc in recruitCounts)
                    {
                        if (rc.thingType.id == t2.id)
                        {
                            uniqueType = 0;
                            rc.count += t.CalcRecruitsCount();
                            break;
                        }
                    }

                    if (uniqueType > 0)
                    {
                        RecruitCount rc = new RecruitCount(t2, t.CalcRecruitsCount());
                        recruitCounts.Add(rc);
                    }
                }

            }
        }

        if (general.locallyControlledPlayer == this && general.tokenAssigningUI.tokensMenu.activeSelf == true)
        {
            general.tokenAssigningUI.ShowTokenAssigningMenuForLocalPlayer();
        }
    }

    public void CalcStatsForThingTypesAndAbilities()
    {
        foreach (ThingType t in thingTypes)
        {
            t.CalcStatsWithTokens(player);
        }

        foreach (Ability a in abilities)
        {
            a.CalcStatsWithTokens();
        }
    }

    public List<ThingType> GetRecruitTokenThingTypes()
    {
        List<ThingType> lt = new List<ThingType>();
        foreach(RecruitCount rc in recruitCounts)
        {
            if(lt.Contains(rc.thingType) == false)
            {
                lt.Add(rc.thingType);
            }
        }
        if(lt.Count > 0)
        {
            lt.Sort((t1, t2) => t1.uiOrder.CompareTo(t2.uiOrder));
        }
        return lt;
    }

    public int HasRecruitSpaceFor(ThingType tt)
    {
        if(general.gameMode.hasOverWorld <= 0)
        {
            return int.MaxValue;
        }
        int n = 0;
        foreach (Thing t in thingsBattle)
        {
            if (t.thingType.id == tt.id && t.prePlacedOnMap <= 0)
            {
                n++;
            }
        }

        foreach (Order o in general.manageOrders.myListOfOrders)
        {
            if (o.orderType == OrderType.buy)
            {
                ThingType thisTT = manageContent.thingTypes[o.i1];
                if(thisTT == null)
                {
                    return 0;
                }
                if (thisTT.isBaseThingType > 0)
                {
                    ThingType t = FindThingTypeByBaseThingType(thisTT);
                    if(t != null && t.id == tt.id)
                    {
                        n++;
                    }
                }else
                {
                    if(thisTT.id == tt.id)
                    {
                        n++;
                    }
                }
            }
        }
        RecruitCount rc = FindRecruitCountForThingType(tt);
        if(rc != null)
        {
            return rc.count - n;
        }
        return 0;
	}

    public RecruitCount FindRecruitCountForThingType(ThingType tt)
    {
        foreach (RecruitCount rc in recruitCounts)
        {
            if (tt.id == rc.thingType.id)
            {
                return rc;
            }
        }
        return null;
    }

    public void ClearAllTokensNoCalcStats()
    {
        if (isHumanPlayer > 0)
        {
            Debug.LogError("Clearing all humanplayer tokens");
        }
        foreach(ThingType tt in thingTypes)
        {
            tt.tokenList.DeleteAllTokens();
        }
        foreach(Ability a in abilities)
        {
            a.tokenList.DeleteAllTokens();
        }
        availableTokens.DeleteAllTokens();
        recruitTokens.DeleteAllTokens();
        worldTokens.DeleteAllTokens();
    }

    public void ClearKingStatuses()
    {
        for (int i = kings.Count - 1; i >= 0; i--)
        {
            Thing t = kings[i];
            if (t != null)
            {
                t.RemoveKingStatus();
            }
        }
    }

    public QuestGiver GetFirstAliveDiscoveredQuestGiver()
    {
        foreach (QuestGiver qg in general.questManager.questGivers)
        {
            if (qg.locked <= 0 && qg.dead <= 0)
            {
                if (qg.player != null && qg.player.id == id)
                {
                    return qg;
                }
            }
        }

        return null;
    }

    public int GetRecruitTokenCountIncludingUnequipped()
    {
        int rtc = 0;
        foreach (Token t in recruitTokens.tokens)
        {
            if (t != null)
            {
                rtc++;
            }
        }
        foreach (Token t in availableTokens.tokens)
        {
            if (t != null && t.tokenType.tokenCategory == TokenCategory.recruit)
            {
                rtc++;
            }
        }
        return rtc;
    }
}
//#########################################




//Used in RecruitTokens to show how many things of some type a player can recruit
public class RecruitCount
{
    public ThingType thingType;
    public int count;

    public RecruitCount(ThingType thingType, int count)
    {
        this.thingType = thingType;
        this.count = count;
    }
}

[System.Serializable]
public class PlayerData
{
    public int id;

    public int levelsGainedEver;

    public List<int> startCircleIds = new List<int>();

    public List<int> resources = new List<int>();

    //Public for xml serialization
    public List<int> resourcesHarvestedEver = new List<int>();

    public int actionCountForApm;

    public int kills;

    public int overworldLives;

    public List<CheckSum> checkSums = new List<CheckSum>();

    public int teamDuringSetup;

    public int handicapFactor;
    public int raceId;
    public int hasBeenDefeated;

    public TokenListData availableTokens;
    public TokenListData worldTokens;
    public TokenListData recruitTokens;
    public TokenListData[] thingTypeTokenLists;
    public TokenListData[] abilityTokenLists;

    public QuestListData questList;
    public QuestListData permaQuestList;

    public WorldStats localPlayerWorldStats;
    public BattleStats[] battleStats;


    public PlayerData(int tid)
    {
        id = tid;
    }

    public void Refresh()
    {
        GameObject man;
        man = GameObject.Find("Manager");

        General general = man.GetComponent<General>();
        ManageMatch manageMatch = man.GetComponent<ManageMatch>();

        Player p = general.players[id];

        resources = p.resources;

        resourcesHarvestedEver = p.resourcesHarvestedEver;

        actionCountForApm = p.actionCountForApm;
        kills = p.kills;
        overworldLives = p.overworldLives;

        checkSums.AddRange(p.checkSums);
        teamDuringSetup = p.teamDuringSetup;

        handicapFactor = p.handicapFactor;
        raceId = p.race.id;

        hasBeenDefeated = p.defeatedThisBattle;
		
		if(general.gameMode.hasOverWorld > 0)
		{

			availableTokens = new TokenListData(p.availableTokens);
			worldTokens = new TokenListData(p.worldTokens);
			recruitTokens = new TokenListData(p.recruitTokens);
			
			thingTypeTokenLists = new TokenListData[p.thingTypes.Count];
			for(int i = 0; i < p.thingTypes.Count; i++)
			{
				if(p.thingTypes[i] != null && p.thingTypes[i].tokenList.CountNonNulls() > 0)
				{
					thingTypeTokenLists[i] = new TokenListData(p.thingTypes[i].tokenList);
				}
			}
			
			abilityTokenLists = new TokenListData[p.abilities.Count];
			for(int i = 0; i < p.abilities.Count; i++)
			{
				if(p.abilities[i] != null && p.abilities[i].tokenList.CountNonNulls() > 0)
				{
					abilityTokenLists[i] = new TokenListData(p.abilities[i].tokenList);
				}
			}
			
			
			questList = new QuestListData(p.questList);
			permaQuestList = new QuestListData(p.permaQuestList);

            if (general.gameMode.hasOverWorld > 0)
            {
                if (general.locallyControlledPlayer != null)
                {
                    localPlayerWorldStats = new WorldStats(general.locallyControlledPlayer.worldStats, general);
                }
                else
                {
                    Debug.Log("general.locallycontrolledplayer.worldstats null");
                }
            }
            battleStats = new BattleStats[general.players.Count];
            for (int j = 0; j < general.players.Count; j++)
            {
                battleStats[j] = new BattleStats(p.battleStats, general);
            }
        }
    }
}
