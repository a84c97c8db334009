/*
 * Loads audio clips from the Resources folder under "sound/" into Sound objects and plays them,
 * either at a world position or as screen-wide sources. Each play instantiates a prefab under one
 * of two container objects; the Sound, volume, loop flag and end buffer are passed to the
 * WorldAudioSource or ScreenAudioSource component on it. Coroutine importers fill the general,
 * per-thing-type and per-ability sounds, advancing the loading bar between batches, and every
 * Sound they create is also recorded in allSounds. Update restarts in-battle music through a
 * countdown that the stop methods reset. Ambient loops and creature voice responses are tracked in
 * fields so a repeat does not restart or overlap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ManageSound : MonoBehaviour
{
    /// <summary>
    /// Sibling components on the same GameObject, fetched in Awake; the play methods read the
    /// settings held by general.
    /// </summary>
    private General general;
    private ManageMatch manageMatch;
    private Net net;
    private GenerateMap generateMap;
    private ManageUI manageUI;
    private ManageContent manageContent;

    /// <summary>
    /// Prefabs instantiated once per played sound; a new copy is made for every call, not reused.
    /// </summary>
    public GameObject prefWorldAudioSource;
    public GameObject prefScreenAudioSource;

    /// <summary>
    /// Containers that new world and screen audio source objects are parented under, found by name
    /// in Awake.
    /// </summary>
    public GameObject worldAudioSources;
    public GameObject screenAudioSources;

    public float uiSoundVolume;
    public float indexOfLastGoodStartingMusic;

    //this prevents creature responses from happening back to back

    private float muteCreatureResponsesUntil = 0;
    /// <summary>
    /// Thing type id of the last creature response; a response for a different type ignores the
    /// mute window.
    /// </summary>
    private int lastThingTypeIDToPlayCreatureResponseFor;

    public Sound circleGetSound;

    public Sound levelWinSound;
    public Sound levelLostSound;
    public Sound createSound;
    public Sound clickSound;
    public Sound selectSound;
    public Sound levelUpSound;
    public Sound textBubbleSound;
    public Sound confirmOrder;
    public Sound techResearched;
    public Sound mainTheme;
    public Sound battleStart;
    public Sound errorSound;
    public Sound walk;
    public Sound treasuryDiscoveredSound;
    public Sound legendaryTreasuryDiscoveredSound;
    public Sound hostilesDiscoveredSound;
    public Sound tokenUpgrade;
    public Sound tokenDowngrade;
    public Sound tokenSelectWorld;
    public Sound tokenEquipWorld;
    public Sound tokenSelectThing;
    public Sound tokenEquipThing;
    public Sound marketTokenBuy;
    public Sound marketTokenSell;
    public Sound openEquipTokenMenu;
    public Sound clickMajor;
    public Sound hover;
    public Sound openNewView;
    public Sound nextPageInMenu;
    public Sound starAppearSound1;
    public Sound starAppearSound2;
    public Sound starAppearSound3;

    public List<Sound> spawnTerrain = new List<Sound>();

    /// <summary>
    /// Keyed by a base thing type's technicalName and rebuilt from scratch by ImportThingSoundSets.
    /// </summary>
    public Dictionary<string, ThingSoundSet> thingSoundSets = new Dictionary<string, ThingSoundSet>();

    public List<Sound> fleshHitFlesh = new List<Sound>();
    public List<Sound> woodHitFlesh = new List<Sound>();
    public List<Sound> metalHitFlesh = new List<Sound>();
    public List<Sound> metalHitWood = new List<Sound>();
    public List<Sound> mineSounds = new List<Sound>();
    public List<Sound> farmSounds = new List<Sound>();

    public List<Sound> hitSounds = new List<Sound>();
    public List<Sound> arrowFlySounds = new List<Sound>();
    public List<Sound> bushHarvestSounds = new List<Sound>();
    /// <summary>
    /// After ImportGeneralSounds runs, farmSounds refers to this same list instance, so a change to
    /// one shows in both.
    /// </summary>
    public List<Sound> chopSounds = new List<Sound>();
    public List<Sound> explosionSounds = new List<Sound>();
    /// <summary>
    /// After ImportGeneralSounds runs, mineSounds refers to this same list instance as chopSounds.
    /// </summary>
    public List<Sound> deathFrogMan = new List<Sound>();
    public List<Sound> deathGenericMonster = new List<Sound>();
    public List<Sound> deathGoblin = new List<Sound>();
    public List<Sound> deathHuman = new List<Sound>();
    public List<Sound> deathMermaid = new List<Sound>();
    public List<Sound> deathSplorchLarge = new List<Sound>();
    public List<Sound> deathSplorchSmall = new List<Sound>();
    public List<Sound> deathUndead = new List<Sound>();

    public List<Sound> magicLaunch = new List<Sound>();
    public List<Sound> magicLaunchNecro = new List<Sound>();
    public List<Sound> magicLaunchWizard = new List<Sound>();
    public List<Sound> magicLaunchDragon = new List<Sound>();
    public List<Sound> magicLaunchFrenzyMage = new List<Sound>();
    public List<Sound> magicLaunchFrog = new List<Sound>();
    public List<Sound> magicLaunchHealer = new List<Sound>();
    public List<Sound> magicLaunchDruid = new List<Sound>();
    public List<Sound> magicHitBurn = new List<Sound>();
    public List<Sound> magicHitFreeze = new List<Sound>();
    public List<Sound> magicHitPoison = new List<Sound>();

    public List<Sound> heal = new List<Sound>();
    public List<Sound> ambientDesert = new List<Sound>();
    public List<Sound> ambientForest = new List<Sound>();
    public List<Sound> ambientLake = new List<Sound>();
    public List<Sound> ambientSnow = new List<Sound>();
    public List<Sound> cash = new List<Sound>();

    /// <summary>
    /// Every Sound built by LoadSound, LoadListOfSound and LoadListOfSoundsAddToOut is appended
    /// here, including ones whose clip failed to load; ResetSoundsDisabledTimers walks this list.
    /// </summary>
    public List<Sound> allSounds = new List<Sound>();
    public List<Sound> music = new List<Sound>();
    public List<Sound> musicFirstSongOptions = new List<Sound>();
    public List<Sound> musicHuman = new List<Sound>();
    public List<Sound> musicOrc = new List<Sound>();
    public List<Sound> musicWizard = new List<Sound>();

    /// <summary>
    /// Holds the looping menu theme; a non-null value makes PlayMainThemeIfNotPlaying return
    /// without starting a second copy.
    /// </summary>
    public ScreenAudioSource mainThemeAudioSource;
    /// <summary>
    /// Current in-game track; Update treats null or not playing as the cue to start another.
    /// </summary>
    public ScreenAudioSource musicAudioSource;

    public AudioListener audioListener;

    public List<Sound> acidHit;
    public List<Sound> boulderLaunch;
    public List<Sound> catapultLaunch;
    public List<Sound> circle_defender_cast;
    public List<Sound> coins;
    public List<Sound> death_circle_defender;
    public List<Sound> death_dragon;
    public List<Sound> death_kraken;
    public List<Sound> death_lizard;
    public List<Sound> death_necromancer;
    public List<Sound> death_spear_man;
    public List<Sound> death_wizard;
    public List<Sound> death_wolf_rider;
    public List<Sound> hammer_hit_flesh;
    public List<Sound> sapling_hit;
    public List<Sound> shield_cast;
    public List<Sound> spider_attack_hit;
    public List<Sound> summoner_cast;
    public List<Sound> war_witch_cast;
    public List<Sound> wolfrider_cast_hit;
    public List<Sound> wolf_rider_cast_launch;
    public List<Sound> wolf_rider_hit;
    public List<Sound> blockAbility;
    public List<Sound> spearHit;
    public List<Sound> moveFootStep;
    public List<Sound> moveWheelsLoop;
    public List<Sound> largeSwordHit;
    public List<Sound> snakeHit;
    public List<Sound> necromancerHit;
    public Sound slowdown;

    private void Awake()
    {
        // GetComponent returns null for any of these missing from this GameObject, and later calls
        // that use them would then throw.
        generateMap = GetComponent<GenerateMap>();
        manageMatch = GetComponent<ManageMatch>();
        net = GetComponent<Net>();
        general = GetComponent<General>();
        manageUI = GetComponent<ManageUI>();
        manageContent = GetComponent<ManageContent>();

        worldAudioSources = GameObject.Find("WorldAudioSources");
        screenAudioSources = GameObject.Find("ScreenAudioSources");
        // Find's result is dereferenced directly, so the scene needs an object with this exact
        // name carrying an AudioListener.
        audioListener = GameObject.Find("AudioListener").GetComponent<AudioListener>();

        ImportGeneralSounds(general);
        uiSoundVolume = 0.4f;
        // Starts the music countdown at one second so the first in-game track is checked for
        // shortly after gameplay begins.
        countDownToPlayNextMusic = 1f;
        indexOfLastGoodStartingMusic = 2;
        spawnSoundsPlayedThisRoundMax = 3;
    }

    /// <summary>
    /// Seconds left before Update checks again whether a new in-game track is needed;
    /// StopInGameMusic sets it to 2 and Update to 3.
    /// </summary>
    private float countDownToPlayNextMusic;

    // Update is called once per frame
    private void Update()
    {
        // The countdown only runs outside the main menu and while matchFinishResult is zero or
        // less, so music is never started from those states.
        if (general.isInMainMenu <= 0 && manageMatch.matchFinishResult <= 0)
        {
            countDownToPlayNextMusic -= Time.deltaTime;
            //only play music not in main menu
            if (general.musicSetting > 0 && countDownToPlayNextMusic <= 0)
            {
                // A destroyed source compares equal to null in Unity, so a track stopped through
                // StopInGameMusic also counts as not playing.
                if (musicAudioSource == null || musicAudioSource.audioSource.isPlaying == false)
                {
                    if (general.viewID == ViewID.battle)
                    {
                        PlayIngameMusic();
                    }
                    // Reset even outside the battle view, so the check repeats at most every three
                    // seconds instead of every frame.
                    countDownToPlayNextMusic = 3;
                }
            }
        }
    }

    /// <summary>
    /// Plays one sound at a map position; a volume of -1 means use the sound's own volume, and it
    /// returns null when sound is off or the sound is null.
    /// </summary>
    public WorldAudioSource PlaySoundInWorld(Sound sound, V2Int posV2, float volume = -1f, int loop = 0)
    {
        if (general.soundSetting == 0 || sound == null)
        {
            return null;
        }

        //volume modifer in editor
        if (volume == -1)
        {
            volume = sound.volume;
        }

        // Settings are on a 0 to 1000 scale: a sound volume of 0.8 with soundSetting 500 plays at
        // 0.4.
        volume *= (general.soundSetting / 1000f);

        // Map positions are integer thousandths of a world unit, so (2500, -1000) becomes (2.5,
        // -1, 0).
        Vector3 posV3 = new Vector3(posV2.x / 1000f, posV2.y / 1000f, 0);

        GameObject newWorldAudioSource = Instantiate(prefWorldAudioSource, posV3, Quaternion.identity);
        newWorldAudioSource.transform.SetParent(worldAudioSources.transform);
        WorldAudioSource worldAudioSource = newWorldAudioSource.GetComponent<WorldAudioSource>();
        worldAudioSource.PlaySound(sound, volume, loop);
        return worldAudioSource;
    }

    /// <summary>
    /// Picks one entry of the list at random and plays it at the position; a null or empty list,
    /// which LoadListOfSound produces for a missing folder, yields null.
    /// </summary>
    public WorldAudioSource PlaySoundInWorldRandom(List<Sound> soundList, V2Int posV2, int loop = 0)
    {
        if (soundList == null)
        {
            return null;
        }

        if (soundList.Count <= 0)
        {
            return null;
        }

        // The int overload of Random.Range excludes the upper bound, so a list of 4 gives an index
        // from 0 to 3; FloorToInt leaves that integer unchanged.
        int randomIndex = Mathf.FloorToInt(Random.Range(0, soundList.Count));

        return PlaySoundInWorld(soundList[randomIndex], posV2, soundList[randomIndex].volume, loop);
    }

    /// <summary>
    /// Plays a sound with no position and returns the new source, or null when blocked by the null
    /// check or the settings.
    /// </summary>
    public ScreenAudioSource PlaySoundOnScreen(Sound sound, int loop = 0, int isMusic = 0, int immuneToCleanAll = 0, float extraBufferAtEnd = 1f)
    {
        if (sound == null)
        {
            return null;
        }

        // Passing a nonzero isMusic skips the sound-setting gate, so music still plays with sound
        // effects turned off.
        if (isMusic <= 0 && general.soundSetting <= 0)
        {
            return null;
        }

        // This gate uses the flag stored on the Sound itself, which LoadSound sets for the main
        // theme; list loaders always store 0.
        if (sound.isMusic > 0 && general.musicSetting <= 0)
        {
            return null;
        }

        float volume = sound.volume;

        if (volume == -1)
        {
            volume = sound.volume;
        }

        // Scaling follows the isMusic argument, not the Sound's flag: with musicSetting 600 and
        // volume 0.7, a music call plays at 0.42.
        if (isMusic == 0)
        {
            volume *= (general.soundSetting / 1000f);
        }
        else
        {
            volume *= (general.musicSetting / 1000f);
        }

        Vector3 position = Vector3.zero;
        GameObject newScreenAudioSource = Instantiate(prefScreenAudioSource, position, Quaternion.identity);
        newScreenAudioSource.transform.SetParent(screenAudioSources.transform);
        ScreenAudioSource screenAudioSource = newScreenAudioSource.GetComponent<ScreenAudioSource>();
        screenAudioSource.PlaySound(sound, volume, loop, extraBufferAtEnd);
        // Set after PlaySound; DestroyAllAudioSourcesExceptMainTheme reads this to decide whether
        // the object survives a clean-up.
        screenAudioSource.immuneToCleanAll = immuneToCleanAll;

        return screenAudioSource;
    }

    /// <summary>
    /// Random counterpart of PlaySoundOnScreen, always with no clean-up immunity and a one-second
    /// end buffer.
    /// </summary>
    public ScreenAudioSource PlaySoundOnScreenRandom(List<Sound> soundList, int loop = 0, int isMusic = 0)
    {
        // Only this random variant checks loadSounds; the direct play methods do not.
        if (general.loadSounds <= 0)
        {
            return null;
        }

        if (soundList == null)
        {
            Debug.LogError("Soundlist missing");
            return null;
        }

        if (soundList.Count <= 0)
        {
            return null;
        }

        //there can be null soundlists if sounds are missing

        int randomIndex = Mathf.FloorToInt(Random.Range(0, soundList.Count));

        return PlaySoundOnScreen(soundList[randomIndex], loop, isMusic, 0, 1f);
    }

    /// <summary>
    /// Coroutine that fills the general UI, combat, ambient and music fields in batches; after each
    /// batch it advances the loading bar and waits two end-of-frame points so the bar can redraw.
    /// </summary>
    public IEnumerator ImportGeneralSounds(General tgeneral)
    {
        if (tgeneral.loadSounds <= 0)
        {
            yield return null;
        }

        circleGetSound = LoadSound("circle_get");

        levelWinSound = LoadSound("level_win", 0.4f);
        levelLostSound = LoadSound("level_lost");
        createSound = LoadSound("create");
        // LoadSound defaults disableDuration to -1, so Max(-1, 0.1) yields 0.1, while any larger
        // stored value is kept.
        createSound.disableDuration = Mathf.Max(createSound.disableDuration, 0.1f);

        //so that the clickSound cant be played back to back
        clickSound = LoadSound("click", .8f);
        clickSound.disableDuration = 0.1f;

        selectSound = LoadSound("select", .4f);
        levelUpSound = LoadSound("level_up", .25f);
        textBubbleSound = LoadSound("text_bubble");
        textBubbleSound.disableDuration = 0.3f;

        confirmOrder = LoadSound("confirm_order");
        techResearched = LoadSound("tech_researched", .3f);
        // Loaded with the music flag set to 1, so PlaySoundOnScreen refuses it when musicSetting
        // is zero or less.
        mainTheme = LoadSound("main_theme", 0.70f, 1, -1);
        battleStart = LoadSound("battle_start");
        errorSound = LoadSound("error");
        walk = LoadSound("walk");
        treasuryDiscoveredSound = LoadSound("treasure_area");
        legendaryTreasuryDiscoveredSound = LoadSound("legendary_treasure_area");
        hostilesDiscoveredSound = LoadSound("hostile_area");
        tokenUpgrade = LoadSound("token_upgrade");
        tokenDowngrade = LoadSound("token_downgrade");
        tokenSelectWorld = LoadSound("token_select_worldtoken");
        tokenEquipWorld = LoadSound("token_equip_worldtoken");
        tokenSelectThing = LoadSound("token_select_creaturetoken");
        tokenEquipThing = LoadSound("token_equip_creaturetoken");
        marketTokenBuy = LoadSound("market_token_buy");
        marketTokenSell = LoadSound("market_token_sell");
        openEquipTokenMenu = LoadSound("token_menu_equip");
        clickMajor = LoadSound("ui_major_click");
        hover = LoadSound("hover", 0.25f);
        hover.disableDuration = 0.1f;
        openNewView = LoadSound("ui_new_view1", 0.7f);
        nextPageInMenu = LoadSound("ui_next_page");

        // LoadListOfSound returns null for a folder with no clips, so any list field filled this
        // way can be null and must be null-checked by callers.
        spawnTerrain = LoadListOfSound("spawn_terrain", 0.1f);

        starAppearSound1 = LoadSound("star_appear_1");
        starAppearSound2 = LoadSound("star_appear_2");
        starAppearSound3 = LoadSound("star_appear_3");

        manageContent.LoadingBarNext();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // The third argument sets disableDuration to 0.3 for every clip in these hit lists.
        fleshHitFlesh = LoadListOfSound("flesh_hit_flesh/", 1f, 0.3f);
        woodHitFlesh = LoadListOfSound("wood_hit_flesh/", 1f, 0.3f);
        metalHitFlesh = LoadListOfSound("metal_hit_flesh/", 1f, 0.3f);
        metalHitWood = LoadListOfSound("metal_hit_wood/", 1.2f, 0.3f);
        blockAbility = LoadListOfSound("block_ability/", 0.8f, 0.3f);
        spearHit = LoadListOfSound("spear_hit/", 1f, 0.3f);
        moveFootStep = LoadListOfSound("move_foot_step/", 1f);
        moveWheelsLoop = LoadListOfSound("move_wheels_loop/", 1f);
        largeSwordHit = LoadListOfSound("large_sword_hit/", 1f, 0.3f);

        snakeHit = LoadListOfSound("snake_hit/", 1f, 0.3f);
        necromancerHit = LoadListOfSound("necromancer_hit/", 1f, 0.3f);
        manageContent.LoadingBarNext();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        arrowFlySounds = LoadListOfSound("arrow_fly/", 1f);
        bushHarvestSounds = LoadListOfSound("bush/");
        // Assigns the same list object rather than a copy, so farm and bush harvest share clips.
        farmSounds = bushHarvestSounds;
        chopSounds = LoadListOfSound("chop/");
        mineSounds = chopSounds;
        explosionSounds = LoadListOfSound("explosion/");
        magicLaunch = LoadListOfSound("magic_launch/");
        magicLaunchNecro = LoadListOfSound("magic_launch_necro/");
        magicLaunchWizard = LoadListOfSound("magic_launch_wizard/", .85f);
        magicLaunchDragon = LoadListOfSound("magic_launch_dragon/");
        magicLaunchFrenzyMage = LoadListOfSound("magic_launch_frenzy_mage/");

        manageContent.LoadingBarNext();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        magicLaunchFrog = LoadListOfSound("magic_launch_frog/");
        magicLaunchHealer = LoadListOfSound("magic_launch_healer/");
        magicLaunchDruid = LoadListOfSound("magic_launch_druid/");
        magicHitFreeze = LoadListOfSound("magic_hit_freeze/");

        deathFrogMan = LoadListOfSound("death_frog_man/");
        deathGenericMonster = LoadListOfSound("death_generic_monster/");
        deathGoblin = LoadListOfSound("death_goblin/");
        deathHuman = LoadListOfSound("death_human/");
        deathMermaid = LoadListOfSound("death_mermaid/");
        deathSplorchLarge = LoadListOfSound("death_splorch_large/");
        deathSplorchSmall = LoadListOfSound("death_splorch_small/");
        deathUndead = LoadListOfSound("death_undead/");

        manageContent.LoadingBarNext();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        heal = LoadListOfSound("heal/", .5f);
        ambientForest = LoadListOfSound("ambient_forest", 0.8f);

        manageContent.LoadingBarNext();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        ambientDesert = LoadListOfSound("ambient_desert");

        manageContent.LoadingBarNext();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        ambientLake = LoadListOfSound("ambient_lake");

        manageContent.LoadingBarNext();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        ambientSnow = LoadListOfSound("ambient_snow");

        manageContent.LoadingBarNext();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        cash = LoadListOfSound("cash");

        manageContent.LoadingBarNext();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // Yielding on StartCoroutine waits for each nested load to finish, so folders 1, 2 and 3
        // are appended in that order to the same list.
        yield return StartCoroutine(LoadListOfSoundsAddToOut("music/human/1", 1f, musicHuman));
        yield return StartCoroutine(LoadListOfSoundsAddToOut("music/human/2", 1f, musicHuman));
        yield return StartCoroutine(LoadListOfSoundsAddToOut("music/human/3", 1f, musicHuman));

        manageContent.LoadingBarNext();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        yield return StartCoroutine(LoadListOfSoundsAddToOut("music/orc/1", 1f, musicOrc));
        yield return StartCoroutine(LoadListOfSoundsAddToOut("music/orc/2", 1f, musicOrc));
        yield return StartCoroutine(LoadListOfSoundsAddToOut("music/orc/3", 1f, musicOrc));

        manageContent.LoadingBarNext();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        yield return StartCoroutine(LoadListOfSoundsAddToOut("music/wizard/1", 1f, musicWizard));
        yield return StartCoroutine(LoadListOfSoundsAddToOut("music/wizard/2", 1f, musicWizard));
        yield return StartCoroutine(LoadListOfSoundsAddToOut("music/wizard/3", 1f, musicWizard));

        manageContent.LoadingBarNext();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        acidHit = LoadListOfSound("acid_hit/");
        boulderLaunch = LoadListOfSound("boulder_launch/");
        catapultLaunch = LoadListOfSound("catapult_launch/");
        hammer_hit_flesh = LoadListOfSound("hammer_hit_flesh/", 1.4f);
        sapling_hit = LoadListOfSound("sapling_hit/", 1.2f);
        wolf_rider_hit = LoadListOfSound("wolf_rider_hit/", 1.2f);

        slowdown = LoadSound("slowdown", .8f);

        death_spear_man = LoadListOfSound("death_spear_man/", 0.6f);
        death_wolf_rider = LoadListOfSound("death_wolf_rider/", 2f);

        yield return null;
    }

    /// <summary>
    /// Builds one ThingSoundSet per base thing type from "thing_sounds/&lt;technicalName&gt;/",
    /// links it back onto the type, and pauses two frames every ten types.
    /// </summary>
    public IEnumerator ImportThingSoundSets(General general)
    {
        // Stores the passed General so this class's later calls use the same instance.
        this.general = general;
        if (general.loadSounds <= 0)
        {
            yield return null;
        }

        // Cleared first because Dictionary.Add throws ArgumentException on an existing key, so a
        // second import would fail without it; two base types with the same technicalName still
        // throw.
        thingSoundSets.Clear();
        int count = 0;
        
        foreach (ThingType tt in manageContent.thingTypes)
        {
            if (tt.isBaseThingType > 0)
            {
                count += 1;
                // The pause happens when the count reaches 10, 20 and so on, before that type's
                // sounds load.
                if (count % 10 == 0)
                {
                    yield return new WaitForEndOfFrame();
                    yield return new WaitForEndOfFrame();
                }
                
                string soundDirPath = "thing_sounds/" + tt.technicalName + "/";
                ThingSoundSet tempTss = new ThingSoundSet(tt.technicalName);
                thingSoundSets.Add(tt.technicalName, tempTss);
                tt.thingSoundSet = tempTss;

                // Clips from the "spawn" folder are stored as the set's ready sounds; each list is
                // null when its folder is empty.
                tempTss.ready = LoadListOfSound(soundDirPath + "spawn/", 0.8f, 1f);
                tempTss.death = LoadListOfSound(soundDirPath + "death/", 0.8f, 1f);
                tempTss.misc = LoadListOfSound(soundDirPath + "misc/", 0.8f, 1f);
                tempTss.selected = LoadListOfSound(soundDirPath + "select/", 1f, 1f);
                tempTss.confirm = LoadListOfSound(soundDirPath + "confirm/", 1f, 1f);

                foreach (Ability ability in tt.abilities)
                {
                    // LoadSound never returns null, so the clip check below is what decides
                    // whether the ability sound exists.
                    Sound tSound = LoadSound(soundDirPath + "ability/" + ability.technicalName);
                    if (tSound != null && tSound.audioClip != null)
                    {
                        tempTss.abilitySelected.Add(ability.technicalName, tSound);
                        if(Application.isEditor){
                            Debug.Log(tt.technicalName + " got ability select sound: " + ability.technicalName);
                        }
                    }
                }
            }
            else
            {
                // Non-base types are logged and skipped, so they get no sound set from this
                // method.
                Debug.LogError("Shouldn't import non basethingtype soundsets");
            }
        }
        yield return null;
    }

    /// <summary>
    /// Coroutine variant of LoadListOfSound that appends to a list supplied by the caller instead
    /// of returning a new one, so repeated calls accumulate clips rather than replace them.
    /// </summary>
    private IEnumerator LoadListOfSoundsAddToOut(string path, float volume, List<Sound> outSounds, float disableDuration = -1)
    {
        if (outSounds == null)
        {
            Debug.LogError("Outsounds null! Make sure list of sounds is created before load");
        }

        //clips
        List<AudioClip> tclips = new List<AudioClip>(Resources.LoadAll<AudioClip>("sound/" + path));

        // Yielding null only waits one frame; execution then continues, so an empty folder still
        // advances the loading bar and adds nothing.
        if (tclips.Count <= 0)
        {
            yield return null;
        }

        manageContent.LoadingBarNext();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        foreach (AudioClip tclip in tclips)
        {
            // Music tracks loaded here get the music flag 0 and the default disableDuration of -1.
            Sound tempSound = new Sound(tclip, volume, 0, disableDuration);
            allSounds.Add(tempSound);
            outSounds.Add(tempSound);
        }
        yield return null;
    }

    /// <summary>
    /// Loads a hit sound and an optional "_cast" sound for each ability that is in use and not
    /// flagged noCastSound.
    /// </summary>
    public IEnumerator ImportAbilitySounds(General general)
    {
        this.general = general;

        if (general.loadSounds <= 0)
        {
            yield return null;
        }
        foreach (Ability ability in manageContent.abilities)
        {
            if (ability.notUsed <= 0)
            {
                if (ability.noCastSound <= 0)
                {
                    Sound tSound = LoadSound("abilities/" + ability.technicalName);
                    if (tSound != null && tSound.audioClip != null)
                    {
                        ability.hitSound = tSound;
                        // Blocks replays for the clip's length, held between 0.5 and 1.5 seconds:
                        // a 2.3 s clip gives 1.5, a 0.2 s clip gives 0.5.
                        ability.hitSound.disableDuration = Mathf.Clamp(tSound.audioClip.length, 0.5f, 1.5f);
                    }
                    else if (Application.isEditor)
                    {
                        // A missing hit sound is only reported in the editor; the ability then
                        // keeps whatever hitSound it already had.
                        Debug.LogError("Ability hit sound missing: " + ability.technicalName);
                    }

                    Sound tSoundCast = LoadSound("abilities/" + ability.technicalName + "_cast");
                    if (tSoundCast != null && tSoundCast.audioClip != null)
                    {
                        ability.optionalCastSound = tSoundCast;
                        // Cast sounds use a narrower window: a 1 s clip gives 0.5, a 0.1 s clip
                        // gives 0.3.
                        ability.optionalCastSound.disableDuration = Mathf.Clamp(tSoundCast.audioClip.length, 0.3f, 0.5f);
                    }
                }
            }
        }
        yield return null;
    }

    /// <summary>
    /// Loads every clip in "sound/&lt;path&gt;" with shared volume and disableDuration, registers
    /// each in allSounds, and returns null rather than an empty list when nothing is found.
    /// </summary>
    private List<Sound> LoadListOfSound(string path, float volume = 1.0f, float disableDuration = -1)
    {
        //clips
        List<AudioClip> tclips = new List<AudioClip>(Resources.LoadAll<AudioClip>("sound/" + path));

        if (tclips.Count <= 0)
        {
            return null;
        }

        List<Sound> tempSounds = new List<Sound>(); //to return
        foreach (AudioClip tclip in tclips)
        {
            Sound tempSound = new Sound(tclip, volume, 0, disableDuration);
            allSounds.Add(tempSound);
            tempSounds.Add(tempSound);
        }

        return tempSounds;
    }

    /// <summary>
    /// Always returns a new Sound; when the resource is missing, Resources.Load gives null and the
    /// Sound holds a null clip, yet it is still added to allSounds.
    /// </summary>
    private Sound LoadSound(string path, float volume = 1.0f, int isMusic = 0, float disableDuration = -1)
    {
        Sound tempSound = new Sound(Resources.Load<AudioClip>("sound/" + path), volume, isMusic, disableDuration);
        allSounds.Add(tempSound);
        return tempSound;
    }

    /// <summary>
    /// Only ambient type 0 is mapped, to the forest list; any other type logs an error and returns
    /// null, which PlaySoundOnScreenRandom then reports as a missing list.
    /// </summary>
    public List<Sound> GetSoundListFromAmbientSoundType(int ambientSoundType)
    {
        if (ambientSoundType == 0)
        {
            return ambientForest;
        }

        Debug.LogError("GetSoundListFromAmbientSoundType: soundTypeNotHandled: " + ambientSoundType);
        return null;
    }

    /// <summary>
    /// Sets disableUntil to -1 on every registered sound, clearing the replay block that
    /// disableDuration values set up.
    /// </summary>
    public void ResetSoundsDisabledTimers()
    {
        for (int x = 0; x < allSounds.Count; x++)
        {
            if (allSounds[x] != null)
            {
                allSounds[x].disableUntil = -1f;
            }
        }
    }

    /// <summary>
    /// Destroys every object tagged "AudioSourceGameObject" except the main theme object and screen
    /// sources flagged immuneToCleanAll.
    /// </summary>
    public void DestroyAllAudioSourcesExceptMainTheme()
    {
        List<GameObject> sources = new List<GameObject>(GameObject.FindGameObjectsWithTag("AudioSourceGameObject"));

        for (int x = 0; x < sources.Count; x++)
        {
            // With no main theme source, every tagged object is checked against the immunity rule.
            if (mainThemeAudioSource == null || sources[x] != mainThemeAudioSource.gameObject)
            {
                ScreenAudioSource sas = sources[x].GetComponent<ScreenAudioSource>();
                if (sas != null)
                {
                    if (sas.immuneToCleanAll <= 0)
                    {
                        Destroy(sources[x]);
                    }
                }
                else
                {
                    // A tagged object without a ScreenAudioSource, such as a world source carrying
                    // that tag, is destroyed unconditionally.
                    Destroy(sources[x]);
                }
            }
        }
    }

    public void StopInGameMusic()
    {
        if (musicAudioSource != null)
        {
            musicAudioSource.audioSource.Stop();
            // Destroy receives the component here, so afterwards the field compares equal to null
            // and Update treats the music as stopped.
            Destroy(musicAudioSource);
        }

        // Gives a two-second gap before Update can start the next track.
        countDownToPlayNextMusic = 2f;
    }

    public void StopIngameAndMenuMusic()
    {
        StopInGameMusic();

        if (mainThemeAudioSource != null)
        {
            // Once destroyed, the field compares equal to null, so PlayMainThemeIfNotPlaying can
            // start the theme again.
            Destroy(mainThemeAudioSource.gameObject);
        }
    }

    public void PlayMainThemeIfNotPlaying()
    {
        if (general != null)
        {
            if ((general.musicSetting > 0) && (general.loadSounds > 0))
            {
                if (mainThemeAudioSource != null)
                {
                    //sound playing if not null
                    return;
                }

                // Loop argument -1, the music flag 1 and immuneToCleanAll 1, so the theme is
                // scaled by musicSetting and survives DestroyAllAudioSourcesExceptMainTheme.
                mainThemeAudioSource = PlaySoundOnScreen(mainTheme, -1, 1, 1);
            }
        }
        else
        {
            Debug.LogWarning("General null");
        }
    }

    /// <summary>
    /// Stops the current track, then picks a race playlist: in battle, the race of another player's
    /// first battle thing; elsewhere, the local player's race; human when nothing matches.
    /// </summary>
    public void PlayIngameMusic()
    {
        if (general.players == null || general.locallyControlledPlayer == null)
        {
            return;
        }

        StopInGameMusic();

        List<Sound> tlist = musicHuman;

        if (general.viewID == ViewID.battle)
        {
            foreach (Player player in general.players)
            {
                if (player != null)
                {
                    if (player.thingsBattle.Count > 0)
                    {
                        // Players whose id is below firstPlayerIdThatsHumanOrAI are skipped.
                        // Example: with a threshold of 1, the local player id 1 and an orc player
                        // id 2 with battle things, id 0 is skipped, id 1 is the local player, and
                        // id 2 selects the orc list.
                        if (player.id >= general.firstPlayerIdThatsHumanOrAI)
                        {
                            if (player != general.locallyControlledPlayer)
                            {
                                int found = 0;
                                foreach (Thing thing in player.thingsBattle)
                                {
                                    // Only the first thing in the list is read; the break and the
                                    // found flag end both loops after it.
                                    tlist = GetRaceMusicList(thing.thingType.raceID);
                                    found = 1;

                                    break;
                                }

                                if (found > 0)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // The player's race id is cast to RaceID; unmapped ids fall back to the human list in
            // GetRaceMusicList.
            tlist = GetRaceMusicList((RaceID)general.locallyControlledPlayer.race.id);
        }

        // Loop 1 and music flag 1; when loadSounds is off this yields null, and Update retries on
        // its three-second countdown.
        musicAudioSource = PlaySoundOnScreenRandom(tlist, 1, 1);
    }

    /// <summary>
    /// Maps human, orc and wizard to their playlists; any other id logs an error and returns the
    /// human list, never null.
    /// </summary>
    private List<Sound> GetRaceMusicList(RaceID tid)
    {
        if (tid == RaceID.human)
        {
            return musicHuman;
        }
        else if (tid == RaceID.orc)
        {
            return musicOrc;
        }
        else if (tid == RaceID.wizard)
        {
            return musicWizard;
        }

        Debug.LogError("RaceID not handled: " + tid);
        return musicHuman;
    }

    public void PlayCantSound()
    {
        PlaySoundOnScreen(errorSound);
    }

    /// <summary>
    /// Keeps one looping ambient source matching the given terrain type; null stops it, a changed
    /// type replaces it, and the same type leaves it playing.
    /// </summary>
    public void PlayAmbientWithTerrainType(TerrainType tt)
    {
        // Saved before overwriting so a call with an unchanged terrain type does not restart the
        // ambient loop.
        TerrainType prev = terrainTypeToPlayAmbientFor;

        terrainTypeToPlayAmbientFor = tt;

        if (tt == null)
        {
            if (ambientAudioSource != null)
            {
                Destroy(ambientAudioSource.gameObject);
            }
        }
        else
        {
            if (tt != prev)
            {
                //ambient sound
                if (ambientAudioSource != null)
                {
                    Destroy(ambientAudioSource.gameObject);
                }

                // Played with the music flag 0, so it needs soundSetting above zero and returns
                // null for ambient types other than 0.
                ambientAudioSource = PlaySoundOnScreenRandom(GetSoundListFromAmbientSoundType(terrainTypeToPlayAmbientFor.ambientSoundType), 1, 0);
            }
        }

        if (ambientAudioSource != null)
        {
            // Overrides the volume set by PlaySoundOnScreen on every call, so an
            // ambientSoundSetting of 250 yields 0.25 even when the terrain is unchanged.
            ambientAudioSource.audioSource.volume = general.ambientSoundSetting / 1000f; //if player changed it in menu
        }
    }

    /// <summary>
    /// Terrain type the current ambient loop was started for; null when ambient is off.
    /// </summary>
    public TerrainType terrainTypeToPlayAmbientFor;
    private ScreenAudioSource ambientAudioSource;

    /// <summary>
    /// Plays a random voice line for a thing type on screen, unless the same type's previous line
    /// is still within its mute window.
    /// </summary>
    public ScreenAudioSource PlayCreatureResponse(ThingType tt, List<Sound> soundList)
    {
        if (general.loadSounds < 0)
        {
            return null;
        }

        if (soundList == null)
        {
            return null;
        }

        if (soundList.Count <= 0)
        {
            return null;
        }

        // Example: a 1.2 s line at appRunTime 10 blocks the same type until 11.2, while a
        // different type plays at once and starts a new window.
        if (muteCreatureResponsesUntil < general.appRunTime || lastThingTypeIDToPlayCreatureResponseFor != tt.id)
        {
            lastThingTypeIDToPlayCreatureResponseFor = tt.id;
            int randomCount = Mathf.FloorToInt(Random.Range(0, soundList.Count));

            Sound tempSound = soundList[randomCount];

            ScreenAudioSource tempSource = PlaySoundOnScreen(tempSound);
            // The window and last type are set even if PlaySoundOnScreen returned null because
            // sound is off.
            muteCreatureResponsesUntil = general.appRunTime + tempSound.audioClip.length;

            return tempSource;
        }

        return null;
    }

    public int spawnSoundsPlayedThisRound;
    public int spawnSoundsPlayedThisRoundMax;
}
