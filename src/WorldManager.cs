/*
 * Runs the overworld: it creates circles and the things placed in them, turns each action phase
 * into battles wherever different players meet, settles AI-only battles by comparing strength, and
 * starts at most one battle involving a human player per phase. CreateNewWorld resets per-game
 * state through CleanLastGame before area generation refills worldCircles. Most later lookups and
 * end-of-phase steps iterate that list. The lastBattle fields and goldBeforeLastBattleStart are
 * filled when a human battle starts, and the respawn and gold-restore code reads them afterwards.
 * Init must run before the other members because it caches the sibling components they use, and
 * Update does nothing until Init has finished. The class also offers surrender from weak nearby AI
 * circles and estimates a thing type's strength for AI use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

/// <summary>
/// Unity component that reaches the other manager components it needs through GetComponent on its
/// own GameObject, so those components must sit on the same object.
/// </summary>
public class WorldManager : MonoBehaviour {
    
    public GameObject worldCirclePref;
    public GameObject worldThingPref;
    
    /// <summary>
    /// Parent of every instantiated circle; Update switches it on and off so circles are visible
    /// only in the world view.
    /// </summary>
    public GameObject worldCirclesParent;
    public WorldCircle startWorldCircle;
    public WorldCircle goalCircle;
    
    /// <summary>
    /// Every circle of the current game, in creation order, because CreateCircle appends each new
    /// one and passes the count before appending to WorldCircle.Init.
    /// </summary>
    public List<WorldCircle> worldCircles = new List<WorldCircle>();
    /// <summary>
    /// Rebuilt from scratch by CreateBattles at the end of each action phase, so it only holds that
    /// phase's battles.
    /// </summary>
    public List<WorldBattle> worldBattles = new List<WorldBattle>();
    /// <summary>
    /// Map size in grid cells per side; ClampToMap1000 turns it into the largest allowed
    /// 1000-scaled coordinate, (worldWidth - 1) * 1000.
    /// </summary>
    public int worldWidth;
    /// <summary>
    /// Divisor between Unity world units and cells: CreateCircle multiplies a position by 1000 and
    /// divides by this to get the 1000-scaled grid coordinate.
    /// </summary>
    public int worldVisualScale;
    public float thingWidth;
    
    private General general;
    private ManageMatch manageMatch;
    private ManageUI manageUI;
    private ManageContent manageContent;
    private LocalizationManager localizationManager;
    private AreaGenerator areaGenerator;
    private WorldUI worldUI;
    private ManagePowers managePowers;
    /// <summary>
    /// Stays 0 until Init has cached the components, and Update returns early while it is 0, so
    /// Update never touches a null reference before setup.
    /// </summary>
    private int initDone;
    
    /// <summary>
    /// Snapshot of the human battle most recently started by ResolveFirstHumanBattle, kept for use
    /// after the battle ends.
    /// </summary>
    public WorldBattle lastBattle;
    public long lastBattleHostileStrengthAtStart;
    public List<Token> lastBattleHelperCircleTokens = new List<Token>();
    public WorldCircle lastBattleHelpCircle;
    public Player lastBattleHelpPlayer;
    /// <summary>
    /// Diplomacy values saved before IncludeHelpCircleIfApplicable forces both directions to 1, so
    /// the earlier stance is still known afterwards.
    /// </summary>
    public int lastBattleHelpPlayerOldDiplomacy;
    public int lastBattleLocalPlayerDiplomacyTowardsHelper;
    
    public int needsRewardForLastBattle;
    public int lastRewardUnminedGold;
    public int lastBattleTurnsToWin;
    /// <summary>
    /// Ratio in thousandths; CleanLastGame resets it to 1000.
    /// </summary>
    public long lastBattleLowestHPRatio1000;
    public int lastOverworldBattleWasDraw;
    public int playerHasGainedTokens;
    
    public WorldCircle myThingCircle;
    
    public int battlesStarted;
    public int battlesWon;
    
    public int maxCreaturesToSpawnInCircle;
    /// <summary>
    /// Set in Init to twice maxCreaturesToSpawnInCircle, which gives 50 with the value of 25 set
    /// there.
    /// </summary>
    public long maxBossCreatures;
    public int goldBeforeLastBattleStart;
    
    /// <summary>
    /// Filled by CheckNearbyWeakCirclesSurrender with the AI circles that offer to surrender this
    /// time, together with their summed strength and creature bounty.
    /// </summary>
    public List<WorldCircle> surrenderingWorldCircles = new List<WorldCircle>();
    public long surrenderersCombinedValue;
    private int unminedGoldPerBattleForSurrender;
    private int unminedGoldPerHardBattleForSurrender;
    public int surrenderersCombinedCreatureBounty;
    
    /// <summary>
    /// Starts each game at minCircleStrength (300 from Init). Circles at or below a quarter of this
    /// value can offer surrender.
    /// </summary>
    public long circleStrengthFloor;
    private int minCircleStrength;
    
    /// <summary>
    /// Taken from the AI difficulty when a world is created; the local player's circle count must
    /// reach it before CirclesHaveStartedAttackingPlayer first returns 1.
    /// </summary>
    private int minNumberOfCirclesAtFirstAttack;
    private int circleAttacksHaveStartedThisGame;
    
    /// <summary>
    /// Circle permaID saved when a human battle starts, so ReEnterRestartingBattleIfApplicable can
    /// send the player's thing back there after a reload. It is set to -1 once used.
    /// </summary>
    public int worldCircleIDToAutoMoveToAfterLoadBeforeBattle;
    public int isReloadingBecauseBattle;
    
    public int betterRewardCircleOffset;
    public int extraStengthCircleMultiplierStartArea;
    public int extraStengthCircleMultiplierSecondAreas;
    public int extraStengthCircleFrequency;

    /// <summary>
    /// Must be called once before anything else here. It caches the sibling components and sets the
    /// tuning numbers, then sets initDone last so Update starts only when everything is in place.
    /// </summary>
    public void Init() {
        general = GetComponent<General>();
        manageMatch = GetComponent<ManageMatch>();
        manageUI = GetComponent<ManageUI>();
        manageContent = GetComponent<ManageContent>();
        localizationManager = GetComponent<LocalizationManager>();
        areaGenerator = GetComponent<AreaGenerator>();
        worldUI = GetComponent<WorldUI>();
        managePowers = GetComponent<ManagePowers>();
        
        thingWidth = 1.2f;
        worldVisualScale = 10;
        maxCreaturesToSpawnInCircle = 25;
        maxBossCreatures = maxCreaturesToSpawnInCircle * 2;
        unminedGoldPerBattleForSurrender = 400;
        unminedGoldPerHardBattleForSurrender = 500;
        minCircleStrength = 300;

        extraStengthCircleFrequency = 3;
        extraStengthCircleMultiplierStartArea = 3;
        extraStengthCircleMultiplierSecondAreas = 2;
        initDone = 1;
    }
    /// <summary>
    /// Each frame after Init, hides the circles outside the world view, reactivates them in it, and
    /// recomputes which circle holds the local player's selected thing.
    /// </summary>
    void Update()
    {
        if (initDone <= 0)
        {
            return;
        }
        if (general.viewID != ViewID.world)
        {
            worldCirclesParent.SetActive(false);
        }
        else if (!worldCirclesParent.activeSelf)
        {
            worldCirclesParent.SetActive(true);
        }
        RefreshMyThingCircle();
    }
    /// <summary>
    /// Builds a new game. It sets the width, resets turns, and cleans the last game before
    /// generating areas, because cleaning destroys every circle in worldCircles. Tokens, camera,
    /// quests and AIs are set up after generation, since they need the new circles and the start
    /// circle.
    /// </summary>
    public void CreateNewWorld() {
        if (general.selectedMapSize == null) {
            Debug.LogError("Selected mapsize null, using fallback world width");
            // A missing map size leaves a 5-wide world, so ClampToMap1000 then limits coordinates
            // to 0..4000.
            worldWidth = 5;
        } else {
            worldWidth = general.selectedMapSize.areaRounds;    
        }
        worldCirclesParent.SetActive(true);
        general.worldTurnsManager.Restart();
        CleanLastGame();
        betterRewardCircleOffset = general.rnd.Range("CreateNewWorld", 0, 3);
        general.manageTokenMarket.NewGame();
        circleAttacksHaveStartedThisGame = 0;
        minNumberOfCirclesAtFirstAttack = general.selectedAIDifficulty.minNumberOfCirclesAtFirstAttack;
        areaGenerator.GenerateOrLoadAreas();
        startWorldCircle.ActivateStartCircle();
        // Start tokens are handed out only for a fresh game, not while a saved game is being
        // loaded.
        if (general.saving.loadingIsInProgress <= 0)
        {
            general.manageTokens.GiveStartTokens();
        }

        if (startWorldCircle != null) {
            general.cameraMoves.ToV3(startWorldCircle.transform.position);
        }
        general.questManager.NewGame();
        general.manageWorldAI.StartAIs();
        // Runs after StartAIs, so the queued strengths shown on each circle take account of the
        // AIs' first moves.
        foreach (WorldCircle wc in worldCircles) {
            wc.RefreshStrengthOfQuedPlayers();
        }
        general.worldUI.Refresh();
    }
    /// <summary>
    /// Instantiates a circle under worldCirclesParent at world position (xx, yy) and stores a
    /// 1000-scaled grid position. For example, xx = 25 with worldVisualScale 10 gives 25 * 1000 /
    /// 10 = 2500. The circle is added to both the global list and its area's list.
    /// </summary>
    public WorldCircle CreateCircle(float xx, float yy, Area area, int indexInArea) {
        Vector3 pos = new Vector3(xx, yy);
        GameObject go = Instantiate(worldCirclePref, pos, Quaternion.identity, worldCirclesParent.transform);
        WorldCircle wc = go.GetComponent<WorldCircle>();

        int pid = ChoosePlayerIDForCircle(wc, area);
            
        int xv2 = Mathf.FloorToInt(xx * 1000f / (float) worldVisualScale);
        int yv2 = Mathf.FloorToInt(yy * 1000f / (float) worldVisualScale);
        TerrainType tt = area.terrainType;
        // RandomRange(0, 10) yields 0..9, so values 0..6 (seven out of ten) replace the area's
        // terrain with one drawn from the content list, and the rest keep the area's own terrain
        // type.
        if (UnityEngine.Random.RandomRange(0, 10) < 7)
        {
            tt = manageContent.terrainTypes[Mathf.Clamp(UnityEngine.Random.Range(0, manageContent.terrainTypes.Count - 1), 0, manageContent.terrainTypes.Count - 1)];
        }
        // The id argument is worldCircles.Count taken before the Add below, so the first circle
        // gets 0, the second 1, and so on.
        wc.Init(worldCircles.Count, general.players[pid], new V2Int(xv2, yv2), tt, area, general.areaGenerator, indexInArea);
        worldCircles.Add(wc);
        area.worldCircles.Add(wc);
        return wc;
    }
    /// <summary>
    /// A circle belongs to its area's spawn player, except the circle created while exactly three
    /// already exist (the fourth one). That circle becomes startWorldCircle and is owned by player
    /// 1. An id beyond the player list falls back to player 0.
    /// </summary>
    public int ChoosePlayerIDForCircle(WorldCircle c, Area area)
    {
        int pid = area.spawnPlayer.id;
            
        if (worldCircles.Count == 3) { pid = 1;  startWorldCircle = c;}
        if (pid >= general.players.Count) { pid = 0; }
        return pid;
    }

    /// <summary>
    /// Resets all per-game battle and surrender records and destroys the previous game's circle
    /// objects before the list is cleared. The null check skips entries whose objects Unity has
    /// already destroyed. It also resets circleStrengthFloor to minCircleStrength.
    /// </summary>
    private void CleanLastGame() {
        lastBattleHostileStrengthAtStart = 0;
        lastBattleHelpCircle = null;
        lastBattleHelpPlayer = null;
        lastBattleHelpPlayerOldDiplomacy = 0;
        lastBattleLocalPlayerDiplomacyTowardsHelper = 0;
        lastBattleHelperCircleTokens.Clear();
        lastBattle = null;
        lastRewardUnminedGold = 0;
        lastBattleTurnsToWin = 0;
        lastBattleLowestHPRatio1000 = 1000;
        playerHasGainedTokens = 0;
        battlesStarted = 0;
        battlesWon = 0;
        circleStrengthFloor = minCircleStrength;
        foreach (WorldCircle wc in worldCircles) {
            if (wc != null) {
                Destroy(wc.gameObject);
            }
        }
        worldCircles.Clear();
        areaGenerator.CleanLastGame();
        surrenderersCombinedValue = 0;
        surrenderersCombinedCreatureBounty = 0;
        surrenderingWorldCircles.Clear();
    }

    /// <summary>
    /// Places the new thing to the right of those already in the circle: x offset = -0.25 + count *
    /// thingWidth. For example, the third thing (count 2) with thingWidth 1.2 sits 2.15 units from
    /// the circle's centre.
    /// </summary>
    public WorldThing CreateWorldThingForThing(WorldCircle worldCircle, Thing tthing, int indexInCircle) {
        int mi = worldCircle.worldThings.Count;
        ThingType thingType = manageContent.thingTypes[1];
        Vector3 pos = worldCircle.transform.position + new Vector3(-0.25f + (mi) * thingWidth, 0);
        GameObject go = Instantiate(worldThingPref, pos, Quaternion.identity, worldCircle.worldThingsParent);
        WorldThing wt = go.GetComponent<WorldThing>();
        wt.Init(worldCircle, mi, tthing, indexInCircle);
        worldCircle.AddThing(wt);
        // The tween is reset after AddThing, once the thing belongs to its circle.
        wt.worldThingMovement.ResetTween();
        return wt;
    }

    /// <summary>
    /// Returns 1 or 0 instead of bool. The != test is Unity's object comparison, so a destroyed but
    /// still listed WorldThing also counts as null.
    /// </summary>
    public int ThingNotNull(WorldThing t) {
        if (t != null) { return 1;}
        return 0;
    }
    /// <summary>
    /// Rounds each 1000-scaled coordinate to a whole cell by integer division, which truncates
    /// toward zero. For example, 2750 becomes 2000, and -750 becomes 0, not -1000.
    /// </summary>
    public V2Int SnapToGrid1000(V2Int oldPos) {
        int x = (oldPos.x / 1000) * 1000;
        int y = (oldPos.y / 1000) * 1000;
        V2Int v2 = new V2Int(x, y);
        return v2;
    }
    /// <summary>
    /// Keeps a 1000-scaled position inside the map. With worldWidth 5 each axis is clamped to
    /// 0..4000.
    /// </summary>
    public V2Int ClampToMap1000(V2Int oldPos) {
        int x = Mathf.Clamp(oldPos.x, 0, (worldWidth - 1) * 1000);
        int y = Mathf.Clamp(oldPos.y, 0, (worldWidth - 1) * 1000);
        V2Int result = new V2Int(x, y);
        return result;
    }

    /// <summary>
    /// Linear search by permaID that skips destroyed entries; returns null when no circle matches.
    /// </summary>
    public WorldCircle GetCircleWithId(int id) {
        foreach (WorldCircle wc in worldCircles) {
            if (wc != null && wc.permaID == id) {
                return wc;
            }
        }
        return null;
    }
    public Area GetAreaWithId(int id) {
        foreach (Area a in general.areaGenerator.areas) {
            if (a != null && a.id == id) { return a; }
        }
        return null;
    }

    /// <summary>
    /// In the demo, once more battles than the demo allows have started, only the demo end menu is
    /// shown. Otherwise the phase runs in a fixed order: build battles, settle AI-only ones, maybe
    /// start one human battle, finish AI turns, then let each circle end its phase.
    /// </summary>
    public void EndOfActionPhase() {
        if (general.isDemo > 0 && battlesStarted > general.spDemoNumberOfBattlesBeforeEnd)
        {
            general.worldUI.demoEndMenu.SetActive(true);
        }
        else
        {
            CreateBattles();
            ResolveAllAIBattles();
            int b = ResolveFirstHumanBattle();
            general.manageWorldAI.EndOfTurnForAIs();
            foreach (WorldCircle wc in worldCircles)
            {
                wc.EndOfWorldActionphase();
            }

            // b is 1 when a human battle was just started. The selection, surrender check,
            // discovery messages and farmer tip then wait, because play moves into that battle.
            if (b <= 0)
            {
                SelectMyWorldThing();
                CheckNearbyWeakCirclesSurrender();
                worldUI.ShowQueuedAreaDiscoveredMessages();
                if (general.locallyControlledPlayer.worldCircles.Count > 4)
                {
                    general.tutorialManager.ShowWorldFullScreenTipIfApplicable(WorldFullScreenTipID.farmers);
                }
            }            
        }
    }

    /// <summary>
    /// Called when the local player may have lost every world thing. A life is spent first; with
    /// lives left and a circle to respawn in, the lost-life menu appears. Otherwise the loss is
    /// counted, a toast is shown and the overworld restarts. For example, with 1 life left the
    /// count drops to 0 and the game ends.
    /// </summary>
    public void RespawnIfDeadLocalPlayer() {
        if (general.locallyControlledPlayer != null && general.locallyControlledPlayer.worldThings.Count <= 0) {
            general.locallyControlledPlayer.overworldLives--;
            
            if (general.locallyControlledPlayer.overworldLives > 0) {
                if (TryRespawnAfterLostBattle() > 0) {
                    worldUI.ShowLostLifeMenu();
                    return;   
                }
            }
            general.manageProgressSaving.AddLossCounts();
            string txt = localizationManager.dictionary["world_lost_game"];
            txt += ". " + localizationManager.dictionary["world_lost_game_explanation"];
            manageUI.ShowToast(txt, Vector3.zero, 0);
            general.RestartGameOverworld();
        }
    }

    /// <summary>
    /// A battle exists wherever a circle holds things of two or more distinct players. Each player
    /// is counted once even if it has several things there, and hasHumanPlayer records whether any
    /// of them is human.
    /// </summary>
    private void CreateBattles() {
        worldBattles.Clear();
        List<Player> playerList = new List<Player>();
        foreach (WorldCircle c in worldCircles) {
            playerList.Clear();
            int hasHumanPlayer = 0;
            foreach (WorldThing wt in c.worldThings) {
                if (ThingNotNull(wt) > 0) {
                    if (!playerList.Contains(wt.player)) {
                        playerList.Add(wt.player);
                        if (wt.player.isHumanPlayer > 0) { hasHumanPlayer = 1; }
                    }    
                }
            }
            if (playerList.Count > 1) {
                WorldBattle b = new WorldBattle(c, playerList, hasHumanPlayer);
                worldBattles.Add(b);
            }
        }
    }

    /// <summary>
    /// Starts only the first battle that involves a human player and whose circle is discovered,
    /// then returns 1; returns 0 when none qualifies. The pre-battle save comes first, before any
    /// of the changes below.
    /// </summary>
    private int ResolveFirstHumanBattle() {
        if (worldBattles.Count > 0) {
            foreach (WorldBattle b in worldBattles) {
                if (b != null && b.hasHumanPlayer > 0) {
                    WorldCircle c = b.worldCircle;
                    if (c != null && c.discovered > 0) {
                        general.saving.SavePreBattle();
                        DecreaseRepWithCirclePlayerQuestgiver(c);
                        IncludeHelpCircleIfApplicable(b);
                        // Summed after the helper has joined with its diplomacy set to 1, so the
                        // helper's strength is left out. Only players whose diplomacy toward the
                        // local player is 0 or lower count as hostile.
                        lastBattleHostileStrengthAtStart = 0;
                        foreach (Player p in general.players) {
                            if (p.diplomacy[general.locallyControlledPlayer.id] <= 0) {
                                lastBattleHostileStrengthAtStart += c.GetPlayerStrength(p);
                            }
                        }
                        lastBattle = b;
                        // Seeds randomness from the circle's permaID before the battle starts.
                        general.ResetSetSeed(c.permaID);
                        general.StartBattle(b);
                        battlesStarted += 1;
                        // Gold is recorded here for RestoreGoldToPreBattle, which never lets gold
                        // fall below it after a lost battle.
                        goldBeforeLastBattleStart = general.locallyControlledPlayer.resources[0];
                        worldCircleIDToAutoMoveToAfterLoadBeforeBattle = lastBattle.worldCircle.permaID;
                        return 1;
                    }
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// If a help circle exists, its owner still has strength there, and that owner is not already a
    /// side in the battle, the helper joins. The code saves both diplomacy values and the helper's
    /// reward tokens, makes both sides friendly (1), and moves the helper's things and content into
    /// the battle circle. If the helper is already fighting there, the help is cancelled on the
    /// help circle instead.
    /// </summary>
    private void IncludeHelpCircleIfApplicable(WorldBattle b)
    {
        WorldCircle hc = managePowers.GetFirstHelpCircle();
        if (hc != null)
        {
            Player hp = hc.player;
            if (hc.GetPlayerStrength(hp) > 0)
            {
                if (!b.players.Contains(hp))
                {
                    lastBattleHelpCircle = hc;
                    lastBattleHelpPlayer = hc.player;
                    lastBattleHelpPlayerOldDiplomacy = lastBattleHelpPlayer.diplomacy[general.locallyControlledPlayer.id];
                    lastBattleLocalPlayerDiplomacyTowardsHelper = general.locallyControlledPlayer.diplomacy[hc.player.id];
                    b.helpCircleJoined = 1;
                    lastBattleHelperCircleTokens.Clear();
                    if (hc.rewardTokenList != null)
                    {
                        foreach (Token t in hc.rewardTokenList.tokens)
                        {
                            if (t != null)
                            {
                                lastBattleHelperCircleTokens.Add(t);
                                if (Application.isEditor) { Debug.Log("Recorded lastBattleHelperCircleTokens: " + t.ToStringCustom()); }
                            }
                        }
                    }
                    lastBattleHelpPlayer.diplomacy[general.locallyControlledPlayer.id] = 1;
                    general.locallyControlledPlayer.diplomacy[hc.player.id] = 1;
                    general.manageColorSchemes.RefreshAllPlayersColors();
                    MoveAllThingsAndContent(hc, b.worldCircle, hc.player);
                    b.worldCircle.CancelHelpInBattle(0);
                }
                else
                {
                    hc.CancelHelpInBattle(1);
                }
            }
        }
    }

    /// <summary>
    /// Finds the non-human players present in the battle circle and, for each of that player's
    /// living quest givers whose reputation is above -1, calls ChangePlayerRep with the quest
    /// manager's maxRepIfBattleVsQGPlayer. It stops after the first such player that has any living
    /// quest giver, so at most one player's quest givers are affected.
    /// </summary>
    private void DecreaseRepWithCirclePlayerQuestgiver(WorldCircle c) {
        foreach (Player p in general.players) {
            if (p.isHumanPlayer <= 0 && c.GetPlayerStrength(p) > 0) {
                int qgFound = 0;
                foreach (QuestGiver qg in general.questManager.questGivers) {
                    if (qg.dead <= 0 && qg.player != null && qg.player.id == p.id) {
                        if (qg.playerReputation > -1) {
                            qg.ChangePlayerRep(0, general.questManager.maxRepIfBattleVsQGPlayer);
                        }
                        qgFound = 1;
                    }
                }
                if (qgFound > 0) { return; }
            }
        }
    }

    /// <summary>
    /// Settles every battle without a human that lies in a discovered circle; battles in
    /// undiscovered circles are left alone. Always returns 0.
    /// </summary>
    private int ResolveAllAIBattles() {
        if (worldBattles.Count > 0) {
            foreach (WorldBattle b in worldBattles) {
                if (b != null && b.hasHumanPlayer <= 0 && b.worldCircle != null && b.worldCircle.discovered > 0) {
                    ResolveAIOnlyBattle(b);
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// The strongest player in the circle wins outright and every other present player loses all
    /// its things there. For example, strengths 600, 300 and 100 make the 600 player the winner,
    /// and the other two are removed. Equal strengths give no defined winner, because List.Sort is
    /// not stable.
    /// </summary>
    private void ResolveAIOnlyBattle(WorldBattle b) {
        List<Player> tlist = new List<Player>();
        foreach (Player p in general.players) {
            p.tempStrength = b.worldCircle.GetPlayerStrength(p);
            if (p.tempStrength > 0) {
                tlist.Add(p);
            }
        }

        if (tlist.Count > 1) {
            tlist.Sort((p1,p2) => p2.tempStrength.CompareTo(p1.tempStrength));
            Player winner = tlist[0];
            long losersStrength = 0;
            
            for (int i = 1; i < tlist.Count; i++) {
                Player p = tlist[i];
                losersStrength += p.tempStrength;
                b.worldCircle.DestroyAllThingsOf(p);
            }
            long battleStrength = winner.tempStrength + losersStrength;
            int winnerStrength1000 = (int)Math.Min((1000 * winner.tempStrength) / battleStrength, 1000);
            if (winner.tempStrength < (battleStrength * 8 / 10)) {
                int nou = b.worldCircle.NumberOfPlayersUnits(winner);
                int nou10 = (1000 - winnerStrength1000) * nou;
                Debug.Log("unitstoremove: " + nou10);
            }
        } else {
            Debug.LogError("ResolveAIOnlyBattle: tlist.count (" + tlist.Count + ") <= 1, shouldn't have a battle");
        }
    }
    
    private int WorldCircleHasBattle(WorldCircle c) {
        foreach (WorldBattle b in worldBattles) {
            if (b.worldCircle == c) { return 1; }
        }
        return 0;
    }

    /// <summary>
    /// Marks every circle as discovered and then refreshes the world UI once.
    /// </summary>
    public void DiscoverAll() {
        for (int i = worldCircles.Count - 1; i >= 0; i--) {
            worldCircles[i].Discover(1);
        }
        general.worldUI.Refresh();
    }

    /// <summary>
    /// Applies only in game modes with an overworld. It zeroes resource slot 0, the slot this class
    /// treats as gold, for every AI player.
    /// </summary>
    public void ResetAIGoldForBattle() {
        if (general.gameMode.hasOverWorld > 0)
        {
            foreach (Player p in general.players) {
                if (p.isHumanPlayer <= 0) {
                    p.resources[0] = 0;
                }
            }
        }
    }

    /// <summary>
    /// Restores gold, then picks the local player's first owned circle or, failing that, the first
    /// circle with no things at all. That circle is handed to the local player and its content is
    /// regenerated. Attack cooldowns are then removed on every circle and AI things lose their new
    /// orders. Returns 1 on success and 0 when no circle qualifies.
    /// </summary>
    private int TryRespawnAfterLostBattle() {
        if (general.locallyControlledPlayer == null) { return 0;}
        RestoreGoldToPreBattle();
        WorldCircle c = null;
        foreach (WorldCircle wc in general.locallyControlledPlayer.worldCircles) {
            c = wc;
            break;
        }
        if (c == null) {
            foreach (WorldCircle wc in worldCircles) {
                if (wc.worldThings.Count <= 0) {
                    c = wc;
                    break;
                }
            }
        }
        if (c != null) {
            c.ChangeOwnerTo(general.locallyControlledPlayer);
            c.GenerateContent(1);
            WorldThing wt = SelectMyWorldThing();
            if (wt != null) { general.cameraMoves.ToV3(wt.transform.position); }
            foreach (WorldCircle wc in worldCircles) {
                wc.RemoveAttackCoolDown();
            }
            
            foreach (Player aip in general.players) {
                if (aip.isHumanPlayer <= 0) {
                    foreach (WorldThing wt3 in aip.worldThings) {
                        if (wt3 != null) {
                            wt3.worldThingOrders.ClearNewOrders();
                        }
                    }
                }
            }
            return 1;
        }
        return 0;
    }
    /// <summary>
    /// Takes the largest of current gold, the multiplayer start gold and the gold recorded at
    /// battle start, so gold never goes down. For example, 200, 500 and 1200 give 1200.
    /// </summary>
    public void RestoreGoldToPreBattle() {
        general.locallyControlledPlayer.resources[0] =
            Mathf.Max(general.locallyControlledPlayer.resources[0], general.startGoldMultiplayer, goldBeforeLastBattleStart);
    }
    /// <summary>
    /// Searches every thing in every circle by the thing's permaId, not the circle's; returns null
    /// if not found.
    /// </summary>
    public Thing FindThingInWorld(int permaID) {
        foreach (WorldCircle c in worldCircles) {
            if (c != null) {
                foreach (WorldThing wt in c.worldThings) {
                    if (wt != null && wt.thing != null) {
                        if (wt.thing.permaId == permaID) {
                            return wt.thing;   
                        }    
                    }
                }
            }
        }
        return null;
    }
    public WorldCircle FindWorldCircle(int id) {
        foreach (WorldCircle wc in worldCircles) {
            if (wc.permaID == id) { return wc; }
        }
        return null;
    }
    public void GetCashDebug() {
        if (general.debugModeCE > 0) {
            general.locallyControlledPlayer.resources[0] += 500000;
        }
        
    }
    public void GetLivesDebug() {
        if (general.debugModeCE > 0) {
            general.locallyControlledPlayer.overworldLives += 5;
        }
    }
    /// <summary>
    /// Returns the local player's first non-null world thing, or null when there is no local player
    /// or it has no things.
    /// </summary>
    public WorldThing FindMyWorldThing() {
        Player p = general.locallyControlledPlayer;
        if (p != null && p.worldThings.Count > 0) {
            foreach (WorldThing wt in p.worldThings) {
                if (wt != null) {
                    return wt;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Clears every selection first, so the local player's first thing ends up the only selected
    /// one.
    /// </summary>
    public WorldThing SelectMyWorldThing() {
        WorldThing wt = FindMyWorldThing();
        if (wt != null) {
            general.worldSelectionManager.DeselectAll();
            wt.SelectThis();
            wt.worldCircle.RefreshCircleBadgeContentDontCreateNew();
            return wt;
        }
        return null;
    }
    /// <summary>
    /// Cleared at the start of each call, so it stays null when none of the local player's things
    /// is selected.
    /// </summary>
    private void RefreshMyThingCircle() {
        myThingCircle = null;
        Player p = general.locallyControlledPlayer;
        if (p != null) {
            foreach (WorldThing wt in p.worldThings) {
                if (wt.selectedStatus > 0) { myThingCircle = wt.worldCircle; return; }
            }    
        }
    }
    public WorldThing GetFirstLocalPlayerSelectedThing() {
        foreach (WorldThing wt in general.locallyControlledPlayer.worldThings)
        {
            if (wt.selectedStatus > 0)
            { return wt; }
        }
        return null;
    }
    /// <summary>
    /// Runs only in the world view outside the main menu. It looks at the circles in the same area
    /// as the local player's first thing and gathers AI circles that have content, have never
    /// offered surrender, and are not special unless they guard the area.
    /// </summary>
    public void CheckNearbyWeakCirclesSurrender() {
        if (general.locallyControlledPlayer == null ||
            general.viewID != ViewID.world ||
            general.isInMainMenu > 0)
        {
            return;    
        }
        WorldThing wtFirst = null;
        foreach (WorldThing wt in general.locallyControlledPlayer.worldThings)
        {
            if (wt != null)
            {
                wtFirst = wt;
                break;
            }
        }
        
        if (wtFirst != null && wtFirst.worldCircle != null && wtFirst.worldCircle.circleInArea.area != null) {
            long tolerance = ((long)general.locallyControlledPlayer.tokensValueEstimate) / 3;
            surrenderingWorldCircles.Clear();
            surrenderersCombinedValue = 0;
            surrenderersCombinedCreatureBounty = 0;
            foreach (WorldCircle wc in wtFirst.worldCircle.circleInArea.area.worldCircles) {
                if (wc.surrenderOfferedTimes <= 0
                    && wc.contentCreated > 0
                    && (wc.IsSpecialCircle() <= 0 || wc.circleInArea.isAreaGuard > 0))
                {
                    if (wc.player.isHumanPlayer <= 0)
                    {
                        long strength = wc.GetPlayerStrength(wc.player);
                        // A circle qualifies only with strength between 1 and a quarter of the
                        // floor. With the starting floor of 300 that means 1..75.
                        if (strength > 0 && strength <= circleStrengthFloor / 4) {
                            surrenderingWorldCircles.Add(wc);
                            surrenderersCombinedValue += strength;
                            // Incremented right away, so a circle is offered at most once, because
                            // the filter above needs a count of 0.
                            wc.surrenderOfferedTimes += 1;
                            foreach (WorldThing wt in wc.worldThings) {
                                // Bounty is the first loot value of each thing's type, summed over
                                // all things in all surrendering circles.
                                surrenderersCombinedCreatureBounty += wt.thing.thingType.loots[0];
                            }
                        }    
                    }
                }
            }
            if (surrenderingWorldCircles.Count > 0)
            {
                lastRewardUnminedGold = 0;
                // Because of the break, lastRewardUnminedGold ends up as
                // unminedGoldPerBattleForSurrender (400 from Init) however many circles surrender.
                foreach (WorldCircle wc in surrenderingWorldCircles)
                {
                    lastRewardUnminedGold += unminedGoldPerBattleForSurrender;
                    break; //Assuming all circles have the same value for easier score mentally.
                }
                worldUI.ShowCirclesOfferSurrenderedMenu();
            }
        }
    }
    /// <summary>
    /// Estimates a type's strength for AI valuation. Defence (ostr), damage (dstr), summons (astr)
    /// and slowing (mostr) are built up in thousandths, each over a battle counted as 5 rounds,
    /// then scaled down by 1000 and summed. The result is also stored in tt.baseAIValue. Summons
    /// recurse into this method for the player's version of the summoned type.
    /// </summary>
    public long CalcThingTypeStrengthWithTokens(ThingType tt, Player p) { 
        long result = 0;
        int battleResultsInMultipleTimes = 5;
        long ostr = tt.hp;
        if (tt.hp > 500000) // Invoked when long hp is greater than 500,000
        {
            // Above 500000 hp the estimate grows faster than hp, evaluated left to right. For
            // example, hp 1,000,000 gives 666,666 + (2 * 1,000,000) / 3 = 666,666 + 666,666 =
            // 1,333,332.
            ostr = tt.hp * 2 /3 + tt.hp / 500000 * tt.hp / 3;
        }
        if (tt.startingHPFactor != 1000)
        {
            // startingHPFactor is in thousandths, so 800 keeps 80% of the hp estimate.
            ostr = ostr * tt.startingHPFactor / 1000;
        }
        if (tt.naturalRegen > manageContent.defineThingTypes.baselineHealthRegen)
        {
            // Only regeneration above the baseline counts, and it counts once per round of the
            // 5-round battle.
            ostr +=Mathf.Max(0, tt.naturalRegen - manageContent.defineThingTypes.baselineHealthRegen) * battleResultsInMultipleTimes;
        }
        long dstr = tt.damage * tt.nrOfAttacks * battleResultsInMultipleTimes;
        long astr = 0;
        long mostr = 0;
        long abilityPower;
        foreach (Ability ab in tt.abilities) {
            if (ab.aiIsAbledToCastThis > 0) {
                long healthstr = 0;
                long daystr = 0;
                long summonstr = 0;
                long movestr = 0;
                int nocperbattle = ab.numberOfCastsPerRound * battleResultsInMultipleTimes;
                int maxarrowcount = ab.GetMaxArrowsCount(1);
                // Shots per battle are capped by casts per battle, and any extra arrows add only
                // the square root of the surplus, rounded up. For example, 1 cast per round (5 per
                // battle) with 9 arrows gives 5 + ceil(sqrt(4)) = 7.
                int multiplierOfStandardDamage = Mathf.Min(maxarrowcount, nocperbattle);
                if (maxarrowcount > nocperbattle ) { 
                    multiplierOfStandardDamage += Mathf.CeilToInt(Mathf.Sqrt(maxarrowcount - nocperbattle)); 
                }

                if (ab.casterGainsHealth != 0 || ab.casterLosesHealth != 0) {
                    healthstr += (ab.casterGainsHealth + ab.casterLosesHealth) * multiplierOfStandardDamage; //no arrows
                }

                if (ab.effectIsPositive > 0) {
                    if (ab.targetMayBeSelf > 0 || ab.targetAlwaysSelf > 0) {
                        if (ab.targetHPGainInstant > 0 || ab.casterGainsHealth > 0) {
                            healthstr += (ab.targetHPGainInstant + ab.casterGainsHealth + ab.casterLosesHealth) * multiplierOfStandardDamage; //no arrows
                        }
                        else if (ab.targetHpGainPerTurn > 0 && ab.durationOnTarget > 0) { 
                            healthstr += ab.targetHpGainPerTurn * ab.durationOnTarget * multiplierOfStandardDamage / 2;  //no arrows
                        }
                    } 
                }
                if (ab.targetHostileThings > 0 && ab.effectIsNegative > 0) {
                    if (ab.targetDamageInstant > 0 || ab.targetDamagePerTurn > 0 && ab.durationOnTarget > 0) {
                        daystr += ab.targetDamageInstant; 
                        // Damage over time counts at half value: duration times damage per turn,
                        // divided by 2.
                        if (ab.durationOnTarget > 0 && ab.targetDamagePerTurn > 0) { daystr += (ab.durationOnTarget * ab.targetDamagePerTurn /2); }
                        if (ab.targetingSplashRadius >= general.defineAbilities.splashRadius3x3)
                        {
                            // Splash counts as several targets: twice the radius in cells, kept
                            // within 1..20. For example, a radius of one and a half cells gives 3.
                            int numberOfExtraTargets =
                                Mathf.Clamp(2 * ab.targetingSplashRadius / general.cellSize, 1, 20);
                            daystr *= numberOfExtraTargets;
                        }
                        daystr *= multiplierOfStandardDamage;
                    }
                }

                if ((int) ab.summonBaseThingTypeID > 0)
                {
                    ThingType stt = manageContent.thingTypes[(int)ab.summonBaseThingTypeID];
                    if (p != null)
                    {
                        stt = p.FindThingTypeByBaseThingType(stt);
                        if (stt != null)
                        {
                            // The recursive result is already scaled down by 1000, so summon value
                            // joins astr, which is added later without the final division.
                            summonstr += (CalcThingTypeStrengthWithTokens(stt, p) * multiplierOfStandardDamage) / 3;
                        }
                    }
                }
                if (ab.targetMovementSpeedAndRangeFactor < 1000) {
                    if (ab.durationOnTarget > 0) {
                        movestr += 20000 * ab.durationOnTarget * multiplierOfStandardDamage / 2;
                    } 
                }
                // Abilities applied to melee attack targets have every component doubled.
                if (ab.applyToMeleeAttackTargets > 0) {
                    healthstr *= 2;
                    daystr *= 2;
                    summonstr *= 2;
                    movestr *= 2;
                }
                // Several casts per round scale each component by NumberOfCastsSpellMultiplier in
                // thousandths. For example, 2 casts multiply by 1200 / 1000, which adds 20%.
                if (ab.numberOfCastsPerRound > 1) {
                     
                    healthstr = healthstr * NumberOfCastsSpellMultiplier(ab) / 1000;
                    daystr = daystr / 1000 * NumberOfCastsSpellMultiplier(ab);
                    summonstr = summonstr * NumberOfCastsSpellMultiplier(ab) / 1000;
                    movestr = movestr * NumberOfCastsSpellMultiplier(ab) / 1000;
                }

                // Any arrowSpeed other than -1 halves the damage and slowing values.
                if (ab.arrowSpeed != -1) {
                    daystr = daystr / 2;
                    movestr = movestr / 2;
                }
                // Currently move and damage spells are valued at 20.000 = damage of 20 hp; no consideration to range; 
                
                ostr += healthstr;
                dstr += daystr;
                astr += summonstr;
                mostr += movestr;
            }
        }

        long movePower = 0;
        // Movement range off the base adds or removes value in proportion to the difference. For
        // example, base 4 and range 6 give diff1000 = 500, so a quarter of the damage and defence
        // values (each already divided by 1000) is added before the final division. A range below
        // base makes diff1000 negative and lowers the value.
        if (tt.movementRange != general.defineThingTypes.baseMovementRange) {
            int diff1000 = 1000 * (tt.movementRange - general.defineThingTypes.baseMovementRange) / general.defineThingTypes.baseMovementRange;
            // NB. Assuming using range in HomeGrid Distance for these calculations (not AreaGrid Distance)
            movePower += (dstr / 1000) * diff1000 / 2;
            movePower += (ostr / 1000) * diff1000 / 2;
        }
        // astr is left out here because it already comes in final units from the recursive calls.
        ostr /= 1000;
        dstr /= 1000;
        mostr /= 1000;
        movePower /= 1000;
        if (tt.startAbilityEffectID == 65) { ostr *= 2; }
        abilityPower = ostr + dstr + astr + mostr + movePower;
        result = abilityPower;
        tt.baseAIValue = result;
        return result;
    }
    /// <summary>
    /// Each cast beyond the first adds 200 thousandths, so 5 casts give 1800. The explicit cases
    /// for 1 to 4 give the same values as the default formula.
    /// </summary>
    private int NumberOfCastsSpellMultiplier(Ability a) {
        switch (a.numberOfCastsPerRound) {
            case 1:
                return 1000;
            case 2:
                return 1200;
            case 3:
                return 1400;
            case 4:
                return 1600;
            default:
                return 1000 + ((a.numberOfCastsPerRound - 1) * 200);
        }
    }
    /// <summary>
    /// Gives the local player's first world thing a confirmed move order to the circle and logs an
    /// error when the player has no thing.
    /// </summary>
    public void MoveLocalPlayerThingToCircle(WorldCircle c) {
        if (Application.isEditor) { Debug.Log("MoveLocalPlayerThingToCircle: " + c.permaID); }
        WorldThing wt = general.worldManager.FindMyWorldThing();
        if (wt != null) {
            wt.ConfirmMoveOrderForLocalPlayer(c);
        } else {
            Debug.LogError("Wt null");
        }
    }

    /// <summary>
    /// Moves every thing of movingPlayer from fromC to targetC, then the circle content that goes
    /// with them. Strengths and badges of both circles are refreshed at the end, so the move shows
    /// in both places. Null arguments are logged and cause an early return.
    /// </summary>
    public void MoveAllThingsAndContent(WorldCircle fromC, WorldCircle targetC, Player movingPlayer) {
        if (fromC == null || targetC == null || movingPlayer == null) 
        { 
            Debug.LogError("MoveAllThing: nulls: fromC= " + fromC + " targetC=" + targetC + " movingPlayer=" + movingPlayer);
            return; 
        }
        if (Application.isEditor) { Debug.Log("MoveAllThingsAndContent. from: " + fromC.permaID + " target: " + targetC.permaID + " player: " + movingPlayer.id); }

        // Walks the list from the end, which keeps the loop valid if RemoveThing shrinks
        // fromC.worldThings while it runs.
        for (int i = fromC.worldThings.Count - 1; i >= 0; i--) {
            WorldThing wt = fromC.worldThings[i];
            if (wt != null && wt.player.id == movingPlayer.id) {
                fromC.RemoveThing(wt, 1);
                targetC.AddThing(wt);
            }
        }
        MoveContentExceptThings(fromC, targetC, movingPlayer);
        fromC.RefreshStrengthOfQuedPlayers();
        targetC.RefreshStrengthOfQuedPlayers();
        fromC.RefreshCircleBadgeContentDontCreateNew();
        targetC.RefreshCircleBadgeContentDontCreateNew();
    }

    /// <summary>
    /// Transfers movingPlayer's AI token map, the battle type, the map name, the reward tokens and
    /// any help-in-battle mark from fromC to targetC. Token maps are indexed by player id.
    /// </summary>
    public void MoveContentExceptThings(WorldCircle fromC, WorldCircle targetC, Player movingPlayer) {
        int firstIndex = movingPlayer.id;
        fromC.aiTokenMaps[firstIndex].TryAddAllTokensToMap(targetC.aiTokenMaps[firstIndex], movingPlayer);
        // A missing map name is chosen for fromC before it is copied, so targetC never receives an
        // empty one.
        if (fromC.mapName == null || fromC.mapName == "") {
            Debug.LogError("MoveContentExceptThings: fromC.mapname null or empty string");
            fromC.ChooseBattleTypeAndMap();
        }
        targetC.battleType = fromC.battleType;
        targetC.mapName = fromC.mapName;
        fromC.rewardTokenList.MoveAllTokensToTokenList(targetC.rewardTokenList);
        fromC.ReCreateRewardTokenVisuals();
        targetC.ReCreateRewardTokenVisuals();
        // When an AI moves, the target is flagged to pick its battle type again and also takes
        // over fromC's quest objectives; a human move does neither.
        if (movingPlayer.isHumanPlayer <= 0) {
            targetC.needsToRefreshBattleType = 1;
        }

        if (movingPlayer.isHumanPlayer <= 0) {
            fromC.MoveAllQuestObjectivesTo(targetC);
        }

        if (fromC.markedToHelpInBattle > 0)
        {
            if (fromC.questGiverWhoHelpsInBattle != null)
            {
                targetC.MarkToHelpInNextBattle(fromC.questGiverWhoHelpsInBattle, fromC.repCostOfHelpInBattle);
            }
            else
            {
                Debug.LogError("ApplyWorldMovementOrder: previousCircle.markedToHelpInBattle (" + fromC.markedToHelpInBattle + ") > 0 but qg null");
            }
        }
    }
    /// <summary>
    /// Latches to 1 the first time the local player owns at least minNumberOfCirclesAtFirstAttack
    /// circles, then keeps returning 1 until CreateNewWorld resets it. The tutorial tip appears
    /// only at that first switch and never while a load is in progress.
    /// </summary>
    public int CirclesHaveStartedAttackingPlayer()
    {
        if (circleAttacksHaveStartedThisGame > 0 ||
            general.locallyControlledPlayer.worldCircles.Count >= minNumberOfCirclesAtFirstAttack)
        {
            if (circleAttacksHaveStartedThisGame <= 0)
            {
                circleAttacksHaveStartedThisGame = 1;
                if (Application.isEditor) { Debug.Log("Circle attacks have started this game"); }
                if (general.saving.loadingIsInProgress <= 0)
                {
                    general.tutorialManager.ShowWorldFullScreenTipIfApplicable(WorldFullScreenTipID.circleAttacksAreStarting);   
                }
            }
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// After a reload caused by a battle, the flag is cleared and the local player's thing is sent
    /// back to the saved circle. The saved id is reset to -1 so the move is not repeated.
    /// </summary>
    public void ReEnterRestartingBattleIfApplicable()
    {
        if (isReloadingBecauseBattle > 0)
        {
            isReloadingBecauseBattle = 0;
            WorldCircle c = FindWorldCircle(worldCircleIDToAutoMoveToAfterLoadBeforeBattle);
            if (c != null)
            {
                worldCircleIDToAutoMoveToAfterLoadBeforeBattle = -1;
                MoveLocalPlayerThingToCircle(c);
            }
            else
            {
                Debug.LogError("ReEnterRestartingBattleIfApplicable: c null");
            }
        }
    }
}
