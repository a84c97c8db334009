/*
 * Runs the battle-pass side of multiplayer. Each frame it turns an XP leaderboard score into a
 * level and a progress bar, it grants clamped XP with a toast, and it keeps a saved list of timed
 * challenges. Init must run first, because it resolves the sibling components and sets every
 * reward and count value the other methods read. RefreshChallengeList loads the encrypted
 * challenges file into the shared challengeList field, drops expired entries, tops each difficulty
 * up to its quota with generated create-a-unit challenges, rebuilds the UI rows and saves. Unit
 * creation advances matching challenges, and quitting a multiplayer game grants a win or loss XP
 * reward.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;
using Steamworks;
using UnityEngine.UI;

public class ChallengeManager : MonoBehaviour
{
    public Image startMenuAvatar;
    public Text levelText;
    public BarInUI levelBar;

    public GameObject challengeItemPrefab;
    public Transform challengesParent;
    public GameObject challengeListSubTitlePrefab;

    /// <summary>
    /// These are public, but Init overwrites them with 50 and 20, so values set in the Inspector do
    /// not survive Init.
    /// </summary>
    public int baseXpForMPWin;
    public int baseXpForMPLoss;
    /// <summary>
    /// This is the upper bound for any single RewardXP amount, and it is also the largest reward
    /// GenerateChallenge can produce.
    /// </summary>
    private int maxXpRewardForChallenge;
    private int xpRewardEasy;
    private int xpRewardMedium;
    private int xpRewardHard;
    private int rareXPBonus;
    private int superRareXPBonus;

    /// <summary>
    /// Init sets it to 50, and GetLevelFromXp never returns a level above it.
    /// </summary>
    public int maxLevel;//battle pass levels achievable, can never more XP than what gets you to the final battle pass level

    /// <summary>
    /// These are the per-difficulty quotas RefreshChallengeList fills up to. With Init's 1, 2 and
    /// 2, a refresh generates challenges until there are one easy, two medium and two hard, but it
    /// never removes extras.
    /// </summary>
    public int easyChallengesMax;
    public int mediumChallengesMax;
    public int hardChallengesMax;

    string challengeDirectory;
    string challengesFname;
    /// <summary>
    /// Load, refresh, generation and the in-match checks all share this list. It stays null until a
    /// load or refresh fills it, and the in-match check returns early while it is null.
    /// </summary>
    public ChallengeList challengeList;

    private SteamManager steamManager;
    private General general;
    private ManageContent mg;
    private MapImporter mapImporter;
    private ManageUI manageUI;
    private LocalizationManager localizationManager;

    /// <summary>
    /// This has to be called before Update or any other method does real work. It looks up the
    /// components on this GameObject and the scene object named SteamManager, then asks MapImporter
    /// to check or create the challenge folder under the persistent data path.
    /// </summary>
    public void Init()
    {
        steamManager = GameObject.Find("SteamManager").GetComponent<SteamManager>();
        general = this.GetComponent<General>();
        mg = this.GetComponent<ManageContent>();

        mapImporter = this.GetComponent<MapImporter>();
        manageUI = this.GetComponent<ManageUI>();
        localizationManager = GetComponent<LocalizationManager>();

        baseXpForMPWin = 50;
        baseXpForMPLoss = 20;
        maxLevel = 50;

        easyChallengesMax = 1;
        mediumChallengesMax = 2;
        hardChallengesMax = 2;

        xpRewardEasy = 100;
        xpRewardMedium = 200;
        xpRewardHard = 400;
        rareXPBonus = 2;
        superRareXPBonus = 3;
        // With the values above this is 400 × 3 = 1200, and RewardXP clamps every grant to it.
        maxXpRewardForChallenge = xpRewardHard * superRareXPBonus;

        challengeDirectory = Application.persistentDataPath + "/cloud";
        mapImporter.CheckAndCreateDirectory(challengeDirectory, "challenges");

        challengesFname = "challenges.dat";
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing runs until Steam is up and app initialization has finished, because the level
        // display reads a Steam leaderboard.
        if (SteamManager.Initialized == false
            || general.manageContent.appInitializationDone <= 0)
        {
            return;
        }

        TestInput();

        // The level display refreshes only when both the text and the bar are assigned.
        if (levelText && levelBar)
        {
            int xp = 0;
            // The player's total XP is the last known own score on the xp leaderboard. With no
            // leaderboard yet, the level is computed from 0 XP.
            LeaderBoardCustom lbc = steamManager.GetLeaderboardById(LeaderBoardID.xp);
            if(lbc != null)
            {
                xp = lbc.myOldScore;
            }

            int curLevel = GetLevelFromXp(xp);

            levelText.text = curLevel + "";

            // The bar runs from the current XP toward the next level's threshold. For example,
            // with thresholds [0, 100, 300] and 150 XP, the level is 1 and the bar target is 300.
            int xpForNxtLvl = GetXpForLevel(curLevel + 1);
            levelBar.UpdateBar(xp, xpForNxtLvl, 1, 1);
        }
    }

    /// <summary>
    /// Walks from maxLevel downward and returns the first level whose threshold the XP reaches, so
    /// the highest qualifying level wins. XP below even level 0's threshold yields 1. Levels at or
    /// past the end of the XP table all use its last threshold.
    /// </summary>
    public int GetLevelFromXp(int xp)
    {
        for (int i = maxLevel; i >= 0; i--)
        {
            if (xp >= GetXpForLevel(i))
            {
                return i;
            }
        }
        return 1;
    }

    /// <summary>
    /// Reads the threshold from ManageContent's xpLevels table, indexed by level. Indexes past the
    /// end reuse the last entry, and an empty table logs an error and returns 1.
    /// </summary>
    public int GetXpForLevel(int level)
    {
        if(mg.xpLevels.Count <= 0)
        {
            Debug.LogError("Xp levels not initialized");
            return 1;
        }

        if (level < mg.xpLevels.Count)
        {
            return mg.xpLevels[level];
        }
        return mg.xpLevels[mg.xpLevels.Count - 1];
    }

    public void RewardXP(int amount, string reason)
    {
        // Outside the editor, XP is granted only when more than one human is playing. In the
        // editor the check is skipped, so rewards can be tested alone.
        if (Application.isEditor == false && general.humanPlayersNr <= 1)
        {
            if (Application.isEditor)
            {
                Debug.Log("Not rewarding xp because not mp");
            }
            return;
        }

        // Keeps every grant between 1 and 1200 with Init's values, so a zero or negative amount
        // still grants 1.
        amount = Mathf.Clamp(amount, 1, maxXpRewardForChallenge);

        string str = "";
        // An optional reason comes before the localized amount message in the toast, followed by a
        // period.
        if (reason != null && reason != "")
        {
            str += reason + ". ";
        }
        str += localizationManager.RTags1(localizationManager.dictionary["challenge_xp_rewarded"], amount + "");
        manageUI.ShowToast(str);

        // The xp leaderboard must exist here, since it is used without a null check. The clamped
        // amount is passed to its UpdateScore.
        steamManager.GetLeaderboardById(LeaderBoardID.xp).UpdateScore(amount);
    }

    private void TestInput()
    {
    }

    /// <summary>
    /// Editor-only debug output of every challenge in the list.
    /// </summary>
    private void LogChallengeList()
    {
        if (Application.isEditor && challengeList != null)
        {
            foreach (Challenge c in challengeList.challenges)
            {
                Debug.Log(c.ToStringCustom(general));
            }
        }
    }

    /// <summary>
    /// Writes the list as indented JSON, encrypted for the Steam user, to challenges.dat in the
    /// cloud folder and returns 1. It returns 0 if the directory check fails or an IOException
    /// occurs; other exceptions are not caught here.
    /// </summary>
    public int SaveChallenges()
    {
        try
        {
            if (mapImporter.CheckAndCreateDirectory(challengeDirectory, "challenges") <= 0) { return 0; }

            string fullPath = challengeDirectory + "/" + challengesFname;

            string json = JsonUtility.ToJson(challengeList, true);
            json = general.encryptionManager.EncryptForSteamUser(json);

            StreamWriter writer = new StreamWriter(fullPath);
            writer.WriteLine(json);
            writer.Close();

            return 1;
        }
        catch (IOException e)//like file in use
        {
            Debug.LogError("SaveChallenges failed (mb sharing violation): " + e.Message);
        }
        return 0;
    }

    /// <summary>
    /// Returns null without touching challengeList when Steam is disabled, the folder is missing or
    /// the file is missing. Otherwise it decrypts the file and replaces challengeList with the
    /// parsed result.
    /// </summary>
    public ChallengeList LoadChallengeList()
    {
        if (general.steamEnabled <= 0)
        {
            Debug.Log("Steam not enabled, not loading challenge list");
            return null;
        }

        string dir = challengeDirectory;
        if (Directory.Exists(dir) == false)
        {
            Debug.LogError("challenge directory does not exist:" + dir);
            return null;
        }

        string fullPath = dir + "/" + challengesFname;

        if (File.Exists(fullPath) == false)
        {
            if (Application.isEditor)
            {
                Debug.Log("Challenges file doesn't exist! path: " + fullPath);
            }
            return null;
        }

        StreamReader reader = new StreamReader(fullPath);
        string json = reader.ReadToEnd();
        json = general.encryptionManager.DecryptForSteamUser(json);

        //Support for not encrypted ones to be able to switch between modes easily during testing time
        if (json == "")
        {
            reader.Close();
            // An empty decryption result keeps the list already in memory, which may itself be
            // null.
            return challengeList;
        }

        reader.Close();
        // The field is assigned before the null check, so a parse that yields null also clears the
        // in-memory list.
        challengeList = JsonUtility.FromJson<ChallengeList>(json);

        if (challengeList == null)
        {
            Debug.LogError("Unable to load challenges, invalid JSON: " + fullPath);
            return null;
        }

        return challengeList;
    }

    /// <summary>
    /// Uses the challengeList field rather than LoadChallengeList's return value. If loading bails
    /// out early, the list already in memory is kept; only when that list is null too is a fresh
    /// one created.
    /// </summary>
    public void RefreshChallengeList()
    {
        LoadChallengeList();
        if (challengeList == null)
        {
            //create challengelist since none loaded, can also happen if somebody modifies the challenges
            //file and json fails

            challengeList = new ChallengeList();
        }
        

        //remove old challenges first
        RemoveOldChallenges();

        // Expired entries are removed before topping up, so their slots are refilled in the same
        // pass. For example, if one of two medium challenges expired, one new medium challenge is
        // generated.
        AddChallengesOfDifficulty(ChallengeDifficulty.easy, easyChallengesMax);
        AddChallengesOfDifficulty(ChallengeDifficulty.medium, mediumChallengesMax);
        AddChallengesOfDifficulty(ChallengeDifficulty.hard, hardChallengesMax);

        //update visuals
        if (challengesParent != null)
        {
            // Existing rows are destroyed and one ChallengeItem row is created per challenge.
            // Destroy takes effect at the end of the frame, so old and new rows coexist until
            // then.
            foreach (Transform child in challengesParent)
            {
                GameObject.Destroy(child.gameObject);
            }

            foreach (Challenge c in challengeList.challenges)
            {
                GameObject cio = Instantiate(challengeItemPrefab, challengesParent);
                cio.GetComponent<ChallengeItem>().Init(c);
            }
        }

        // Saves after every refresh, even when nothing changed, so the file holds the pruned and
        // topped-up list. The return value is ignored.
        SaveChallenges();
    }

    /// <summary>
    /// Generates maxCount minus the current count for this difficulty, so nothing is added when the
    /// quota is already met or exceeded. A null from GenerateChallenge leaves that slot empty until
    /// the next refresh.
    /// </summary>
    private void AddChallengesOfDifficulty(ChallengeDifficulty cd, int maxCount)
    {
        int count = GetNumberOfChallenges(cd);

        for (int i = count; i < maxCount; i++)
        {
            Challenge c = GenerateChallenge(cd);
            if (c != null)
            {
                challengeList.challenges.Add(c);
            }
            
        }
    }

    private int GetNumberOfChallenges(ChallengeDifficulty cd)
    {
        int count = 0;

        foreach (Challenge c in challengeList.challenges)
        {
            if (c.challengeDifficulty == cd)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Iterates backwards so RemoveAt does not shift entries not yet visited. Null entries are
    /// dropped, and so are those whose DateHasPassed reports above 0.
    /// </summary>
    private void RemoveOldChallenges()
    {
        if (challengeList == null)
        {
            Debug.LogError("Challengelist null, can't remove old challenges");
            return;
        }

        int removeCount = 0;

        for(int i = challengeList.challenges.Count - 1; i >= 0; i--)
        {
            Challenge c = challengeList.challenges[i];
            if (c != null)
            {
                if (c.DateHasPassed() > 0)
                {
                    challengeList.challenges.RemoveAt(i);
                    removeCount++;
                }
            }
            else
            {
                challengeList.challenges.RemoveAt(i);
                removeCount++;
            }
        }

        if (Application.isEditor && removeCount > 0)
        {
            Debug.Log("Removed " + removeCount + " challenges");
        }
    }

    /// <summary>
    /// Only ever builds a create-thing challenge, due seven days from now in local time. It picks a
    /// random race, puts a copy of that race's recruit list in random order, and takes the first
    /// type that is buildable in multiplayer and not already targeted by an existing challenge.
    /// </summary>
    private Challenge GenerateChallenge(ChallengeDifficulty tdifficulty)
    {
        ChallengeTypeID tchallengeType;
        //changed to creating one thing
        {
            tchallengeType = ChallengeTypeID.createThing;
        }
        const int daysMin = 7;

        DateTime tdateToBeCompletedWithinHours = DateTime.Now.AddDays(daysMin);

        if (tchallengeType == ChallengeTypeID.createThing)
        {
            //Construct thingType from races

            int tumbIfRaceNr = Mathf.FloorToInt(UnityEngine.Random.Range(0, mg.races.Count - 0.0001f));

            List<ThingType> tThingTypes = new List<ThingType>(mg.races[tumbIfRaceNr].recruitList);
            // Sorting with a comparer that returns random results puts the copy in random order;
            // the race's own recruitList keeps its order.
            tThingTypes.Sort(delegate (ThingType s1, ThingType s2) { return UnityEngine.Random.value.CompareTo(UnityEngine.Random.value); });


            // This fallback type is used when every candidate is either not buildable in
            // multiplayer or already targeted.
            ThingType tchosenThing = mg.thingTypes[1];//default is it's own thing which can't spawn normally = hopefully never triggers 

            foreach (ThingType thingType in tThingTypes)
            {
                if(thingType.isBuildableInMP > 0)
                {
                    if(ChallengeWithThingTypeExists(thingType) <= 0)
                    {
                        tchosenThing = thingType;

                        break;
                    }
                }
            }

            if (tchosenThing != null)
            {
                //Number of things depends on difficulty => easier ones are easier to win with faster units
                //because xp amount is locked (for now)
                int ttargetPrice = general.startGoldMultiplayer * 2;
                int txpReward = xpRewardEasy;
                // Targets scale with multiplayer start gold: easy is start gold + 50, medium is
                // double and hard is four times. For example, with 1000 start gold a hard
                // challenge targets 4000 gold worth of the unit.
                switch (tdifficulty)
                {
                    case ChallengeDifficulty.easy:
                        ttargetPrice = general.startGoldMultiplayer + 50;
                        txpReward = xpRewardEasy; 
                        break;
                    case ChallengeDifficulty.medium:
                        ttargetPrice = general.startGoldMultiplayer * 2;
                        txpReward = xpRewardMedium;
                        break;
                    case ChallengeDifficulty.hard:
                        ttargetPrice = general.startGoldMultiplayer * 4;
                        txpReward = xpRewardHard;
                        break;
                    default:
                        if (Application.isEditor)
                        {
                            Debug.LogError("ChallengeDifficulty not handled: " + tdifficulty);
                        }
                        break;
                }

                // Integer division happens before FloorToInt, and the price is raised to at least
                // 1. For example, 4000 / 150 gives 26 units. The result is then kept between 2 and
                // 200, so a unit priced at 3000 still needs 2.
                int tcount = Mathf.FloorToInt(ttargetPrice / Mathf.Max(1, tchosenThing.prices[0]));
                int margin = 2;
                int maxTargetCount = 200;
                tcount = Mathf.Clamp(tcount, margin, maxTargetCount);

                //Super rare reward have triple xp
                if(UnityEngine.Random.Range(0, 100) <= 10)
                {
                    // Reached when the first roll, 0 to 99, is 10 or less, which is 11 of 100
                    // values. It triples the reward, for example a hard 400 becomes 1200.
                    txpReward *= superRareXPBonus;
                }
                else if(UnityEngine.Random.Range(0, 100) <= 20)//but regular rare, 20% + 10% from super rare
                {
                    // Reached only when the first roll missed and an independent second roll is 20
                    // or less. That is 0.89 × 0.21, about 18.7% overall, and it doubles the
                    // reward.
                    txpReward *= rareXPBonus;
                }

                return new Challenge(0, tcount, tchallengeType, (int)tchosenThing.id, 1, tdifficulty, txpReward, tdateToBeCompletedWithinHours);
            }
        }
        else if (Application.isEditor)
        {
            Debug.LogError("Challengetype not handled: " + tchallengeType);
        }

        return null;
    }

    /// <summary>
    /// currently not registering that there might be a challenge for a unit already in the system, but a different
    /// it is still easy to get challenges for same thing with the same reward
    /// </summary>
    private int ChallengeWithThingTypeExists(ThingType tt)
    {
        if (challengeList == null)
        {
            Debug.LogError("Challengelist null");
            return 0;
        }
        // Both create-thing and win-with-only-unit challenges count as using the type, matched by
        // comparing argument0 with the type's id.
        foreach (Challenge c in challengeList.challenges)
        {
            if (c.challengeType == ChallengeTypeID.createThing
                || c.challengeType == ChallengeTypeID.winVsAIWithOnlyUnit)
            {
                if(c.argument0 == (int)tt.id)
                {
                    return 1;
                }
            }
        }
        return 0;
    }

    //called on thing creation to see if can advance that
    public void CheckChallengesWithCreateThing(Thing t)
    {
        //early outs
        if (challengeList == null
            || t == null
            || t.player != general.locallyControlledPlayer)
        {
            return;
        }
        // Counting happens only in matches without an overworld, with at least two human
        // non-observers at setup, and with the local player on a non-zero setup team. Things
        // belonging to other players are already ignored above.
        if (general.gameMode.hasOverWorld > 0)
        {
            return;
        }
        if(general.humanNonObserversAtMatchSetup <= 1)
        {
            return;
        }
        if (general.locallyControlledPlayer == null || general.locallyControlledPlayer.teamDuringSetup == 0)
        {
            return;
        }

        foreach (Challenge c in challengeList.challenges)
        {
            if(c.challengeType == ChallengeTypeID.createThing)
            {
                // A thing counts toward a challenge for its own type. When it is not a base type,
                // it also counts toward a challenge for its base type's id. Each match adds 1.
                if (t.thingType.id == c.argument0 || (t.thingType.isBaseThingType <= 0 && t.thingType.baseThingType.id == c.argument0))
                {
                    c.IncreaseCount(1, general); 
                }
            }
        }
    }

    /// <summary>
    /// Grants 50 XP for a recorded victory and 20 otherwise, under the same human-count and team
    /// guards as in-match counting. RewardXP then applies its own multiplayer check and clamp.
    /// </summary>
    public void CheckChallengesAtQuitGame()
    {
        //early outs
        if (general.humanNonObserversAtMatchSetup <= 1)
        {
            return;
        }
        if (general.locallyControlledPlayer == null || general.locallyControlledPlayer.teamDuringSetup == 0)
        {
            return;
        }

        if (general.manageMatch.matchFinishResult == FinishResult.victory)
        {
            RewardXP(baseXpForMPWin, localizationManager.dictionary["challenge_won_mp_game"]);
        }
        else
        {
            RewardXP(baseXpForMPLoss, localizationManager.dictionary["challenge_played_mp_game"]);
        }
    }
}

/// <summary>
/// This is a shell used to save both challenges and challengestatus
/// </summary>
[Serializable]
public class ChallengeList
{
    /// <summary>
    /// JsonUtility cannot serialize a bare List as the root, so the list lives inside this object.
    /// It starts empty, so a new instance is ready to fill.
    /// </summary>
    public List<Challenge> challenges = new List<Challenge>();
}
