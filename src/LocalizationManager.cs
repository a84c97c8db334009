/*
 * Keeps a table of text keys mapped to display strings, with a parallel table of character limits,
 * and swaps those strings between languages at run time. PopulateLocalizationFromHardCodedPart1
 * and Part2 fill the tables with English phrases and with names read from the content lists of
 * sibling components, all through AddPhrase. Awake lists the .csv files in the streaming-assets
 * Localization folder and picks one, but reads none. SwitchToLocalization then imports the chosen
 * file into the table, copies the translated strings onto the content objects and refreshes the
 * UI. RTags1 to RTags3 fill the #1 to #3 placeholders.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable()]
public class LocalizationManager : MonoBehaviour
{
    /// <summary>
    /// Filled by FindLocalizationOptions with one entry per .csv file in localizationDirectory, in
    /// the order DirectoryInfo.GetFiles returned them. Awake picks the current option from this
    /// list by index, and SwitchToLocalization searches it by a fragment of the file name.
    /// </summary>
    public List<LocalizationOption> localizationOptions = new List<LocalizationOption>();
    /// <summary>
    /// The option whose file Import reads. Awake only selects it; nothing is read until
    /// SwitchToLocalization replaces it and calls Import, so until then the table holds the
    /// hard-coded English texts.
    /// </summary>
    public LocalizationOption currentLocalization;
    /// <summary>
    /// Maps each phrase key, such as "other_score", to the text shown for it. AddPhrase inserts the
    /// English default, Import overwrites the values of keys already present, and
    /// ApplyCurrentLocalization reads it to rename content objects. Most keys are a group word, an
    /// underscore and a suffix.
    /// </summary>
    public Dictionary<string, string> dictionary = new Dictionary<string, string>();
    /// <summary>
    /// AddPhrase adds each key to this table and to dictionary in the same call. The post pass at
    /// the end of PopulateLocalizationFromHardCodedPart2 and ExportLocalizationToCSV index this
    /// table with keys taken from dictionary and rely on that match.
    /// </summary>
    public Dictionary<string, int> charLimitDictionary = new Dictionary<string, int>(); // -1 = not specified
    /// <summary>
    /// Ends in a slash so Import can append a bare file name. Set in Awake before
    /// FindLocalizationOptions opens it.
    /// </summary>
    private string localizationDirectory;

    /// <summary>
    /// Refilled by FindAllLocalizedTexts with the LocalizedText components found on active scene
    /// objects. AddLocalizedTextObjectsToDictionary walks it so each one can push its phrase.
    /// </summary>
    public List<LocalizedText> localizedTexts = new List<LocalizedText>();
    /// <summary>
    /// Counts the tutorial tips registered so far and gives their keys a numeric suffix: the first
    /// tip becomes "tutorial_tips_0" and the tenth "tutorial_tips_9".
    /// </summary>
    private int tutorialTipsAdded;
    /// <summary>
    /// Key part recorded for each resource type when its phrase is registered.
    /// </summary>
    private Dictionary<ResourceType, string> resourceKeyPostfixes = new Dictionary<ResourceType, string>();

    /// <summary>
    /// Sibling components fetched in Awake with GetComponent, so they must sit on the same
    /// GameObject as this manager. csvManager reads and writes the language files. manageContent
    /// owns the content lists whose names are localized. general leads to the map importer, the
    /// token shop and the UI. manageHotKeys holds the hotkey mappings, and tutorialManager receives
    /// the tip count.
    /// </summary>
    private CSVManager csvManager;
    private General general;
    private ManageContent manageContent;
    private ManageHotkeys manageHotKeys;
    private TutorialManager tutorialManager;

    /*
    Localizable textes are added in 3 different ways:
    1. LocalizedText component in any scene object - Scene objects are searched once when the game starts.
    2. Code writing to the text format. They are added once when the game starts.
    3. PushToDictionary directly called from code. Use after changing new texts in a scene.
    */

    void Awake()
    {
        general = GetComponent<General>();
        manageContent = GetComponent<ManageContent>();
        csvManager = GetComponent<CSVManager>();
        manageHotKeys = GetComponent<ManageHotkeys>();
        tutorialManager = GetComponent<TutorialManager>();
        // Must be set before CreateLocalizationOptions, which opens this folder;
        // DirectoryInfo.GetFiles throws if the folder does not exist.
        localizationDirectory = Application.streamingAssetsPath + "/Localization/";
        CreateLocalizationOptions();

        // With three or more language files the third one found becomes current, otherwise the
        // first. Which language that is depends on the order GetFiles returned. Example: files
        // found in the order A, B, C, D give C, while A, B give A.
        if (localizationOptions.Count >= 3)
        {
            currentLocalization = localizationOptions[2];
        }
        else
        {
            // With no .csv file at all the list is empty and this index throws, so at least one
            // language file has to be present.
            currentLocalization = localizationOptions[0];
        }
    }

    /// <summary>
    /// Wrapper that rebuilds localizationOptions from the files on disk.
    /// </summary>
    void CreateLocalizationOptions()
    {
        FindLocalizationOptions();
    }

    /// <summary>
    /// Registers the fixed interface phrases in English after emptying the text table. Keys are a
    /// group word held in keyPostfix plus a suffix, and keyPostfix changes between blocks. The
    /// optional number is the character limit a translation should respect. The tutorial-tip block
    /// also numbers its tips and raises the TutorialManager tip count. dictionary.Add rejects
    /// repeated keys, so adding any of these keys again, here, in Part2 or from a scene text,
    /// throws.
    /// </summary>
    public void PopulateLocalizationFromHardCodedPart1()
    {
        // Empties the text table before this run's keys go in. It has to run before
        // PopulateLocalizationFromHardCodedPart2, or the entries that method adds would be dropped
        // here.
        dictionary.Clear();

        string keyPostfix = "loading";

        // The group word prefixes each key below. "_score" in this block becomes "other_score",
        // while "_score" in the game_end_stats block becomes "game_end_stats_score", so the same
        // suffix under two groups gives two distinct keys.
        keyPostfix = "other";
        // No limit given, so the key is stored with -1. It may get a limit from the post pass at
        // the end of Part2; otherwise one is computed when the table is exported.
        AddPhrase(keyPostfix + "_price_followed_by_resource_amounts", "Price");
        AddPhrase(keyPostfix + "_summoned_by_followed_by_list_of_creatures", "Summoned by");
        AddPhrase(keyPostfix + "_score", "Score");
        AddPhrase(keyPostfix + "_total_score", "Total score");
        AddPhrase(keyPostfix + "_saved", "Saved");
        // The third argument caps the translated length: 25 characters here, against 14 for the
        // English text.
        AddPhrase(keyPostfix + "_progress_saved", "Progress saved", 25);
        AddPhrase(keyPostfix + "_loading", "Loading", 25);
        AddPhrase(keyPostfix + "_loading_done", "Loading done", 25);
        AddPhrase(keyPostfix + "_number_of_circles", "Circles", 15);
        AddPhrase(keyPostfix + "_menu", "Menu", 8);
        AddPhrase(keyPostfix + "_strength", "Strength", 15);
        AddPhrase(keyPostfix + "_not_guarded", "Not Guarded");
        AddPhrase(keyPostfix + "_must_be_close_to_king", "Must be close to your leader", 38);
        AddPhrase(keyPostfix + "_must_be_close_to_any_allied_unit", "Must be close to any allied unit", 45);
        AddPhrase(keyPostfix + "_must_be_close_to_snake_ending", "Must be close to a snake", 38);
        AddPhrase(keyPostfix + "_please_wait_players", "Please wait for other players", 38);
        AddPhrase(keyPostfix + "_please_wait_for_action_to_end", "Please wait until action ends", 38);
        // #1 marks where RTags1 inserts run-time text: RTags1(text, "Knight") gives "Knight can't
        // move". Translations must keep the marker, and Import checks the markers with
        // ValidatePhraseTags.
        AddPhrase(keyPostfix + "_cant_move", "#1 can't move", 38);
        AddPhrase(keyPostfix + "_cant_move_stunned", "#1 can't move because it's stunned", 45);
        AddPhrase(keyPostfix + "_cant_move_rooted", "#1 can't move because it's rooted", 50);
        AddPhrase(keyPostfix + "_cast_spell", "Spell: #1", 15);
        AddPhrase(keyPostfix + "_population_limit_reached", "Can't spawn more things!", 38);
        AddPhrase(keyPostfix + "_surrendering_in_progress", "Surrendering", 25);
        AddPhrase(keyPostfix + "_idle_units_description", "Go to creatures who don't have any plans", 50);
        AddPhrase(keyPostfix + "_tip", "Tip", 10);
        AddPhrase(keyPostfix + "_has_surrendered", "has surrendered", 25);
        AddPhrase(keyPostfix + "_recovering_from_desync", "Loading, this may take a minute", 50);
        AddPhrase(keyPostfix + "_no_map_found", "Could not find the map file: #1", 50);
        AddPhrase(keyPostfix + "_move", "Moving", 15);
        AddPhrase(keyPostfix + "_turn_done", "done", 30);
        AddPhrase(keyPostfix + "_cancel_orders_description", "Cancel all plans for the selected unit", 60);
        AddPhrase(keyPostfix + "_out_of_time", "Out of time!", 50);
        AddPhrase(keyPostfix + "_time_limit_current_setting", "time limit", 50);
        AddPhrase(keyPostfix + "_time_limit_none", "no time limit", 50);
        AddPhrase(keyPostfix + "_time_limit_short_warning", "WARNING, very short turn timer!", 75);
        AddPhrase(keyPostfix + "_not_find_map_editor", "Could not find map editor", 50);
        AddPhrase(keyPostfix + "_launching_map_editor", "Launching map editor...", 50);
        AddPhrase(keyPostfix + "_income_sources", "Income sources", 25);
        AddPhrase(keyPostfix + "_gold_reward", "for victory", 25);
        AddPhrase(keyPostfix + "_loot_from_units", "loot from creatures", 25);
        AddPhrase(keyPostfix + "_gold_from_abilities", "abilities", 25);
        AddPhrase(keyPostfix + "_mined_in_combat", "mined during battle", 25);
        AddPhrase(keyPostfix + "_unmined_gold_got", "unmined gold", 25);
        AddPhrase(keyPostfix + "_reward_bonuses", "Bonuses", 25);
        AddPhrase(keyPostfix + "_early_finish_bonus", "for quick victory (before round #1)", 50);
        AddPhrase(keyPostfix + "_hp_maintained", "for everyone staying above #1% health", 50);
        AddPhrase(keyPostfix + "_gold_gained", "Total income", 25);
        AddPhrase(keyPostfix + "_gold_spent", "Spendings", 25);
        AddPhrase(keyPostfix + "_gold_result", "Result", 25);
        AddPhrase(keyPostfix + "_gold_gained_simple", "+#1 gold", 25);
        AddPhrase(keyPostfix + "_life", "life", 25);
        AddPhrase(keyPostfix + "_max_number_reached", "Maximum number per battle reached! Collect more recruit tokens to increase this limit!", 110);
        AddPhrase(keyPostfix + "_need_more_gold", "Need more gold!", 30);
        // Two placeholders, filled in sequence by RTags2. A translation may move them, but
        // ValidatePhraseTags rejects #2 without #1.
        AddPhrase(keyPostfix + "_waiting_for_creature", "Waiting for player #1 #2", 75);
        AddPhrase(keyPostfix + "_movement_not_finished", "movement not finished", 75);
        AddPhrase(keyPostfix + "_in_air", "in air", 75);
        AddPhrase(keyPostfix + "_movement_retries", "movement retries", 75);
        AddPhrase(keyPostfix + "_target_reached", "target reached", 75);
        AddPhrase(keyPostfix + "_target_not_reached", "target not reached", 75);
        AddPhrase(keyPostfix + "_target_undefined", "target undefined", 75);
        AddPhrase(keyPostfix + "_movement_finished", "movement finished", 75);
        AddPhrase(keyPostfix + "_orders_to_apply", "orders to carry out", 75);
        AddPhrase(keyPostfix + "_shooting_not_finished", "hasn't finished using abilities", 75);
        AddPhrase(keyPostfix + "_shooting_retries", "ability using retries", 75);
        AddPhrase(keyPostfix + "_shooting_applied_ability", "ability", 75);
        AddPhrase(keyPostfix + "_waiting_for_ability", "Waiting for player #1 ability #2", 75);
        AddPhrase(keyPostfix + "_unlocked_start_recruit_x", "Starting recruit option: #1", 120);
        AddPhrase(keyPostfix + "_unlocked_huntable_monster_x", "Huntable monster: #1", 120);
        AddPhrase(keyPostfix + "_unlocked_playable_race_x", "Playable faction: #1", 120);
        AddPhrase(keyPostfix + "_immune", "Immune!", 30);
        AddPhrase(keyPostfix + "_minimum_reached", "minimum", 30);

        // Stats group. Several phrases combine text and placeholders;
        // "stats_selected_thing_is_stunned" needs RTags2 with a name for #1 and a round count for
        // #2.
        keyPostfix = "stats";
        AddPhrase(keyPostfix + "_health", "Health", 20);
        AddPhrase(keyPostfix + "_round_time_unit", "r", 4);
        AddPhrase(keyPostfix + "_degrades_in_seconds", "degrades in", 20);
        AddPhrase(keyPostfix + "_damage", "Damage", 20);
        AddPhrase(keyPostfix + "_moving_active", "Moving", 10);
        AddPhrase(keyPostfix + "_out_of_ability_casts", "Can not cast this any more", 50);
        AddPhrase(keyPostfix + "_casts", "Casts");
        AddPhrase(keyPostfix + "_wait_for_new_round_to_give_orders", "Wait for new round", 75);
        AddPhrase(keyPostfix + "_this_ability_not_targeted", "This ability is used automatically", 75);
        AddPhrase(keyPostfix + "_this_ability_cast_on_melee", "It is cast automatically on each melee attack", 100);
        AddPhrase(keyPostfix + "_build_near_any_unit", "Can be built near any friendly unit", 100);
        AddPhrase(keyPostfix + "_im_king", "I'm #1", 30);
        AddPhrase(keyPostfix + "_im_neutral", "Neutral", 30);
        AddPhrase(keyPostfix + "_selected_thing_is_not_yours", "Can't give orders to other player's creatures", 100);
        AddPhrase(keyPostfix + "_selected_thing_is_stunned", "Can't give orders because #1 is stunned for #2 rounds", 100);
        AddPhrase(keyPostfix + "_instant_projectile", "instant", 10);
        AddPhrase(keyPostfix + "_gold_bounty", "#1 gold for killing", 25);
        AddPhrase(keyPostfix + "_mine_gold_description", "#1: stand on this to gain +#2 gold per round", 75);
        AddPhrase(keyPostfix + "_mine_gold_remaining", "#1 remaining", 50);
        AddPhrase(keyPostfix + "_ability_casts", "Can be cast #1 time(s) in a battle.", 50);
        AddPhrase(keyPostfix + "_ability_casts_capped", "Can be cast #1 time(s) in a battle and never more than #2 times in a single battle.", 110);
        AddPhrase(keyPostfix + "_damage_short", "damage", 15);
        AddPhrase(keyPostfix + "_race_recruits_list", "Creatures", 15);
        AddPhrase(keyPostfix + "_level", "Level", 15);
        AddPhrase(keyPostfix + "_wait_for_ability_cooldown", "Wait #1 rounds", 30);
        AddPhrase(keyPostfix + "_number_of_casts_not_chosen", "Is cast #1 times per round", 40);
        AddPhrase(keyPostfix + "_number_of_casts_choose_min_max", "Can be cast #1 to #2 times per round", 48);
        AddPhrase(keyPostfix + "_passive_income1", "Generates #1 gold every round", 35);
        AddPhrase(keyPostfix + "_abilities", "Abilities", 12);
        AddPhrase(keyPostfix + "_kills", "Has killed", 20);
        AddPhrase(keyPostfix + "_resources_earned_ever", "Total resources obtained", 35);
        AddPhrase(keyPostfix + "_healed_ever_amount", "Total healed", 35);
        AddPhrase(keyPostfix + "_things_spawned_ever_count", "Things spawned", 35);
        AddPhrase(keyPostfix + "_abilities_cast_ever1", "Abilities used: #1 times", 35);
        AddPhrase(keyPostfix + "_damage_to_mounted_units", "#1 extra damage to mounted creatures", 45);
        AddPhrase(keyPostfix + "_damage_to_building", "#1 extra damage to buildings", 45);
        AddPhrase(keyPostfix + "_or", "or", 12);
        AddPhrase(keyPostfix + "_range", "Range", 15);
        AddPhrase(keyPostfix + "_round", "Round", 10);
        AddPhrase(keyPostfix + "_natural_regen", "Health regeneration", 22);
        AddPhrase(keyPostfix + "_ignores_projectiles", "Ignores all projectiles", 35);
        AddPhrase(keyPostfix + "_start_ability_effect", "Starts with: #1", 25);
        AddPhrase(keyPostfix + "_attackers_gain_ability_effect", "Melee attackers are targeted by: #1", 45);
        AddPhrase(keyPostfix + "_starting_hp_factor", "starts at #1", 30);
        AddPhrase(keyPostfix + "_player_name_losses", "#1 losses", 30);
        AddPhrase(keyPostfix + "_give_ammo_explanation_basic", "Destroy this to gain extra casts for abilities.", 75);

        // Round-phase labels, each capped at 20 characters.
        keyPostfix = "phase";
        AddPhrase(keyPostfix + "_give_orders", "Give orders", 20);
        AddPhrase(keyPostfix + "_wait_for_others", "Wait for others", 20);
        AddPhrase(keyPostfix + "_action", "Action", 20);

        keyPostfix = "stats_ongoing";
        AddPhrase(keyPostfix + "_poisoned", "poisoned", 25);
        AddPhrase(keyPostfix + "_ability_effects", "Ability effects");

        keyPostfix = "hotkeys";
        AddPhrase(keyPostfix + "_press_a_key", "Press a key...", 25);
        AddPhrase(keyPostfix + "_removed_overlaping_keys", "These hotkeys were unbound because they were using the same key", 75);
        AddPhrase(keyPostfix + "_hotkey", "Hotkey", 20);
        AddPhrase(keyPostfix + "_hotkey_for_scene_button", "Hotkey: #1", 20);

        keyPostfix = "hotkey_categories";
        // Category phrases are keyed by a number from 0 to 7 instead of a name.
        AddPhrase(keyPostfix + "_0", "Basic creatures", 20);
        AddPhrase(keyPostfix + "_1", "Unit commands", 20);
        AddPhrase(keyPostfix + "_2", "Camera", 20);
        AddPhrase(keyPostfix + "_3", "Menu", 20);
        AddPhrase(keyPostfix + "_4", "Rounds", 20);
        AddPhrase(keyPostfix + "_5", "Mouse", 20);
        AddPhrase(keyPostfix + "_6", "World view", 20);
        AddPhrase(keyPostfix + "_7", "UNDEFINED", 20);

        // Ability-effect descriptions. From "_caster_gains_health" onward they are added without a
        // limit and get one from the export formula.
        keyPostfix = "ability_effects";
        AddPhrase(keyPostfix + "_caster_gains_gold", "gain #1 gold", 20);
        AddPhrase(keyPostfix + "_protects_1", "protects the target from #1 of damage", 50);
        AddPhrase(keyPostfix + "_protects_self_1", "protects yourself from #1 of damage", 50);
        AddPhrase(keyPostfix + "_extra_damage_to", "target takes #1 more damage", 50);
        AddPhrase(keyPostfix + "_extra_damage_to_self", "caster takes #1 more damage", 50);
        AddPhrase(keyPostfix + "_change_damage_1", "increases target's damage by #1", 50);
        AddPhrase(keyPostfix + "_change_damage_self_1", "increases your damage by #1", 50);
        AddPhrase(keyPostfix + "_reduce_damage_1", "decreases target's damage by #1", 50);
        AddPhrase(keyPostfix + "_move_slower_1", "targets move #1 slower", 50);
        AddPhrase(keyPostfix + "_move_faster", "targets move #1 faster", 50);
        AddPhrase(keyPostfix + "_heals_insta_1", "heals #1 health", 50);
        AddPhrase(keyPostfix + "_heals_insta_self_1", "heals #1 health for yourself", 50);
        AddPhrase(keyPostfix + "_heals_per_turn", "heals #1 health at the end of each round", 80);
        AddPhrase(keyPostfix + "_damages_insta_1", "deals #1 damage", 50);
        AddPhrase(keyPostfix + "_damages_per_turn_1", "deals #1 damage at the end of each round", 80);
        AddPhrase(keyPostfix + "_dodge_arrows_chance", "dodge #1 of arrow-like projectiles", 50);
        AddPhrase(keyPostfix + "_jump_over_things", "run towards target point, jumping over any obstacles and attacking them on the way, ignoring walls", 120);
        AddPhrase(keyPostfix + "_fly", "fly towards target point, ignoring all combat", 60);
        AddPhrase(keyPostfix + "_fear", "forces target unit to not act out its plans", 60);
        AddPhrase(keyPostfix + "_fear_2", "except Fear spell", 40);
        AddPhrase(keyPostfix + "_removes_all_negative_ability_effects", "removes all negative spell effects", 60);
        AddPhrase(keyPostfix + "_removes_all_positive_ability_effects", "removes all positive spell effects", 60);
        AddPhrase(keyPostfix + "_removes_poison", "cures poison", 40);
        AddPhrase(keyPostfix + "_effect_duration_on_target", "duration: #1 r", 20);
        AddPhrase(keyPostfix + "_effect_duration_on_target_current", "duration remaining: #1/#2", 25);
        AddPhrase(keyPostfix + "_cooldown", "cooldown", 20);
        AddPhrase(keyPostfix + "_summons_x", "summons #1", 20);
        AddPhrase(keyPostfix + "_stuns_target", "stuns the target", 25);
        AddPhrase(keyPostfix + "_stuns_target_description", "disables all actions", 30);
        AddPhrase(keyPostfix + "_triggers_on_ally_death", "triggers when a friendly unit dies nearby (in approximately #1 tiles)", 90);
        AddPhrase(keyPostfix + "_caster_gains_health", "caster gains up to #1 health");
        AddPhrase(keyPostfix + "_caster_loses_health", "caster loses #1 health");
        AddPhrase(keyPostfix + "_caster_cant_die_from_casting", "cannot be used when it would kill the caster");
        AddPhrase(keyPostfix + "_shoot_angled_arrows", "x#1 projectiles at different angles");
        AddPhrase(keyPostfix + "_max_hp_factor_increase", "health and maximum health are increased by #1% for the duration of the spell");
        AddPhrase(keyPostfix + "_max_hp_factor_decrease", "health and maximum health are decreased by #1% for the duration of the spell");
        AddPhrase(keyPostfix + "_immobilize", "target can't move");
        AddPhrase(keyPostfix + "_cancel_another_ability", "cancels ability #1");
        AddPhrase(keyPostfix + "_apply_on_melee_attacks", "triggers every time this unit attacks in melee");
        AddPhrase(keyPostfix + "_target_loot_multiplier_increase", "target's bounty is increased by #1 gold");
        AddPhrase(keyPostfix + "_target_loot_bonus_cap", "the extra bounty can not exceed #1 gold");
        AddPhrase(keyPostfix + "_invisible", "make target invisible to opponents");
        AddPhrase(keyPostfix + "_invisible_cancelling_explanation", "will be cancelled when attacking or using abilities");
        AddPhrase(keyPostfix + "_invisible_cancelling_explanation_2", "except special movement like charge, fly, etc.");
        AddPhrase(keyPostfix + "_cant_target_zombies", "can't target Zombies");
        AddPhrase(keyPostfix + "_catapult_type_projectile", "shoots over obstacles");
        AddPhrase(keyPostfix + "_choose_number_of_casts", "can be cast 1 to #1 times per round");
        AddPhrase(keyPostfix + "_number_of_casts_per_round", "is cast #1 times per round");

        keyPostfix = "ability_targeting";
        AddPhrase(keyPostfix + "_is_aoe", "affects multiple targets in area of effect");
        AddPhrase(keyPostfix + "_friendly_only", "targets only friendly creatures");
        AddPhrase(keyPostfix + "_friendly_and_hostile", "friendly fire");
        AddPhrase(keyPostfix + "_no_walls", "can't target walls");
        AddPhrase(keyPostfix + "_no_snake_body", "can't target snake body");
        AddPhrase(keyPostfix + "_no_king", "can't target leaders");

        keyPostfix = "battle_log";
        // Up to three placeholders, the case RTags3 handles: RTags3(text, "Orc", "Knight", "5")
        // gives "Orc hit Knight for 5 damage".
        AddPhrase(keyPostfix + "_melee_attack", "#1 hit #2 for #3 damage");
        AddPhrase(keyPostfix + "_a_killed_b", "#1 killed #2");
        AddPhrase(keyPostfix + "_round_n_started", "Round #1");
        AddPhrase(keyPostfix + "_spell_a_casted_by_b_hit_c", "#1 from #2 hit #3");
        AddPhrase(keyPostfix + "_object_a_was_created_for_player_b", "#1 was created for #2");
        AddPhrase(keyPostfix + "_a_takes_damage_from_ability_b", "#1 took damage-over-time from #2");

        // End-of-game statistics. "_level" here carries #1 ("level #1"), unlike "stats_level"
        // above, which is a plain label.
        keyPostfix = "game_end_stats";
        AddPhrase(keyPostfix + "_title_battle", "Battle statistics");
        AddPhrase(keyPostfix + "_title_world", "World statistics");
        AddPhrase(keyPostfix + "_victory", "Victory!", 15);
        AddPhrase(keyPostfix + "_defeat", "Defeat!");
        AddPhrase(keyPostfix + "_quitted", "Quitted!");
        AddPhrase(keyPostfix + "_score", "Score");
        AddPhrase(keyPostfix + "_highscore", "Highscore");
        AddPhrase(keyPostfix + "_total_score", "Total score accumulated");
        AddPhrase(keyPostfix + "_rank", "Rank");
        AddPhrase(keyPostfix + "_difficulty", "Difficulty");
        AddPhrase(keyPostfix + "_stuff_created", "Created");
        AddPhrase(keyPostfix + "_kills", "Kills");
        AddPhrase(keyPostfix + "_gold_title", "Gold sources in battles", 35);
        AddPhrase(keyPostfix + "_gold_mines", "Mining", 25);
        AddPhrase(keyPostfix + "_gold_abilities", "Abilities", 25);
        AddPhrase(keyPostfix + "_gold_kills", "Loot from kills");
        AddPhrase(keyPostfix + "_things_created_per_type", "Created", 25);
        AddPhrase(keyPostfix + "_things_lost_per_type", "Losses", 25);
        AddPhrase(keyPostfix + "_things_killed_per_type", "Kills", 25);
        AddPhrase(keyPostfix + "_things_ability_casts_per_type", "Ability casts", 25);
        AddPhrase(keyPostfix + "_tokens_stats_title", "Tokens", 25);
        AddPhrase(keyPostfix + "_tokens_collected", "Collected", 25);
        AddPhrase(keyPostfix + "_tokens_bought", "Bought", 25);
        AddPhrase(keyPostfix + "_tokens_sold", "Sold", 25);
        AddPhrase(keyPostfix + "_tokens_upgraded", "Upgraded", 25);
        AddPhrase(keyPostfix + "_token_max_level", "Highest level", 25);
        AddPhrase(keyPostfix + "_gold_from_sold_tokens", "Gold from selling tokens", 35);
        AddPhrase(keyPostfix + "_spending_on_market_rerolls", "Spendings on market rerolls", 35);
        AddPhrase(keyPostfix + "_most_expensive_token", "Most expensive token", 25);
        AddPhrase(keyPostfix + "_level", "level #1", 15);
        AddPhrase(keyPostfix + "_quests_title", "Quests", 25);
        AddPhrase(keyPostfix + "_quests_started", "Started", 25);
        AddPhrase(keyPostfix + "_quests_completed", "Completed", 25);
        AddPhrase(keyPostfix + "_extra_lives_from_quests", "Extra lives gained", 25);
        AddPhrase(keyPostfix + "_quest_givers_slain", "Quest givers defeated", 25);
        AddPhrase(keyPostfix + "_gold_from_quests", "Gold from quests", 25);
        AddPhrase(keyPostfix + "_battles_title", "Battles", 25);
        AddPhrase(keyPostfix + "_battles_count", "Fought", 25);
        AddPhrase(keyPostfix + "_days", "Days", 25);
        AddPhrase(keyPostfix + "_days_without_battles_percentage", "Days without battles", 25);
        AddPhrase(keyPostfix + "_battles_survived", "Survived", 25);
        AddPhrase(keyPostfix + "_battles_lost", "Defeats", 25);
        AddPhrase(keyPostfix + "_total_gold_earned", "Total gold earned", 25);
        AddPhrase(keyPostfix + "_victory_basic", "victory", 22);
        AddPhrase(keyPostfix + "_quick_victory", "quick victory", 22);
        AddPhrase(keyPostfix + "_quick_victory_tip", "The battle was won by turn #1", 150);
        AddPhrase(keyPostfix + "_no_losses", "no losses", 22);
        AddPhrase(keyPostfix + "_no_losses_tip", "None of your creatures died during this battle.", 150);
        AddPhrase(keyPostfix + "_ai", "AI");
        AddPhrase(keyPostfix + "_neutral", "neutral");
        AddPhrase(keyPostfix + "_end_of_replay", "End of replay");

        keyPostfix = "ai";
        AddPhrase(keyPostfix + "_offers_surrender", "#1 offers surrender, do you accept?");

        keyPostfix = "unlock_criteria";
        AddPhrase(keyPostfix + "_on_difficulty", "Win a game on #1 difficulty to unlock", 100);
        AddPhrase(keyPostfix + "_win_monster_hunt_type", "Win a game hunting for monster #1", 100);
        AddPhrase(keyPostfix + "_with_starting_recruit", "Win a game with starting recruit #1 to unlock", 100);
        AddPhrase(keyPostfix + "_win_sp_game", "Win a game to unlock", 100);
        AddPhrase(keyPostfix + "_with_race", "Win a game playing as #1 to unlock", 100);

        keyPostfix = "leaders_general";
        AddPhrase(keyPostfix + "_starts_with", "Starts with", 25);
        AddPhrase(keyPostfix + "_random", "Random", 25);

        keyPostfix = "player";
        AddPhrase(keyPostfix + "_power_to_you", "Power to you!");
        AddPhrase(keyPostfix + "_your_score", "Your score");

        // Rank names added without limits; only "_rank" with its #1 placeholder is capped, at 15.
        keyPostfix = "ranks";
        AddPhrase(keyPostfix + "_pumpkin", "Pumpkin");
        AddPhrase(keyPostfix + "_silver", "Silver");
        AddPhrase(keyPostfix + "_gold", "Gold");
        AddPhrase(keyPostfix + "_diamond", "Diamond");
        AddPhrase(keyPostfix + "_sun", "Sun");
        AddPhrase(keyPostfix + "_rank", "Rank: #1", 15);

        keyPostfix = "challenge";
        AddPhrase(keyPostfix + "_completed", "Challenge completed");
        AddPhrase(keyPostfix + "_xp_rewarded", "+#1 experience points rewarded!");
        AddPhrase(keyPostfix + "_won_mp_game", "Victory in multiplayer");
        AddPhrase(keyPostfix + "_played_mp_game", "Played a game in multiplayer");
        AddPhrase(keyPostfix + "_create_thing", "Create: #1");
        AddPhrase(keyPostfix + "_deadline_hours", "Time: #1 hours");
        AddPhrase(keyPostfix + "_deadline_hours_short", "#1 hours");
        AddPhrase(keyPostfix + "_deadline_days", "Time: #1 days");
        AddPhrase(keyPostfix + "_xp_reward", "Reward: +#1 xp");
        AddPhrase(keyPostfix + "_multiplayer_tag", "multiplayer");
        AddPhrase(keyPostfix + "_multiplayer_description", "Multiplayer only");

        keyPostfix = "token_auto_texts";
        AddPhrase(keyPostfix + "_starts_with", "Starting: #1");
        AddPhrase(keyPostfix + "_melee_attacks_cast", "Melee attacks: #1");

        keyPostfix = "world_tutorial";
        AddPhrase(keyPostfix + "_defeat_questgiver_x", "Stop the evil #1 who has been terrorising these lands.");
        AddPhrase(keyPostfix + "_free_lands", "Free any lands that are controlled by monsters.");
        AddPhrase(keyPostfix + "_button_to_battle", "To battle!");
        AddPhrase(keyPostfix + "_tokens_line_1", "Give your creatures magical tokens to make them stronger.");
        AddPhrase(keyPostfix + "_tokens_line_2", "Find the most overpowered combinations.");
        AddPhrase(keyPostfix + "_equip_tokens", "Equip tokens!");
        AddPhrase(keyPostfix + "_farmers_line_1", "Add more workers to your lands to gain more gold after each battle.");
        AddPhrase(keyPostfix + "_got_it", "Got it");
        AddPhrase(keyPostfix + "_manage_farms", "Manage farms");
        AddPhrase(keyPostfix + "_too_strong_circle_1", "Fight easy battles first and leave strong monsters for later, when you have more tokens.");
        AddPhrase(keyPostfix + "_too_strong_circle_2", "The number on each circle shows difficulty.");
        AddPhrase(keyPostfix + "_choose_battles", "Choose battles");
        AddPhrase(keyPostfix + "_circle_attacks_starting_1", "Watch out! The monsters will soon start attacking your lands!");
        AddPhrase(keyPostfix + "_circle_attacks_starting_2", "Clock icons warn you of upcoming attacks.");
        AddPhrase(keyPostfix + "_defend_your_lands_button", "Stay alert!");
        AddPhrase(keyPostfix + "_select_me", "Select me!");
        AddPhrase(keyPostfix + "_move_to_me_on_hostile", "Free this land!");
        AddPhrase(keyPostfix + "_move_to_me_on_hostile_difficulty", "Hard!");
        AddPhrase(keyPostfix + "_move_to_me_on_hostile_difficulty_2", "Impossible!");
        AddPhrase(keyPostfix + "_smith_intro_1", "Using services of the smith is absolutely required to be successful.");
        AddPhrase(keyPostfix + "_smith_intro_2", "He can create almost any type of token.");
        AddPhrase(keyPostfix + "_use_smith_button", "Smithing time!");
        AddPhrase(keyPostfix + "_manage_gold_carefully_1", "Save some gold for buying creatures in next battle.");
        AddPhrase(keyPostfix + "_manage_gold_carefully_2", "Balance the long term investments and daily costs.");

        keyPostfix = "ui";
        // The key is passed whole, so it does not begin with the "ui" group set just above.
        AddPhrase("option_disabled_during_game", "Can't be changed during the game");

        keyPostfix = "leaderboards";
        AddPhrase(keyPostfix + "_top_players_by", "Top players by");
        AddPhrase(keyPostfix + "_stat_name_0", "Pvp rating");
        AddPhrase(keyPostfix + "_stat_description_0", "Player vs player skill rating based on ranked multiplayer battles");
        AddPhrase(keyPostfix + "_stat_name_1", "Pvp wins");
        AddPhrase(keyPostfix + "_stat_description_1", "Number of player vs player games won in ranked mode");
        AddPhrase(keyPostfix + "_stat_name_2", "Quickest Single player victory");
        AddPhrase(keyPostfix + "_stat_description_2", "Minimum number of in-game days to win a single player game on Normal or harder difficulty");
        AddPhrase(keyPostfix + "_stat_name_3", "Co-op wins");
        // Empty English texts are still registered, so the key exists for Import to fill. On
        // export they get a limit of 10, since CeilTo5AndEnlarge(0) is 0 and any result up to 5 is
        // raised to 10.
        AddPhrase(keyPostfix + "_stat_description_3", "");
        AddPhrase(keyPostfix + "_stat_name_4", "Experience");
        AddPhrase(keyPostfix + "_stat_description_4", "");
        AddPhrase(keyPostfix + "_stat_name_5", "Human multiplayer wins");
        AddPhrase(keyPostfix + "_stat_description_5", "Counting in player vs player, co-op, ranked and custom games.");
        AddPhrase(keyPostfix + "_stat_name_6", "Orc multiplayer wins");
        AddPhrase(keyPostfix + "_stat_description_6", "Counting in player vs player, co-op, ranked and custom games.");
        AddPhrase(keyPostfix + "_stat_name_7", "Wizard multiplayer wins");
        AddPhrase(keyPostfix + "_stat_description_7", "Counting in player vs player, co-op, ranked and custom games.");
        AddPhrase(keyPostfix + "_stat_name_8", "Human multiplayer losses");
        AddPhrase(keyPostfix + "_stat_description_8", "Counting in player vs player, co-op, ranked and custom games.");
        AddPhrase(keyPostfix + "_stat_name_9", "Orc multiplayer losses");
        AddPhrase(keyPostfix + "_stat_description_9", "Counting in player vs player, co-op, ranked and custom games.");
        AddPhrase(keyPostfix + "_stat_name_10", "Wizard multiplayer losses");
        AddPhrase(keyPostfix + "_stat_description_10", "Counting in player vs player, co-op, ranked and custom games.");
        AddPhrase(keyPostfix + "_stat_name_11", "Custom game pvp rating");
        AddPhrase(keyPostfix + "_stat_description_11", "Player vs player skill rating based on multiplayer battles in custom games.");
        AddPhrase(keyPostfix + "_stat_name_12", "Pvp losses");
        AddPhrase(keyPostfix + "_stat_description_12", "Number of player vs player games lost in ranked mode");

        keyPostfix = "server";
        AddPhrase(keyPostfix + "_has_quitted", "has left the game");
        AddPhrase(keyPostfix + "_has_joined", "has joined the game");
        AddPhrase(keyPostfix + "_has_been_defeated_with_name", "#1 has been defeated");
        AddPhrase(keyPostfix + "_observer_short", "observer");
        AddPhrase(keyPostfix + "_map_generation_title", "Generating map");
        AddPhrase(keyPostfix + "_no_internet", "No internet");
        AddPhrase(keyPostfix + "_no_internet_try", "Try");
        AddPhrase(keyPostfix + "_no_internet_check_cables", "Checking the network cables, modem, and router");
        AddPhrase(keyPostfix + "_no_internet_check_wifi", "Reconnecting to Wifi");
        AddPhrase(keyPostfix + "_has_paused_the_game", "has paused the game");
        AddPhrase(keyPostfix + "_has_unpaused_the_game", "has unpaused the game");
        AddPhrase(keyPostfix + "_you_disconnected_or_kicked", "You disconnected or were kicked from the game");
        AddPhrase(keyPostfix + "_kick_tooltip", "Kick this player from the game");
        AddPhrase(keyPostfix + "_starting_game", "Starting game in #1");
        AddPhrase(keyPostfix + "_game_had_started", "The game has already started");
        AddPhrase(keyPostfix + "_host_has_left", "The host has left the game");
        AddPhrase(keyPostfix + "_you_disconnected", "You have been disconnected from the game");
        AddPhrase(keyPostfix + "_ping", "Ping");
        AddPhrase(keyPostfix + "_cant_join", "Unable to join this match.");
        AddPhrase(keyPostfix + "_empty_server", "Empty server");
        AddPhrase(keyPostfix + "_auto_quitting_in", "Quitting due to inactivity in #1");
        AddPhrase(keyPostfix + "_auto_quit_description", "Please remain active and don't go away for too long. Inactive players will automatically leave the lobby to make room for other players.");
        AddPhrase(keyPostfix + "_received_resources_from_player", "Received resources from #1:");
        AddPhrase(keyPostfix + "_received_gold_amount", "#1 gold");
        AddPhrase(keyPostfix + "_you_are_rate_limited", "You are sending too many chat messages. Please slow down.");

        keyPostfix = "lobbies";
        AddPhrase(keyPostfix + "_joining_game", "Joining game");
        AddPhrase(keyPostfix + "_steam_joined", "Steam joined");
        AddPhrase(keyPostfix + "_joining_steam", "Joining steam");
        AddPhrase(keyPostfix + "_joining_natt", "Connecting to host");
        AddPhrase(keyPostfix + "_natt_joined", "Connected to host!");
        AddPhrase(keyPostfix + "_creating_game", "Creating game");
        AddPhrase(keyPostfix + "_steam_created", "Steam created");
        AddPhrase(keyPostfix + "_creating_steam", "Creating steam");
        AddPhrase(keyPostfix + "_new_game_mp_game_hosted", "New multiplayer game hosted");
        AddPhrase(keyPostfix + "_find_opponent_player_is_waiting", "#1 is waiting in queue to play multiplayer!");
        AddPhrase(keyPostfix + "_new_game", "New game hosted");
        AddPhrase(keyPostfix + "_everyone_join", "Everyone join");
        AddPhrase(keyPostfix + "_advertised_match_ended", "Previous round finished");
        AddPhrase(keyPostfix + "_finding_opponent", "Finding players...");
        AddPhrase(keyPostfix + "_your_pvp_rating", "Your player-vs-player rating");
        AddPhrase(keyPostfix + "_rating_range", "Accepting players from rating range");
        AddPhrase(keyPostfix + "_finding_distance_not_far", "Looking for players in your region");
        AddPhrase(keyPostfix + "_official_full_in_region", "Looks like servers are full in #1. Please wait or try again in a few minutes.");
        AddPhrase(keyPostfix + "_join_region_warning_title", "Joining game in #1?");
        AddPhrase(keyPostfix + "_join_region_warning_description", "For best performance, play with players in your own region (#1). It's not possible to guarantee good performance when playing over long distances.");
        AddPhrase(keyPostfix + "_waiting_to_connect", "Connecting to players...");
        AddPhrase(keyPostfix + "_starting_game", "Starting game...");
        AddPhrase(keyPostfix + "_your_rank_x", "Your rank: #1");
        AddPhrase(keyPostfix + "_opponent_rank", "Opponent rank: #1");

        // Region names, each capped at 20 characters.
        keyPostfix = "regions";
        AddPhrase(keyPostfix + "_us_east", "US East", 20);
        AddPhrase(keyPostfix + "_us_west", "US West", 20);
        AddPhrase(keyPostfix + "_us", "United States", 20);
        AddPhrase(keyPostfix + "_europe", "Europe", 20);
        AddPhrase(keyPostfix + "_china", "China", 20);
        AddPhrase(keyPostfix + "_southeast_asia", "Southeast Asia", 20);
        AddPhrase(keyPostfix + "_australia", "Australia", 20);
        AddPhrase(keyPostfix + "_south_america", "South America", 20);
        AddPhrase(keyPostfix + "_middle_east", "Middle East", 20);
        AddPhrase(keyPostfix + "_russia", "Russia", 20);

        keyPostfix = "victory";
        AddPhrase(keyPostfix + "_gold", "Collect #1 gold to win");
        AddPhrase(keyPostfix + "_gold_short", "Collect #1 gold");
        AddPhrase(keyPostfix + "_rounds", "Survive by round #1 to win");
        AddPhrase(keyPostfix + "_rounds_short", "Survive by round #1");
        AddPhrase(keyPostfix + "_all_kings", "Defeat all hostile kings to win");
        AddPhrase(keyPostfix + "_or", "or");
        AddPhrase(keyPostfix + "_mine_all_mines_completely", "Mine all mines to win");
        AddPhrase(keyPostfix + "_mine_all_mines", "Control all mines to win");
        AddPhrase(keyPostfix + "_move_leader_to_flag", "Move your leader to the flag");
        AddPhrase(keyPostfix + "_cant_teleport_king_if_this_win_condition", "Teleportation of leaders is not allowed in this battle because the battle can be won by moving your leader to a specific location.");
        AddPhrase(keyPostfix + "_defeat_all_units", "Defeat all hostile creatures");
        AddPhrase(keyPostfix + "_all_hostiles_short", "Defeat all hostiles");

        keyPostfix = "defeat";
        AddPhrase(keyPostfix + "_rounds_short", "must win before round #1");

        // Keys given whole, outside any group; AddPhrase does not care whether a key has a group
        // prefix.
        AddPhrase("titlenarrow_choose_region", "Choose your region");
        AddPhrase("button_send", "Send");
        AddPhrase("dedicated_server_instructions", "At least #1 players are required to start the game.");

        keyPostfix = "tutorial";
        AddPhrase(keyPostfix + "_shift_move_perma_tip", "Hold shift to add multiple move orders");

        keyPostfix = "tutorial_tips";
        // Tips get their keys from a running counter instead of a suffix, so their numbers follow
        // the order of these calls. Inserting a tip in the middle renumbers every later tip, and
        // existing translations stored under those numbers then land on different tips.
        AddTutorialTipPhrase("You are under attack! Buy a few creatures to defend yourself!");
        AddTutorialTipPhrase("End turn to apply the orders");
        AddTutorialTipPhrase("Move your creatures on top of a mine to get resources.");
        AddTutorialTipPhrase("Move around with arrow keys or W, A, S and D.");
        AddTutorialTipPhrase("Move into an enemy creature to attack it. Predict where it will go!");
        AddTutorialTipPhrase("Most creatures have very powerful abilities. Select a creature, then select an ability.");
        AddTutorialTipPhrase("Hold down shift when giving movement orders to create a path.");
        AddTutorialTipPhrase("Try to speed up or slow down the battle using the speed buttons.");
        AddTutorialTipPhrase("Defeat all enemies to win the battle!");
        AddTutorialTipPhrase("Automatic selection of creatures can be turned on and off in settings.");

        keyPostfix = "chat";
        AddPhrase(keyPostfix + "_press_hotkey_to_chat1", "Press #1 to chat");
        AddPhrase(keyPostfix + "_recipents_all", "All");
        AddPhrase(keyPostfix + "_recipents_allies", "Allies");
        AddPhrase(keyPostfix + "_player_joined", "joined chat");
        AddPhrase(keyPostfix + "_player_left", "has left the chat");

        // World-map phrases; only a few of them carry limits, and the rest get theirs from the
        // export formula.
        keyPostfix = "world";
        AddPhrase(keyPostfix + "_lost_battle", "Battle lost!");
        AddPhrase(keyPostfix + "_lives_remaining", "Your leader respawned in a friendly circle. You have #1 lives remaining.");
        AddPhrase(keyPostfix + "_gold_restored_to", "Your gold has been reset to what you had before the battle.");
        AddPhrase(keyPostfix + "_lost_game", "Game over");
        AddPhrase(keyPostfix + "_lost_game_explanation", "You either lost all your lands or ran out of lives.");
        AddPhrase(keyPostfix + "_attacking_in", "Attacking after #1 days");
        AddPhrase(keyPostfix + "_token_count_on_badge", "#1 tokens");
        AddPhrase(keyPostfix + "_day", "Day", 12);
        AddPhrase(keyPostfix + "_lives", "Lives", 12);
        AddPhrase(keyPostfix + "_tokens_value", "Tokens value", 18);
        AddPhrase(keyPostfix + "_total_gold_per_battle", "Gold production", 18);
        AddPhrase(keyPostfix + "_total_gold_per_battle_tooltip", "The lands that you own produce this amount of gold for every battle that you join.", 18);
        AddPhrase(keyPostfix + "_victory_turn_limit", "You have #1 rounds", 20);
        AddPhrase(keyPostfix + "_boss", "Boss");
        AddPhrase(keyPostfix + "_boss_treasure", "Treasure Guard");
        AddPhrase(keyPostfix + "_boss_treasure_legendary", "Legendary Guard");
        AddPhrase(keyPostfix + "_boss_hostile", "Hostile Guard");
        AddPhrase(keyPostfix + "_home_of_questgiver_2", "Home of #1");
        AddPhrase(keyPostfix + "_is_area_guard", "Guarding access to the next area!");
        AddPhrase(keyPostfix + "_circles_surrender", "Dear #1! We have come to you with #2 nearby circles to offer surrender!");
        AddPhrase(keyPostfix + "_rewards_list", "Rewards");
        AddPhrase(keyPostfix + "_treasure_area", "Treasure area");
        AddPhrase(keyPostfix + "_treasure_area_legendary", "Legendary Treasury");
        AddPhrase(keyPostfix + "_hostile_area", "Hostiles");
        AddPhrase(keyPostfix + "_basic_area", "Basic");
        AddPhrase(keyPostfix + "_goal_area", "Final Boss");
        AddPhrase(keyPostfix + "_treasury_discovered", "Treasury discovered!");
        AddPhrase(keyPostfix + "_legendary_treasury_discovered", "Legendary treasury discovered!");
        AddPhrase(keyPostfix + "_hostile_area_discovered", "Hostile area discovered!");
        AddPhrase(keyPostfix + "_battle_end_menu_title_won", "Victory!");
        AddPhrase(keyPostfix + "_battle_end_menu_title_draw", "Draw!");
        AddPhrase(keyPostfix + "_wait_until_moving_stops", "Please wait until movement is finished!");
        AddPhrase(keyPostfix + "_token_x_bought", "Thank you! #1 has been added to your inventory");
        AddPhrase(keyPostfix + "_make_sure_have_token", "Make sure you have the required token in your inventory.");
        AddPhrase(keyPostfix + "_battle_type", "Battle type");
        AddPhrase(keyPostfix + "_circle_production_gold", "#1 workers produce #2 gold per battle");
        AddPhrase(keyPostfix + "_not_enough_gold_to_buy", "Need #1 gold to add another worker");
        AddPhrase(keyPostfix + "_max_level_reached", "Maximum level reached");
        AddPhrase(keyPostfix + "_upgrade_farms_in_village_to_level", "Upgrade farm to level #1");
        AddPhrase(keyPostfix + "_farm_production_current", "Currently producing +#1 gold per battle.");
        AddPhrase(keyPostfix + "_farm_production_will_increase_to", "Upgrade to: +#1 per battle.");
        AddPhrase(keyPostfix + "_terrain_suitability", "Terrain suitability: #1");
        AddPhrase(keyPostfix + "_retry_battle_lore_1", "Oh no! You didn't complete the battle fast enough and the evil #1 has found out about it.");
        AddPhrase(keyPostfix + "_retry_battle_lore_2", "A time manipulation spell will now push you back to the beginning of battle.");
        AddPhrase(keyPostfix + "_cant_end_turn_turn_limit_exceeded", "Battle turn limit is exceeded. Please restart or surrender the battle.");
        AddPhrase(keyPostfix + "_stars_count_and_max", "Stars: #1/#2");
        AddPhrase(keyPostfix + "_stars_tooltip", "Win battles to gain stars. You will gain a free token every time the bar is filled up with stars.");

        // Token texts, all without a limit. On export each limit comes from the English length: a
        // 60-character description gives 60 × 1.2 = 72, rounded up to 75.
        keyPostfix = "tokens";
        AddPhrase(keyPostfix + "_ability_token", "ability token");
        AddPhrase(keyPostfix + "_thing_token", "creature token");
        AddPhrase(keyPostfix + "_world_token", "world token");
        AddPhrase(keyPostfix + "_wrong_tokentype_error_ability", "Only ability tokens can be added here.");
        AddPhrase(keyPostfix + "_wrong_tokentype_error_thing", "Only creature tokens can be added here.");
        AddPhrase(keyPostfix + "_wrong_tokentype_error_world", "Only world tokens can be added here.");
        AddPhrase(keyPostfix + "_wrong_tokentype_error_recruit", "Only recruit tokens can be added here.");
        AddPhrase(keyPostfix + "_disassemble_selected", "Disassemble the selected higher level token to lower level components.");
        AddPhrase(keyPostfix + "_upgrade_description", "Use #1 of the same tokens to craft a more powerful token");
        AddPhrase(keyPostfix + "_find_to_unlock", "You have never owned this token.");
        AddPhrase(keyPostfix + "_found_x_times", "Found #1 times");
        AddPhrase(keyPostfix + "_max_level_reached", "Maximum level reached!");
        AddPhrase(keyPostfix + "_inventory_full", "Inventory is full!");
        AddPhrase(keyPostfix + "_need_to_buy_from_category_to_unlock_category", "Buy something from the #1 category to unlock this");
        AddPhrase(keyPostfix + "_category_locked", "Locked");
        AddPhrase(keyPostfix + "_description_is_mobile", "Use this to give immobile things (like walls) the ability to move around.");
        AddPhrase(keyPostfix + "_description_can_melee_attack", "Use this to give immobile things (like walls) the ability to attack in melee combat.");
        AddPhrase(keyPostfix + "_description_build_near_any_unit", "This will allow your creatures to be spawned adjacent to any friendly creature, not just adjacent your leader.");
        AddPhrase(keyPostfix + "_description_not_mounted", "This will make mounted creatures like knights lose their mounted status. They won't take extra damage from anti-cavalry attacks.");
        AddPhrase(keyPostfix + "_description_not_wall", "Equip this to a wall to make it not count as a wall any longer. This allows you to target it with spells that can't be cast on walls.");
        AddPhrase(keyPostfix + "_description_thing_can_mine", "Use this on a thing or creature that can not mine normally, like walls.");
        AddPhrase(keyPostfix + "_description_thing_speed", "The creature will move faster in battle.");
        AddPhrase(keyPostfix + "_description_thing_movement_range", "The creature will be able to move #1 tile(s) further in battle.");
        AddPhrase(keyPostfix + "_description_thing_price_reduction", "Price of the creature will be reduced by #1 gold.");
        AddPhrase(keyPostfix + "_description_thing_price_add", "Creature price increase: +#1");
        AddPhrase(keyPostfix + "_description_thing_price_add_short", "Creature price: +#1");
        AddPhrase(keyPostfix + "_description_thing_loot_reduction", "The amount of gold opponents get from destroying this creature is reduced by #1.");
        AddPhrase(keyPostfix + "_description_hp_added", "The creature starts with +#1 health points.");
        AddPhrase(keyPostfix + "_description_natural_regen", "The creature's natural health regeneration is increased by +#1 per round.");
        AddPhrase(keyPostfix + "_description_natural_regen_only_out_of_combat", "Note that natural health regeneration only happens when a creature doesn't take any damage for a few turns.");
        AddPhrase(keyPostfix + "_description_damage_added", "Each melee attack deals +#1 damage.");
        AddPhrase(keyPostfix + "_description_no_of_attacks", "The creature attacks +#1 time(s) in melee combat.");
        AddPhrase(keyPostfix + "_description_no_of_attacks_only_attacking", "The maximum number of attacks is carried out only when attacking. The defender retaliates once per each incoming attack.");
        AddPhrase(keyPostfix + "_description_un_spawn_delay_increased", "Use this for creatures that decay automatically. They will last +#1 turn(s) before disappearing.");
        AddPhrase(keyPostfix + "_description_snake_bodies_spawn_max", "Use this for creatures that are snake-like, like the mighty Snake and the Chariot. When you spawn one of these, they will start with +#1 body part(s).");
        AddPhrase(keyPostfix + "_description_hp_factor", "The creature's health points are increased by +#1%");
        AddPhrase(keyPostfix + "_description_damage_deal_factor", "This creature's each melee attack deals +#1% damage.");
        AddPhrase(keyPostfix + "_description_damage_factor_to_mounted", "The creature does +#1% damage in melee combat when attacking creatures that are mounted, like knights.");
        AddPhrase(keyPostfix + "_description_starting_hp_factor", "Use this for creatures that do not start at full health. Their starting health is increased by +#1%.");
        AddPhrase(keyPostfix + "_description_attackers_get_ability_effect", "Whenever this creature is attacked, the attacker will be hit by #1.");
        AddPhrase(keyPostfix + "_description_starts_with_ability_effect", "This creature starts each battle under effect of #1.");
        AddPhrase(keyPostfix + "_description_stun_immune_duration", "When this creature gets stunned, it will become immune to stunning for +#1 turns longer.");
        AddPhrase(keyPostfix + "_description_apply_to_melee_attack_targets", "Cast this ability on every melee attack the creature does.");
        AddPhrase(keyPostfix + "_description_line_pattern", "Cast this ability as a line-pattern, affecting all the tiles between the caster and the target position.");
        AddPhrase(keyPostfix + "_description_choose_no_of_casts", "Each round, you can choose how many times this ability will be cast. The maximum number of casts per round is not unlimited.");
        AddPhrase(keyPostfix + "_description_catapult_projectile", "Make the projectile of a ranged ability fly over things instead of hitting random targets on the way.");
        AddPhrase(keyPostfix + "_description_target_allies_remove", "Give this to an offensive area-of-effect ability to make sure it never damages your creatures or allies.");
        AddPhrase(keyPostfix + "_description_target_always_self_remove", "You can give this to a self-targeted ability, for example a potion. You will be able to cast it on nearby allied creatures.");
        AddPhrase(keyPostfix + "_description_target_may_be_walls_yes", "Give this to an ability that you want to cast on walls but are not allowed to.");
        AddPhrase(keyPostfix + "_description_target_may_be_walls_no", "Give this to a ranged ability that you want to shoot through walls, ignoring them completely.");
        AddPhrase(keyPostfix + "_description_remove_negative", "Remove any negative effects from the targets.");
        AddPhrase(keyPostfix + "_description_remove_poison", "Remove poison from targets.");
        AddPhrase(keyPostfix + "_description_remove_positive", "Remove positive effects from targets.");
        AddPhrase(keyPostfix + "_description_dodge_arrows", "Grants targets the ability to dodge any projectiles for the duration of the ability.");
        AddPhrase(keyPostfix + "_description_skip_turn", "Targets will skip the next turn and will not act out any of their plans.");
        AddPhrase(keyPostfix + "_description_stun", "Targets will be stunned, they will stop all their plans and will not retaliate.");
        AddPhrase(keyPostfix + "_description_teleport_caster", "Caster will be teleported to the target location.");
        AddPhrase(keyPostfix + "_description_make_target_invisible", "Target will become invisible.");
        AddPhrase(keyPostfix + "_description_splash_radius", "Increase area-of-effect of the ability by #1 tile(s).");
        AddPhrase(keyPostfix + "_description_range", "Increase the casting distance of the ability by #1 tile(s),");
        AddPhrase(keyPostfix + "_description_duration_on_target", "Increase the duration of the ability by #1 round(s)");
        AddPhrase(keyPostfix + "_description_arrows", "Increase the number of available casts by #1 per battle.");
        AddPhrase(keyPostfix + "_description_cooldown_decrease", "Decreases cooldown of the ability by #1 rounds, so it can be cast earlier. Useful for abilities that have a cooldown.");
        AddPhrase(keyPostfix + "_description_casts_per_round", "The ability can be cast #1 times each round.");
        AddPhrase(keyPostfix + "_description_multiple_casts_delay_reduction", "Use this for abilities that are being cast multiple times per round. The time between casts is reduced.");
        AddPhrase(keyPostfix + "_description_min_range", "Use this for abilities that have minimum range. The minimum range is reduced by #1 tiles.");
        AddPhrase(keyPostfix + "_description_angled_arrows", "Use this for ranged abilities. It will create duplicate projectiles, each flying near the target position. The number of projectiles is #1.");
        AddPhrase(keyPostfix + "_description_target_hp_gain_instant", "Target gains #1 health.");
        AddPhrase(keyPostfix + "_description_target_damage_instant", "Target takes #1 damage.");
        AddPhrase(keyPostfix + "_description_target_hp_gain_per_turn", "Target gains #1 health per round. Useful for abilities that have a long duration.");
        AddPhrase(keyPostfix + "_description_target_damage_per_turn", "Target takes #1 damage per round. Useful for abilities that have a long duration.");
        AddPhrase(keyPostfix + "_description_caster_hp_gain", "Caster gains #1 health every time they cast it.");
        AddPhrase(keyPostfix + "_description_caster_loses_less_health", "Use this for abilities that damage the caster. Caster loses #1 less health per cast.");
        AddPhrase(keyPostfix + "_description_target_gains_ammo", "The target creature will gain extra casts for abilities. The number of extra casts depends on specific ability and is multiplied by #1x.");
        AddPhrase(keyPostfix + "_description_gain_more_ammo_when_gaining", "Whenever a creature gains extra casts, they will gain #1 extra casts for this ability.");
        AddPhrase(keyPostfix + "_description_cast_if_nearby_ally_death_range", "Whenever an allied creature dies nearby, this ability is activated. The range is approximately #1 tiles.");
        AddPhrase(keyPostfix + "_description_target_damage_factor_increase", "All damage to target is increased by #1%. Useful for abilities that have a long duration.");
        AddPhrase(keyPostfix + "_description_target_damage_factor_decrease", "All damage to target is reduced by #1%. Useful for abilities that have a long duration.");
        AddPhrase(keyPostfix + "_description_target_damage_deal_factor_increase", "Target's melee damage is increased by #1% when the ability is activated. Useful for abilities that have a long duration.");
        AddPhrase(keyPostfix + "_description_target_damage_deal_factor_decrease", "Target's melee damage is reduced by #1% when the ability is activated. Useful for abilities that have a long duration.");
        AddPhrase(keyPostfix + "_description_target_movement_speed_and_range_factor_increase", "Target's movement speed and movement range are increased by #1%. Useful for abilities that have a long duration.");
        AddPhrase(keyPostfix + "_description_target_movement_speed_and_range_factor_decrease", "Target's movement speed and movement range are reduced by #1%. Useful for abilities that have a long duration.");
        AddPhrase(keyPostfix + "_description_target_hp_max_factor_increase", "Target's maximum hp is increased by #1% for the duration of the ability.");
        AddPhrase(keyPostfix + "_description_target_hp_max_factor_decrease", "Target's maximum hp is reduced by #1% for duration of the ability.");
        AddPhrase(keyPostfix + "_description_only_while_ability_is_active", "Ability has to be activated to have the effect.");
        AddPhrase(keyPostfix + "_description_auto_cast", "Auto-cast each round");
        AddPhrase(keyPostfix + "_description_market_rows_added", "Market has +#1 row(s). Each extra row offers more expensive tokens.");
        AddPhrase(keyPostfix + "_description_market_columns_added", "Market has +#1 column(s) and you'll have a greater selection of tokens to choose from.");
        AddPhrase(keyPostfix + "_description_discount_duration_bonus", "Discounts on the market last #1 turn(s) longer.");
        AddPhrase(keyPostfix + "_description_reroll_price_factor", "Re-rolling a row of tokens on the market is #1% cheaper. This replaces all tokens on that row with new random ones.");
        AddPhrase(keyPostfix + "_description_reward_gold_factor", "The gold reward from winning battles is increased by +#1%");
        AddPhrase(keyPostfix + "_description_unmined_gold_bonus_per_mine", "The gold you get from any unmined mines after winning a battle is increased by +#1 per mine.");
        AddPhrase(keyPostfix + "_description_one_reward_token_price_factor", "Battles and quests give +#1% more expensive tokens as the reward.");
        AddPhrase(keyPostfix + "_description_reward_options_count", "There will be +#1 extra options to choose a reward token from whenever you win a battle. Only applies if the battle is big enough to reward any tokens.");
        AddPhrase(keyPostfix + "_description_ai_world_move_cooldown", "The hostile creatures on the world map take +#1 turn(s) longer to move every time they move.");
        AddPhrase(keyPostfix + "_description_recruits_added", "You can recruit +#1 #2 in each battle");
        AddPhrase(keyPostfix + "_description_recruits_added_no_count", "You can recruit #1 in battle");

        keyPostfix = "all_tokens_shop";
        AddPhrase(keyPostfix + "_title_ability", "Ability tokens");
        AddPhrase(keyPostfix + "_title_other", "Other");
    }

    /// <summary>
    /// Registers one tip without a limit and advances two counters together: the local counter that
    /// names the key and the TutorialManager's tip count. Example: with four tips already added,
    /// the next call stores its text under "tutorial_tips_4", tutorialTipsAdded becomes 5 and
    /// numberOfTutorialTips rises by one.
    /// </summary>
    void AddTutorialTipPhrase(string str)
    {
        string keyPostfix = "tutorial_tips";
        AddPhrase(keyPostfix + "_" + tutorialTipsAdded, str);
        tutorialTipsAdded++;
        tutorialManager.numberOfTutorialTips++;
    }

    /// <summary>
    /// The key part of a thing type's phrases: its technical name, except for "a_thing", which
    /// several things share and which would make AddPhrase throw on the duplicate, so those get an
    /// id-based one.
    /// </summary>
    string ThingKeyPostfix(ThingType tt)
    {
        // Example: a type whose technicalName is "a_thing" and whose id is 12 gives "thing_12", so
        // its phrases become "things_thing_12_name" and "things_thing_12_description". Any other
        // type uses its technicalName unchanged.
        return tt.technicalName == "a_thing" ? "thing_" + tt.id : tt.technicalName;
    }

    /* This method should be called once when the game starts. 
     */
    public void PopulateLocalizationFromHardCodedPart2()
    {
        // Registers one group of names and descriptions per content list, then the scene texts,
        // then the remaining menu, power, feedback, credit, key, order, quest and workshop
        // phrases, and finally fills in some missing limits. Each content loop has a twin in
        // ApplyCurrentLocalization that must build the same keys and skip the same entries,
        // because several of those reads use the indexer and throw for unregistered keys.
        // PopulateLocalizationFromHardCodedPart1 must already have run.
        string keyPostfix;

        keyPostfix = "things";
        foreach (ThingType tt in manageContent.thingTypes)
        {
            // Null slots and types still named "A thing" get no phrases. ApplyCurrentLocalization
            // skips the same cases, and ThingKeyPostfix keeps the remaining keys apart.
            if (tt == null || tt.name == "A thing") continue;

            keyPostfix = ThingKeyPostfix(tt);

            // Example: technicalName "knight" gives "things_knight_name" with limit 22 and
            // "things_knight_description" with limit 85.
            AddPhrase("things_" + keyPostfix + "_name", tt.name, 22);
            AddPhrase("things_" + keyPostfix + "_description", tt.description, 85);
        }

        keyPostfix = "terrains";
        foreach (TerrainType tt in manageContent.terrainTypes)
        {
            if (tt == null) continue;

            // Technical name and id are joined with no separator: technicalName "grass" with id 3
            // gives "terrains_grass3_name".
            keyPostfix = tt.technicalName + tt.id;

            AddPhrase("terrains_" + keyPostfix + "_name", tt.name, 20);
        }

        keyPostfix = "player_types";
        foreach (PlayerType pt in manageContent.playerTypes)
        {
            if (pt == null) continue;

            // Player types are keyed by id alone, so id 2 gives "player_types_2_name", and
            // changing an id moves which translation the type receives.
            keyPostfix = "" + pt.id;
            AddPhrase("player_types_" + keyPostfix + "_name", pt.name, 12);
        }

        keyPostfix = "resources";
        foreach (ResourceType resType in manageContent.resourceTypes)
        {
            if (resType == null) continue;

            // The key comes from the display name in lower case: "Gold" gives
            // "resources_gold_name".
            keyPostfix = resType.name.ToLower();
            // The key is remembered per resource object because ApplyCurrentLocalization
            // overwrites resType.name with the translation. Rebuilding the key from the name after
            // a switch would give a key that was never registered.
            resourceKeyPostfixes[resType] = keyPostfix;
            AddPhrase("resources_" + keyPostfix + "_name", resType.name, 8);
        }

        keyPostfix = "leaders";
        foreach (Race race in manageContent.races)
        {
            // Null slots and the race named "GhostRace" are skipped both here and in
            // ApplyCurrentLocalization. The skip tests the display name, while the keys use
            // technicalName.
            if (race == null || race.name == "GhostRace") continue;

            keyPostfix = race.technicalName;
            AddPhrase("leaders_" + keyPostfix + "_name", race.name, 30);
            AddPhrase("leaders_" + keyPostfix + "_description", race.description, 200);
        }

        keyPostfix = "game_modes";
        foreach (GameMode gm in manageContent.gameModes)
        {
            if (gm == null) continue;

            keyPostfix = gm.technicalName;
            AddPhrase("game_modes_" + keyPostfix + "_name", gm.name, 18);
            AddPhrase("game_modes_" + keyPostfix + "_description", gm.description, 160);
        }

        keyPostfix = "map_folders";
        // Map folders come from the map importer rather than manageContent and are keyed by
        // techName.
        foreach (MapFolder mf in general.mapImporter.mpMapFolders)
        {
            if (mf == null) continue;

            keyPostfix = mf.techName;
            AddPhrase("map_folders_" + keyPostfix + "_name", mf.name, 20);
            AddPhrase("map_folders_" + keyPostfix + "_description", mf.description, 250);
        }

        keyPostfix = "difficulty_levels";
        // Difficulty levels have no technical name, so their keys use the list position; the first
        // level is "difficulty_levels_0_name". Reordering aiDifficultyLevels therefore changes
        // which translation each level receives.
        for (int i = 0; i < manageContent.aiDifficultyLevels.Count; i++)
        {
            AIDifficultyLevel diff = manageContent.aiDifficultyLevels[i];

            keyPostfix = "" + i;
            AddPhrase("difficulty_levels_" + keyPostfix + "_name", diff.name, 11);
            AddPhrase("difficulty_levels_" + keyPostfix + "_description", diff.description, 160);
        }

        keyPostfix = "abilities";
        foreach (Ability ab in manageContent.abilities)
        {
            if (ab == null) continue;
            // Abilities still named "Nameless Ability" get no phrase. ApplyCurrentLocalization
            // checks for the key before reading, so these keep their current name.
            if (ab.name == "Nameless Ability") continue;

            keyPostfix = ab.technicalName;


            AddPhrase("abilities_" + keyPostfix, ab.name, 35);
        }

        keyPostfix = "token_types";
        foreach (TokenType tt in manageContent.tokenTypes)
        {
            if (tt == null) continue;
            // Only token types in use that are flagged for localization
            // (hasLocalizedNameAndEpicName above 0) get the two phrases. ApplyCurrentLocalization
            // applies the same three filters.
            if (tt.notUsed > 0) continue;
            if (tt.hasLocalizedNameAndEpicName <= 0) continue;
            keyPostfix = tt.technicalName;
            AddPhrase("token_types_" + keyPostfix, tt.name, 50);

            // The epic name gets its own key by appending "_epic": technicalName "speed" gives
            // "token_types_speed" and "token_types_speed_epic".
            keyPostfix = tt.technicalName + "_epic";
            AddPhrase("token_types_" + keyPostfix, tt.epicName, 50);
        }

        keyPostfix = "questgiver_types";
        foreach (QuestGiverType qgt in manageContent.questGiverTypes)
        {
            if (qgt == null) continue;

            // Here keyPostfix holds the full prefix, group included. Each entry in qGNames adds
            // four phrases indexed by its position: technicalName "orc" with i = 1 gives
            // "questgiver_types_orc_short_name_1", "..._country_1", "..._name_1" and "..._desc_1".
            keyPostfix = "questgiver_types_" + qgt.technicalName;
            for (int i = 0; i < qgt.qGNames.Count; i++)
            {
                QGNames qGName = qgt.qGNames[i];

                AddPhrase(keyPostfix + "_short_name_" + i, qGName.shortName, 12);

                AddPhrase(keyPostfix + "_country_" + i, qGName.countryName, 30);

                AddPhrase(keyPostfix + "_name_" + i, qGName.name, 30);

                AddPhrase(keyPostfix + "_desc_" + i, qGName.description, 75);
            }
        }

        keyPostfix = "token_shop_categories";
        // Shop categories come from the token shop reached through general and are keyed by
        // technicalName with no "_name" suffix.
        foreach (TokenShopCategory tsc in general.allTokensShop.tokenShopCategories)
        {
            if (tsc == null) continue;
            keyPostfix = tsc.technicalName;
            AddPhrase("token_shop_categories_" + keyPostfix, tsc.name, 15);
        }

        keyPostfix = "battle_types";
        foreach (BattleType bt in manageContent.battleTypes)
        {
            if (bt == null) continue;
            keyPostfix = bt.technicalName;
            AddPhrase("battle_types_" + keyPostfix, bt.name, 18);
        }

        keyPostfix = "hotkeys";
        foreach (KeyValuePair<string, HotkeyData> kv in manageHotKeys.keyMappings)
        {
            // Only hotkeys with thingTypeID -1 get their own "hotkeys_" phrase built from the
            // technical name. Hotkeys tied to a thing type get none here; ApplyCurrentLocalization
            // names them from that thing's "things_..._name" phrase.
            if (kv.Value.thingTypeID == -1)
            {
                AddPhrase("hotkeys_" + kv.Value.technicalName, kv.Value.name);
            }
        }


        // Runs right after registration. It rebuilds each terrain key the way the terrain loop
        // above does and logs any that are missing, since ApplyCurrentLocalization later reads
        // these keys without checking.
        keyPostfix = "terrains";
        foreach (TerrainType tt in manageContent.terrainTypes)
        {
            if (tt == null) continue;
            string key = "terrains_" + tt.technicalName + tt.id + "_name";
            if (!dictionary.ContainsKey(key))
            {
                Debug.LogError("Dictionary not containing expected key: " + key);
            }
        }

        keyPostfix = "menus";

        // Scene texts are collected and pushed at this point, after the content loops and before
        // the menus phrases that follow.
        AddLocalizedTextObjectsToDictionary();

        AddPhrase(keyPostfix + "_button_continue", "Continue");
        AddPhrase(keyPostfix + "_default", "Default");
        AddPhrase(keyPostfix + "_option_mouse_keyboard_confine_mouse", "Confine mouse cursor to the game window");
        AddPhrase(keyPostfix + "_option_mouse_keyboard_mouse_scroll_speed", "Mouse scroll speed");
        AddPhrase(keyPostfix + "_option_mouse_keyboard_keyboard_scroll_speed", "Keyboard scroll speed");
        AddPhrase(keyPostfix + "_option_mouse_keyboard_drag_scroll_speed", "Drag scroll speed");
        AddPhrase(keyPostfix + "_option_mouse_keyboard_invert_drag_scroll", "Invert drag scroll");
        AddPhrase(keyPostfix + "_option_mouse_keyboard_invert_mouse_zoom", "Invert mouse zoom");
        AddPhrase(keyPostfix + "_option_gameplay_show_health_bars", "Show health bars");
        AddPhrase(keyPostfix + "_option_gameplay_health_bars_always", "Always");
        AddPhrase(keyPostfix + "_option_gameplay_health_bars_damaged", "Damaged");
        AddPhrase(keyPostfix + "_option_gameplay_health_bars_never", "Never");
        AddPhrase(keyPostfix + "_bonus_starting_resources", "Bonus starting resources");
        AddPhrase(keyPostfix + "_team", "Team");
        AddPhrase(keyPostfix + "_pause", "Pause");
        AddPhrase(keyPostfix + "_pause_end", "Unpause");
        AddPhrase(keyPostfix + "_mirror_map_explanation", "Makes the map symmetrical.");
        AddPhrase(keyPostfix + "_coop_explanation", "All players are in the same team and cooperate to win.");
        AddPhrase(keyPostfix + "_single_player", "Single Player");
        AddPhrase(keyPostfix + "_coop", "Co-op");
        AddPhrase(keyPostfix + "_pvp", "Pvp");
        AddPhrase(keyPostfix + "_auto_refresh_list", "Searching for matches in");
        AddPhrase(keyPostfix + "_auto_refresh_sound", "Matches will be listed below.");

        AddPhrase(keyPostfix + "_different_version_lobby_line", "Different version of the game");

        AddPhrase(keyPostfix + "_player_cap_reached", "This match is full, there is no room for more players");
        AddPhrase(keyPostfix + "_different_version_maybe_restart_steam", "Please restart Steam to make sure you have the latest version.");
        AddPhrase(keyPostfix + "_game_started", "Game has started");
        AddPhrase(keyPostfix + "_match_has_started", "This match has already started");
        AddPhrase(keyPostfix + "_historical_match_open_lobbies_exist", "Start a new game to play or find an open match at the top of the list. This match was started some time ago and can not be joined any longer.");
        AddPhrase(keyPostfix + "_recently_started_matches", "Recently started matches");
        AddPhrase(keyPostfix + "_open_matches", "Open matches");
        AddPhrase(keyPostfix + "_open_matches_currently_empty", "Start a new game to play!");
        AddPhrase(keyPostfix + "_open_matches_history_exists", "All the other matches have already started.");
        AddPhrase(keyPostfix + "_discord_name", "Discord name");
        AddPhrase(keyPostfix + "_wins_count", "Victories: #1");
        AddPhrase(keyPostfix + "_losses_count", "Losses: #1");

        AddPhrase(keyPostfix + "_cant_start_gamemode_needs_player_nr", "This gamemode requires more players");
        AddPhrase(keyPostfix + "_cant_start_everyone_in_same_team_but_not_coop", "Everyone is in the same team. If you want to be in the same team, please turn on Co-op mode");
        AddPhrase(keyPostfix + "_cant_start_yet", "Can not start the game yet. Perhaps some of the players are not ready yet.");
        AddPhrase(keyPostfix + "_cant_start_yet_players_dont_have_ping", "Can not start the game yet. Need to have ping from these players: #1");
        AddPhrase(keyPostfix + "_cant_start_too_many_players", "This map size can not have more than #1 players. Please select a bigger map.");
        AddPhrase(keyPostfix + "_cant_start_everyone_observer", "Can not start the game with only observers");
        AddPhrase(keyPostfix + "_cant_start_in_coop_need_bigger", "A larger map size is required to play co-op with #1 players.");
        AddPhrase(keyPostfix + "_waiting_for_players", "Waiting for players");

        AddPhrase(keyPostfix + "_ally", "Ally");
        AddPhrase(keyPostfix + "_hostile", "Hostile", 12);
        AddPhrase(keyPostfix + "_rating", "Rating");
        AddPhrase(keyPostfix + "_cant_create_folder", "Unable to create #1 directory");

        AddPhrase(keyPostfix + "_tooltip_world_back", "Back to the world");
        AddPhrase(keyPostfix + "_tooltip_world_market", "Buy and sell tokens");
        AddPhrase(keyPostfix + "_tooltip_world_smith", "Order specific tokens to be crafted");
        AddPhrase(keyPostfix + "_tooltip_world_equip", "Assign tokens to your creatures to upgrade them");
        AddPhrase(keyPostfix + "_tooltip_world_quests", "Start new quests to gain epic rewards");
        AddPhrase(keyPostfix + "_tooltip_world_back_to_world", "Back to the world view");
        AddPhrase(keyPostfix + "_tooltip_battle_log", "Battle log");
        AddPhrase(keyPostfix + "_tooltip_battle_log_for_this", "Show battle log with events that affect this thing");

        AddPhrase(keyPostfix + "_invalid_savegame", "Unfortunately this save game can not be loaded. Most likely it is from an older version of the game.");

        AddPhrase(keyPostfix + "_replay_can_not_be_loaded", "Unfortunately this replay can not be loaded");
        AddPhrase(keyPostfix + "_replay_version_missmatch", "It's from a different version of the game");
        AddPhrase(keyPostfix + "_replay_serialization_error", "It's probably from a different version of the game");
        AddPhrase(keyPostfix + "_replay_no_access_error", "Access to the replay file was denied.");
        AddPhrase(keyPostfix + "_cant_start_coop_not_allowed", "Co-op is not allowed in this game mode");
        AddPhrase(keyPostfix + "_different_game_mode_if_coop", "Please choose a different game mode if you want to play co-op");
        AddPhrase(keyPostfix + "_restored_default_hotkeys_1", "Default hotkeys restored!");
        AddPhrase(keyPostfix + "_restored_default_hotkeys_2", "You can now accept or cancel this hotkey configuration.");
        AddPhrase(keyPostfix + "_ask_feedback_submitted_thanks", "Thank you! Your suggestion has been sent to my Discord inbox. If you want to discuss further, please join the discord server.");
        AddPhrase(keyPostfix + "_just_thank_you", "Thank you!");
        AddPhrase(keyPostfix + "_just_thank_you_for_submitting_feedback_on_cheat_prevention", "Thank you for letting us know what happened!");
        AddPhrase(keyPostfix + "_ban_warning", "Multiple breaches like this will result in a permanent online multiplayer ban.");
        AddPhrase(keyPostfix + "_banned_from_leaderboards", "You are banned from appearing in highscores.");
        AddPhrase(keyPostfix + "_banned_from_multiplayer", "You are banned from online multiplayer.");
        AddPhrase(keyPostfix + "_banned_can_sp_and_lan", "You can still play single player and in Local Area Network (LAN).");
        AddPhrase(keyPostfix + "_banned_from_multiplayer_explanation", "The reason for being banned is: #1");
        AddPhrase(keyPostfix + "_reason_hacking", "cheating");
        AddPhrase(keyPostfix + "_reason_unsportsmanship", "unsportsmanlike conduct");
        AddPhrase(keyPostfix + "_banned_until", "The ban lasts until #1");
        AddPhrase(keyPostfix + "_banned_forever", "The ban is permanent.");
        AddPhrase(keyPostfix + "_leaderboard_mode_top", "Top players");
        AddPhrase(keyPostfix + "_leaderboard_mode_top_description", "Show top players");
        AddPhrase(keyPostfix + "_leaderboard_mode_close", "Your ranking", 18);
        AddPhrase(keyPostfix + "_leaderboard_mode_close_description", "Show players that are close to your ranking");
        AddPhrase(keyPostfix + "_sort_by", "Sort by: #1");
        AddPhrase(keyPostfix + "_how_many", "How many?");
        AddPhrase(keyPostfix + "_can_save_in_world_view", "Please save in world view");
        AddPhrase(keyPostfix + "_can_load_in_world_view", "Please load from world view");
        AddPhrase(keyPostfix + "_handicap_dd", "Handicap. Starting resources and income will be multiplied by this. 100% is standard income. Smaller values can be used to make a player weaker.");
        // The empty string and the two literals are joined into one phrase with a #1 placeholder.
        // The double space between the sentences is part of the text.
        AddPhrase(keyPostfix + "_would_you_recommend_description_2", "" +
            "Your total playtime is over #1 hours and you've made good progress so far!" +
            "  Would you recommend Circle Empires Tactics to a friend?");
        AddPhrase(keyPostfix + "_battle_speed_plus", "Speed up the battle");
        AddPhrase(keyPostfix + "_battle_speed_minus", "Slow down the battle");
        AddPhrase(keyPostfix + "_zoom_plus", "Zoom closer");
        AddPhrase(keyPostfix + "_zoom_minus", "Zoom away");
        AddPhrase(keyPostfix + "_autosave", "autosave");
        AddPhrase(keyPostfix + "_ally_colors_description", "All hostile creatures will be red. This makes it easier to understand who is hostile in team games.");
        AddPhrase(keyPostfix + "_advanced_match_settings", "Advanced settings");
        AddPhrase(keyPostfix + "_setting_starting_res", "Starting resources bonus: #1");
        AddPhrase(keyPostfix + "_persons_name_game", "#1's game");
        AddPhrase(keyPostfix + "_equip_tokens_creature_list_title_yours", "Select a creature to upgrade");
        AddPhrase(keyPostfix + "_equip_tokens_creature_list_title_hostile", "Circle guards");
        AddPhrase(keyPostfix + "_creature_tokens_title_player", "Move creature-tokens here to upgrade your #1");
        AddPhrase(keyPostfix + "_creature_tokens_title_hostile", "Creature-tokens that affect the #1");
        AddPhrase(keyPostfix + "_market_reroll_tooltip", "Reroll this market row to potentially get better offers.");
        AddPhrase(keyPostfix + "_not_discovered_label", "Not discovered", 18);
        AddPhrase(keyPostfix + "_dead_label", "Dead", 14);
        AddPhrase(keyPostfix + "_sell_for_x", "Sell for #1", 15);
        AddPhrase(keyPostfix + "_your_reputation", "Your reputation", 20);
        AddPhrase(keyPostfix + "_reputation_cost", "Cost", 15);
        AddPhrase(keyPostfix + "_reputation_points", "reputation", 15);
        AddPhrase(keyPostfix + "_remaining_days", "You have #1 days!", 25);
        AddPhrase(keyPostfix + "_label_started", "Started", 11);
        AddPhrase(keyPostfix + "_label_succeeded", "Succeeded", 11);
        AddPhrase(keyPostfix + "_label_failed", "Failed", 11);
        AddPhrase(keyPostfix + "_tooltip_toggle_tutorial", "Hide or show tutorial tips", 60);
        AddPhrase(keyPostfix + "_tooltip_advanced_tips", "Show advanced tips", 60);
        AddPhrase(keyPostfix + "_tooltip_undo_last_build", "Undo last buying order", 60);
        AddPhrase(keyPostfix + "_tooltip_sell_token_button", "Select one of your tokens, then click sell", 200);
        AddPhrase(keyPostfix + "_message_to_developer", "Message to developer", 21);
        AddPhrase(keyPostfix + "_sell", "Sell", 11);
        AddPhrase(keyPostfix + "_tooltip_ui_scale_setting_too_big", "This would not fit on the screen", 35);
        AddPhrase(keyPostfix + "_inventory_full", "Your inventory is full!", 40);
        AddPhrase(keyPostfix + "_inventory_full_please_sell_or_equip", "Please sell or equip one of your unequipped tokens.", 140);
        AddPhrase(keyPostfix + "_reward_tokens_refunded_because_no_space", "Some of the new tokens were refunded at full price. You received #1 gold.", 400);
        AddPhrase(keyPostfix + "_cant_join_custom_game_while_searching_ranked", "Please cancel ranked game search before joining a custom game.", 400);
        AddPhrase(keyPostfix + "_allies_live_you_live", "Your leader has died. You can continue playing with your existing creatures as long as your allies have at least one living leader.", 350);
        AddPhrase(keyPostfix + "_statistics_tooltip", "Statistics", 200);
        AddPhrase(keyPostfix + "_surrender", "Surrender", 15);
        AddPhrase(keyPostfix + "_quit", "Quit", 15);
        AddPhrase(keyPostfix + "_progress_deleted", "Progress deleted from Steam cloud folder", 250);
        AddPhrase(keyPostfix + "_sort_by_latency", "Sort by network latency", 120);
        AddPhrase(keyPostfix + "_sort_by_mode", "Sort by game mode", 120);
        AddPhrase(keyPostfix + "_sort_by_players", "Sort by number of players", 120);
        AddPhrase(keyPostfix + "_refreshing_lobbylist_in_x_seconds", "Refreshing in #1", 100);
        AddPhrase(keyPostfix + "_you_are_observer", "You are observer", 22);
        AddPhrase(keyPostfix + "_hide_tutorial", "Don't show tips in future", 22);
        AddPhrase(keyPostfix + "_what_level_token_to_smith", "Choose level", 22);
        AddPhrase(keyPostfix + "_no_losses_yet", "No losses");
        AddPhrase(keyPostfix + "_settings_has_been_reset", "Settings have been reset to default");
        AddPhrase(keyPostfix + "_thing_strength_bar", "Strength: #1", 15);
        AddPhrase(keyPostfix + "_tip_equip_one_token_before", "Please equip one token to currently selected creature type before switching to other creatures.", 300);
        AddPhrase(keyPostfix + "_equip_offensive_token_to_friendly_spell", "This token is for offensive abilities.", 100);
        AddPhrase(keyPostfix + "_equip_friendly_token_to_offencive_spell", "This token is for defensive abilities.", 100);
        AddPhrase(keyPostfix + "_sale", "Sale", 100);
        AddPhrase(keyPostfix + "_x_days_duration", "#1 days", 100);
        AddPhrase(keyPostfix + "_in_column_x", "in column #1", 100);
        AddPhrase(keyPostfix + "_not_available_in_beta", "Not available in beta.", 100);

        // Power requests and replies. Several take two placeholders; "_need_more_reputation"
        // carries #1 and #2 and is filled with RTags2.
        keyPostfix = "powers";
        AddPhrase(keyPostfix + "_benefit_description_alter_money", "May I have #1 gold?", 40);
        AddPhrase(keyPostfix + "_benefit_description_alter_lives", "I need an extra life.", 40);
        AddPhrase(keyPostfix + "_benefit_description_alter_reputation", "Please spread the word of my greatness to other deitys (to gain +#1 reputation with each).", 75);
        AddPhrase(keyPostfix + "_benefit_description_reroll_markets", "Could you fill the markets with new tokens?", 40);
        AddPhrase(keyPostfix + "_benefit_description_change_token_level", "I'd like to upgrade a token.", 40);
        AddPhrase(keyPostfix + "_benefit_description_teleport_circle", "Please teleport me closer to you.", 40);
        AddPhrase(keyPostfix + "_benefit_description_control_token_types", "I'm looking for a specific token.", 40);
        AddPhrase(keyPostfix + "_benefit_description_move_and_attack_with_circles", "Help me in a battle!", 40);
        AddPhrase(keyPostfix + "_need_more_reputation", "I'm afraid I can't do this #1. You need at least #2 reputation.", 100);
        AddPhrase(keyPostfix + "_favor_granted", "What you asked for has become the reality: #1", 100);
        AddPhrase(keyPostfix + "_favor_granted_get_token", "#1 has  been summoned to your inventory!", 100);
        AddPhrase(keyPostfix + "_reputation_spent", "You spent #1 reputation.", 100);
        AddPhrase(keyPostfix + "_cant_gain_life_in_one_life_mode", "Can't ask for extra life because One Life Mode was chosen when starting the game.", 200);
        AddPhrase(keyPostfix + "_select_circle_help_world_title", "Select a circle that will help you in next battle", 50);
        AddPhrase(keyPostfix + "_ask_help", "Ask help", 11);
        AddPhrase(keyPostfix + "_select_circle_help_battle", "Shall I send this army to help you in the next battle?", 60);
        AddPhrase(keyPostfix + "_select_circle_help_battle_tip1", "Only one circle can help you at a time.", 60);
        AddPhrase(keyPostfix + "_select_circle_help_battle_tip3", "If all of the helpers die but you win the battle, you will gain any tokens that the helpers were guarding.", 130);
        AddPhrase(keyPostfix + "_select_circle_help_battle_tip4", "They will not fight their own allies.", 45);
        AddPhrase(keyPostfix + "_helps_in_battle", "Agreed to help", 18);
        AddPhrase(keyPostfix + "_cant_do_so_many_times", "I can't do this any more. Perhaps you will find someone else with this power.", 50);
        AddPhrase(keyPostfix + "_uses_count", "#1 remaining", 15);

        // Labels of the message form, each with its own limit.
        keyPostfix = "fb";
        AddPhrase(keyPostfix + "_title_label", "What happened?", 20);
        AddPhrase(keyPostfix + "_title_placeholder", "Summary here", 20);
        AddPhrase(keyPostfix + "_description_label", "What happened, step-by-step? What should have happened?", 50);
        AddPhrase(keyPostfix + "_description_placeholder", "Description", 20);
        AddPhrase(keyPostfix + "_send_message", "Send message", 22);
        AddPhrase(keyPostfix + "_screenshot_subtitle", "I will see this message (but bigger)", 50);

        // Credit headings; the role titles are each capped at 40 characters.
        keyPostfix = "credits";
        AddPhrase(keyPostfix + "_development_concept_game_design", "Development and game design");
        AddPhrase(keyPostfix + "_graphics", "Graphics");
        AddPhrase(keyPostfix + "_sound_design", "Sound Design");
        AddPhrase(keyPostfix + "_music_design", "Music");
        AddPhrase(keyPostfix + "_special_thanks", "Special Thanks");
        AddPhrase(keyPostfix + "_credits_jaldario_and_if", "Previous Circle Empires games co-production and visual design");
        AddPhrase(keyPostfix + "_ceo", "CEO", 40);
        AddPhrase(keyPostfix + "_sales_director", "Sales Director", 40);
        AddPhrase(keyPostfix + "_business_development_director", "Business Development Director", 40);
        AddPhrase(keyPostfix + "_producer", "Producer", 40);
        AddPhrase(keyPostfix + "_associate_producer", "Associate Producer", 40);
        AddPhrase(keyPostfix + "_head_of_marketing", "Head of Marketing", 40);
        AddPhrase(keyPostfix + "_senior_pr_manager", "Senior PR Manager", 40);
        AddPhrase(keyPostfix + "_production_assistants", "Production Assistants", 40);
        AddPhrase(keyPostfix + "_communication_assistant", "Communication Assistant", 40);
        AddPhrase(keyPostfix + "_financial_assistant", "Financial Assistant", 40);
        AddPhrase(keyPostfix + "_art_director", "Art Director", 40);
        AddPhrase(keyPostfix + "_marketing_manager", "Marketing Manager", 40);
        AddPhrase(keyPostfix + "_publicity_and_influencer_manager", "Publicity & Influencer Manager", 40);
        AddPhrase(keyPostfix + "_community_manager", "Community Manager", 40);
        AddPhrase(keyPostfix + "_junior_product_manager", "Junior Product Manager", 40);
        AddPhrase(keyPostfix + "_marketing_assistants", "Marketing Assistants", 40);
        AddPhrase(keyPostfix + "_localization", "Localization", 40);
        AddPhrase(keyPostfix + "_quality_assurance", "Quality Assurance", 40);

        // Key names registered without limits, so the export computes them: "F12" (3 characters)
        // gives 5, which is raised to 10.
        keyPostfix = "key";
        AddPhrase(keyPostfix + "_escape", "Escape");
        AddPhrase(keyPostfix + "_enter", "Enter");
        AddPhrase(keyPostfix + "_space", "Space");
        AddPhrase(keyPostfix + "_control", "Control");
        AddPhrase(keyPostfix + "_alt", "Alt");
        AddPhrase(keyPostfix + "_w", "W");
        AddPhrase(keyPostfix + "_a", "A");
        AddPhrase(keyPostfix + "_s", "S");
        AddPhrase(keyPostfix + "_d", "D");
        AddPhrase(keyPostfix + "_q", "Q");
        AddPhrase(keyPostfix + "_e", "E");
        AddPhrase(keyPostfix + "_f1", "F1");
        AddPhrase(keyPostfix + "_f2", "F2");
        AddPhrase(keyPostfix + "_f3", "F3");
        AddPhrase(keyPostfix + "_f4", "F4");
        AddPhrase(keyPostfix + "_f5", "F5");
        AddPhrase(keyPostfix + "_f6", "F6");
        AddPhrase(keyPostfix + "_f7", "F7");
        AddPhrase(keyPostfix + "_f8", "F8");
        AddPhrase(keyPostfix + "_f9", "F9");
        AddPhrase(keyPostfix + "_f10", "F10");
        AddPhrase(keyPostfix + "_f11", "F11");
        AddPhrase(keyPostfix + "_f12", "F12");

        // Steps of the round order, each with its own limit. Long explanations get large ones,
        // such as 290 for "_units_move_overlap".
        keyPostfix = "order";
        AddPhrase(keyPostfix + "_new_round", "New round", 60);
        AddPhrase(keyPostfix + "_bought_created", "Bought creatures are created", 60);
        AddPhrase(keyPostfix + "_bought_overlap", "The player who joined the game first will get the spot in case of overlapping locations for bought creatures.", 130);
        AddPhrase(keyPostfix + "_regen", "Creatures regenerate health if they didn't take damage last round or have special health regeneration property.", 90);
        AddPhrase(keyPostfix + "_over_time_effects", "Effects over time are applied (Fireball)", 60);
        AddPhrase(keyPostfix + "_passive_income", "Passive income is generated (Leaders)", 60);
        AddPhrase(keyPostfix + "_autocast", "Autocast abilities (Healer)", 60);
        AddPhrase(keyPostfix + "_each_frame", "Each game frame", 60);
        AddPhrase(keyPostfix + "_arrows_move", "Previously existing arrows move and hit targets, dealing damage and applying spell effects.", 120);
        AddPhrase(keyPostfix + "_spells_that_cancel_orders", "Spells that mess with opponent's orders are applied (Fear)", 80);
        AddPhrase(keyPostfix + "_self_targeted_spells", "Self-targeting spells are cast (Defend)", 80);
        AddPhrase(keyPostfix + "_instant_spells", "Instant cast spells are cast", 60);
        AddPhrase(keyPostfix + "_damage_and_heal_spells", "All damage and healing spells are applied.", 60);
        AddPhrase(keyPostfix + "_list_wall_spawning", "Summoned walls are queued to be spawned later.", 50);
        AddPhrase(keyPostfix + "_units_move", "Creatures start moving", 60);
        AddPhrase(keyPostfix + "_units_move_overlap", "When two creatures try to move to same place, the one with the higher movement range gets the spot. If movement ranges are equal, the leader gets the spot. If they are both leaders, the player who joined the game first gets the spot.", 290);
        AddPhrase(keyPostfix + "_melee_attacks", "Melee attacks happen", 60);
        AddPhrase(keyPostfix + "_units_die", "Now creatures check if they are dead. Nobody has died so far.", 80);
        AddPhrase(keyPostfix + "_units_remove_excess_hp", "Creatures maximum health cap is now applied. Health may have exceeded the maximum due to abilities.", 120);
        AddPhrase(keyPostfix + "_loot", "Resources for killing things are gained", 50);
        AddPhrase(keyPostfix + "_new_things_from_list", "New creatures and walls spawn", 60);
        AddPhrase(keyPostfix + "_new_mines", "New mines spawn", 60);
        AddPhrase(keyPostfix + "_new_arrows", "New arrows spawn", 60);
        AddPhrase(keyPostfix + "_end_of_action", "End of action phase", 60);
        AddPhrase(keyPostfix + "_mining", "Mining", 60);
        AddPhrase(keyPostfix + "_spells_out_of_duration", "Spell effects run out of duration and are removed (Ensnare)", 80);
        AddPhrase(keyPostfix + "_unspawn", "Summoned things disappear when out of time (Ice wall)");

        // Quest messages; the longer lore lines get limits of 150 to 300.
        keyPostfix = "quests";
        AddPhrase(keyPostfix + "_completed_message", "Quest complete", 20);
        AddPhrase(keyPostfix + "_unlocked_questgiver", "You have found new quests from #1", 50);
        AddPhrase(keyPostfix + "_killed_questgiver", "#1 has died!", 25);
        AddPhrase(keyPostfix + "_questgiver_dead", "dead", 9);
        AddPhrase(keyPostfix + "_need_more_rep_title", "Need #1 reputation to unlock", 36);
        AddPhrase(keyPostfix + "_list_title", "Quests", 38);
        AddPhrase(keyPostfix + "_come_back_later", "No quests available, come back later", 38);
        AddPhrase(keyPostfix + "_need_more_rep_to_trade", "I'm sorry but we are not interested. Find a way to prove yourself worthy first.", 300);
        AddPhrase(keyPostfix + "_greetings_from_x", "You are about to break into the free lands of #1!", 150);
        AddPhrase(keyPostfix + "_greeting_trade", "We are happy to trade with you and work towards our common goals!", 150);
        AddPhrase(keyPostfix + "_greeting_threat", "However, if you threaten our national security, you will face the maximum severity of our justified reaction.", 200);

        keyPostfix = "quest_objectives";
        AddPhrase(keyPostfix + "_kill_things_of_type", "#1 of the creature called #2 must be destroyed");
        AddPhrase(keyPostfix + "_name_kill_things_of_type", "Kill #1x #2", 60);
        AddPhrase(keyPostfix + "_bring_token_x_level_y", "Give me a #1 which is level #2 or higher", 60);
        AddPhrase(keyPostfix + "_bring_token_x_level_y_token", "Give me a #1 token which is level #2 or higher", 60);

        // Phrases of the workshop upload, the pause menu, the local IP chat line and the series score.
        AddPhrase("workshop_creating", "Creating the workshop item", 35);
        AddPhrase("workshop_creating_failed", "Creating the workshop item failed", 40);
        AddPhrase("workshop_saving_local", "Saving the map", 20);
        AddPhrase("workshop_saving_local_failed", "Saving the map failed", 30);
        AddPhrase("workshop_uploading", "Uploading the map to the workshop", 40);
        AddPhrase("workshop_upload_progress", "Status: #1 (#2 bytes)", 30);
        AddPhrase("workshop_upload_success", "The map was uploaded to the workshop", 45);
        AddPhrase("workshop_upload_failed", "Uploading the map failed", 30);
        AddPhrase("workshop_result", "Result: #1", 15);
        AddPhrase("workshop_updating_existing", "Updating workshop item #1", 30);
        AddPhrase("workshop_steam_not_initialized", "Steam is not running: the map can't be uploaded", 60);
        AddPhrase("workshop_no_map", "There is no map to upload", 30);
        AddPhrase("workshop_local_save_failed_cant_upload", "The map could not be saved so it can't be uploaded", 60);
        AddPhrase("workshop_invalid_map_name", "Invalid map name: #1", 25);
        AddPhrase("workshop_current_item_null", "No workshop item to upload", 35);
        AddPhrase("workshop_map_folder_not_exist", "The map folder does not exist", 35);
        AddPhrase("titlenarrow_pause", "Paused", 10);
        AddPhrase("label_local_ip", "Local IP", 10);
        AddPhrase("menus_series_title_score", "Score", 10);
        AddPhrase("menus_series_title_points_to_win", "#1 points to win", 20);

        // Post pass over every registered phrase. Entries still at -1 may get a limit based on the
        // part of the key from the first underscore on. Writing to charLimitDictionary while
        // enumerating dictionary is allowed because they are separate collections.
        foreach (KeyValuePair<string, string> kv in dictionary)
        {
            // Indexing charLimitDictionary with a key from dictionary relies on AddPhrase having
            // put the key in both tables.
            if (charLimitDictionary[kv.Key] == -1)
            {
                // Needs an underscore after position 0; keys with none, or with one at the very
                // start, keep -1.
                int underscoreIndex = kv.Key.IndexOf("_");
                if (underscoreIndex > 0)
                {
                    string ending = kv.Key.Substring(underscoreIndex);

                    if (ending == "title")
                    {
                        charLimitDictionary[kv.Key] = 25;
                    }


                    if (ending == "titlenarrow")
                    {
                        charLimitDictionary[kv.Key] = 20;
                    }
                    else if (ending == "buttonwide")
                    {
                        charLimitDictionary[kv.Key] = 15;
                    }
                    else if (ending == "button")
                    {
                        charLimitDictionary[kv.Key] = 10;
                    }
                    else if (ending == "menus")
                    {
                        // Here the limit is the text length plus 20%, rounded up to a multiple of
                        // 5, and never below 15. A 20-character text gives 24, rounded up to 25; a
                        // 6-character text gives 7.2, rounded up to 10, then raised to 15.
                        charLimitDictionary[kv.Key] = Mathf.Max(CeilTo5AndEnlarge(kv.Value.Length), 15);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Writes every phrase with its key and limit to a CSV file in the persistent data folder, one
    /// line per key in dictionary enumeration order. Limits still at -1 are computed from the
    /// English text, so every line carries a figure.
    /// </summary>
    void ExportLocalizationToCSV()
    {
        List<string> lineList = new List<string>();


        foreach (KeyValuePair<string, string> kv in dictionary)
        {
            // A limit that was set is written unchanged; only -1 is replaced below.
            int charLimit = charLimitDictionary[kv.Key];
            if (charLimit == -1)
            {
                // Worked numbers: "Continue" has 8 characters; 8 × 1.2 = 9.6, and 9.6 / 5 rounds
                // up to 2, giving 10. "Tip" gives 3.6 / 5, rounded up to 1, which is 5 and is
                // raised to 10 below. Any text of up to 8 characters ends at 10, and 9 characters
                // give 15.
                charLimit = CeilTo5AndEnlarge(kv.Value.Length);
                if (charLimit <= 5)
                {
                    charLimit = 10;
                }
            }
            // Each line carries three quoted fields: key, limit and text.
            lineList.Add("\"," + kv.Key + "\",\"" + charLimit + "\",\"" + kv.Value + "\"");
        }

        // csvManager writes the collected lines; the log reports the path and the number of lines.
        string fnamePath = Application.persistentDataPath + "cet_exported.csv";
        csvManager.WriteLines(fnamePath, lineList);
        Debug.Log("Localization exported to " + fnamePath + ": " + lineList.Count);
    }

    /// <summary>
    /// Reads the current option's file and overwrites the text of keys already registered. Field 1
    /// of each split line is the key and field 3 the translation; fields 0 and 2 are not read here.
    /// Keys in the file that were never registered are ignored. Registered keys missing from the
    /// file keep their current text, which after an earlier switch is the previous language, not
    /// English.
    /// </summary>
    void Import()
    {
        // The option stores a bare file name, so it is appended to the Localization folder.
        string fnamePath = localizationDirectory + currentLocalization.fname;

        List<string> lineList = csvManager.ReadLines(fnamePath);

        // Position of the translated text among the fields of a split line.
        int valueIndex = 3;
        int processedValueLines = 0;

        for (int i = 0; i < lineList.Count; i++)
        {
            if (i < processedValueLines)
                continue;

            //process Value lines
            string line = lineList[i];
            // Splitting is done by CSVManager; the indexes below count the fields it returns.
            string[] splitLine = csvManager.SplitLine(line);
            string key = splitLine[1];

            // A line without a field at index 3 changes nothing and leaves the current text in
            // place.
            if (splitLine.Length > valueIndex)
            {
                string value = splitLine[valueIndex];
                // The tag check only logs. Its return value is not used, so a translation with
                // placeholders out of sequence is still stored.
                ValidatePhraseTags(key, value);
                // Overwriting only existing keys keeps dictionary and charLimitDictionary on the
                // same set of keys, which the post pass and the export index depend on.
                if (dictionary.ContainsKey(key))
                {
                    dictionary[key] = value;
                }

            }

        }
    }

    /// <summary>
    /// Replaces every "#1" in the phrase: RTags1("Rank: #1", "5") gives "Rank: 5". Text without the
    /// marker comes back unchanged.
    /// </summary>
    public string RTags1(string str, string tag1)
    {
        return str.Replace("#1", tag1);
    }

    /// <summary>
    /// The replacements run in sequence, so a "#2" inside tag1 is itself replaced by tag2:
    /// RTags2("#1 gold", "#2", "x") gives "x gold".
    /// </summary>
    public string RTags2(string str, string tag1, string tag2)
    {
        str = str.Replace("#1", tag1);
        str = str.Replace("#2", tag2);
        return str;
    }

    /// <summary>
    /// The same sequential replacement for three markers, used by phrases such as the battle-log
    /// melee line.
    /// </summary>
    public string RTags3(string str, string tag1, string tag2, string tag3)
    {
        str = str.Replace("#1", tag1);
        str = str.Replace("#2", tag2);
        str = str.Replace("#3", tag3);
        return str;
    }

    /// <summary>
    /// Checks that a phrase uses its placeholders in sequence. It returns 1 when the text has no
    /// '#' or when the markers present run without a gap from #1. It logs and returns 0 when #2
    /// appears without #1, or #3 without both #1 and #2. Only #1 to #3 are examined, and each
    /// counts as present anywhere in the text.
    /// </summary>
    public int ValidatePhraseTags(string key, string str)
    {
        // With no '#' at all there is nothing to check.
        if (!str.Contains("#"))
        {
            return 1;
        }

        bool[] tagFound = new bool[3];
        tagFound[0] = str.Contains("#1");
        tagFound[1] = str.Contains("#2");
        tagFound[2] = str.Contains("#3");

        // Example: "#1 hit #3" fails here because #2 is missing. "#3 from #2 hit #1" passes, since
        // only presence is tested, not position.
        if (tagFound[2])
        {
            if (!tagFound[0] || !tagFound[1])
            {
                Debug.LogError("key: " + key + " value: " + str + " #3 exists but not previous ones");
                return 0;
            }
        }

        // Example: "Wait #2 rounds" fails with the #2 message, while "#1 and #2" and "#1" alone
        // pass.
        if (tagFound[1] && !tagFound[0])
        {
            Debug.LogError("key: " + key + " value: " + str + " #2 exists but not previous ones");
            return 0;
        }

        return 1;
    }

    /// <summary>
    /// Takes the first option whose file name contains fnamePart, ignoring case, makes it current,
    /// imports it, applies it to content and UI, and returns 1. If nothing matches it logs and
    /// returns 0, leaving the current option and texts unchanged. Example: "french" matches a file
    /// named "French.csv".
    /// </summary>
    public int SwitchToLocalization(string fnamePart)
    {
        string found = "";
        foreach (LocalizationOption opt in localizationOptions)
        {
            // A substring match: if several file names contain the fragment, the first in
            // localizationOptions wins.
            if (opt.fname.ToLower().Contains(fnamePart.ToLower()))
            {
                found = opt.fname;
                currentLocalization = opt;
                // Import has to come before ApplyCurrentLocalization, which copies the table's
                // values onto the content objects.
                Import();
                ApplyCurrentLocalization();
                return 1;
            }
        }
        Debug2.LogError("Trying to switch to localization that doesn't exist: " + found + " fname part: " + fnamePart);
        return 0;
    }

    /// <summary>
    /// Copies the table's current texts onto the content objects using the keys Part2 registered,
    /// then asks manageContent and the UI to rebuild their texts. Things, terrains, player types,
    /// resources, leaders, game modes, map folders and difficulty names are read with the indexer,
    /// so their keys must exist. Abilities, token types, quest givers, shop categories, battle
    /// types, difficulty descriptions and hotkeys check for the key first and then skip it or log
    /// it.
    /// </summary>
    void ApplyCurrentLocalization()
    {
        string keyPostfix;

        keyPostfix = "things";
        foreach (ThingType tt in manageContent.thingTypes)
        {
            if (tt == null || tt.name == "A thing") continue;

            keyPostfix = ThingKeyPostfix(tt);
            // Overwrites the object's own name field. The key stays stable across switches because
            // it comes from technicalName, not from the name being replaced.
            tt.name = dictionary["things_" + keyPostfix + "_name"];
            tt.description = dictionary["things_" + keyPostfix + "_description"];
        }

        keyPostfix = "terrains";
        foreach (TerrainType tt in manageContent.terrainTypes)
        {
            if (tt == null) continue;

            keyPostfix = tt.technicalName + tt.id;

            tt.name = dictionary["terrains_" + keyPostfix + "_name"];
        }

        keyPostfix = "player_types";
        foreach (PlayerType pt in manageContent.playerTypes)
        {
            if (pt == null) continue;

            keyPostfix = "" + pt.id;
            pt.name = dictionary["player_types_" + keyPostfix + "_name"];
        }

        keyPostfix = "resources";
        foreach (ResourceType resType in manageContent.resourceTypes)
        {
            if (resType == null) continue;

            // The key is the one recorded at registration, built from the display name lowercased.
            keyPostfix = resourceKeyPostfixes[resType];
            resType.name = dictionary["resources_" + keyPostfix + "_name"];
        }

        keyPostfix = "leaders";
        foreach (Race race in manageContent.races)
        {
            // The GhostRace test still holds on later switches: that race got no phrase, so its
            // name is never overwritten.
            if (race == null || race.name == "GhostRace") continue;

            keyPostfix = race.technicalName;
            race.name = dictionary["leaders_" + keyPostfix + "_name"];
            race.description = dictionary["leaders_" + keyPostfix + "_description"];
        }


        // Name and description were registered together in Part2, so both keys are present for
        // every game mode that was not null then.
        keyPostfix = "game_modes";
        foreach (GameMode gm in manageContent.gameModes)
        {
            if (gm == null) continue;

            keyPostfix = gm.technicalName;
            gm.name = dictionary["game_modes_" + keyPostfix + "_name"];
            gm.description = dictionary["game_modes_" + keyPostfix + "_description"];
        }

        keyPostfix = "map_folders";
        // Same list and same techName keys as the registration loop in Part2.
        foreach (MapFolder mf in general.mapImporter.mpMapFolders)
        {
            if (mf == null) continue;

            keyPostfix = mf.techName;
            mf.name = dictionary["map_folders_" + keyPostfix + "_name"];
            mf.description = dictionary["map_folders_" + keyPostfix + "_description"];
        }

        keyPostfix = "abilities";
        // Only null is skipped here. Abilities named "Nameless Ability" reach this loop but have
        // no key, so the ContainsKey test leaves them unchanged.
        foreach (Ability ab in manageContent.abilities)
        {
            if (ab == null) continue;

            keyPostfix = ab.technicalName;
            string abKey = "abilities_" + keyPostfix;

            if (dictionary.ContainsKey(abKey))
            {
                ab.name = dictionary[abKey];
            }
        }

        keyPostfix = "token_types";
        // The same three filters as at registration, so only token types that received phrases are
        // looked up.
        foreach (TokenType tt in manageContent.tokenTypes)
        {
            if (tt == null) continue;
            if (tt.notUsed > 0) continue;
            if (tt.hasLocalizedNameAndEpicName <= 0) continue;

            keyPostfix = tt.technicalName;

            string tokenTypesKey = "token_types_" + keyPostfix;

            // A missing name key is reported only when running in the editor; otherwise the token
            // type keeps its current name without a log.
            if (dictionary.ContainsKey(tokenTypesKey))
            {
                tt.name = dictionary[tokenTypesKey];
            }
            else if (Application.isEditor)
            {
                Debug.LogError("Tokentype name missing: " + keyPostfix);
            }

            keyPostfix = tt.technicalName + "_epic";
            tokenTypesKey = "token_types_" + keyPostfix;

            if (dictionary.ContainsKey(tokenTypesKey))
            {
                tt.epicName = dictionary[tokenTypesKey];
            }
            else if (Application.isEditor)
            {
                Debug.LogError("Tokentype epicName missing: " + keyPostfix);
            }
        }

        keyPostfix = "questgiver_types";
        foreach (QuestGiverType qgt in manageContent.questGiverTypes)
        {
            if (qgt == null) continue;

            keyPostfix = qgt.technicalName;

            keyPostfix = qgt.technicalName;
            // Here keyPostfix is only the technical name, while Part2 stored the whole prefix in
            // it. The keys below add "questgiver_types_" themselves, so they come out the same.
            for (int i = 0; i < qgt.qGNames.Count; i++)
            {
                /* XY123 shortname
                * (Circle of X Empire in Country Y)  countryname
                * XY123 name            name
                * (This guy is quest giver...) description
                */

                string shortNameKey = "questgiver_types_" + keyPostfix + "_short_name_" + i;
                string countryNameKey = "questgiver_types_" + keyPostfix + "_country_" + i;
                string qGNameKey = "questgiver_types_" + qgt.technicalName + "_name_" + i;
                string qGDescKey = "questgiver_types_" + qgt.technicalName + "_desc_" + i;

                // All four keys for index i must exist before any field changes, so a name set is
                // either fully updated or left as it was and logged.
                if (dictionary.ContainsKey(shortNameKey) && dictionary.ContainsKey(countryNameKey) && dictionary.ContainsKey(qGNameKey) && dictionary.ContainsKey(qGDescKey))
                {
                    QGNames qgn = qgt.qGNames[i];
                    qgn.name = dictionary[qGNameKey];
                    qgn.shortName = dictionary[shortNameKey];
                    qgn.countryName = dictionary[countryNameKey];
                    qgn.description = dictionary[qGDescKey];
                }
                else
                {
                    Debug.LogError(qgt.technicalName + " qgname i=" + i + " missing some of these keys: " + shortNameKey + " ; " + qGNameKey + " ; " + countryNameKey + " ; " + qGDescKey);
                }
            }
        }

        keyPostfix = "token_shop_categories";
        // Shop categories and battle types are guarded by ContainsKey, so a missing key leaves the
        // old name in place without a log.
        foreach (TokenShopCategory tsc in general.allTokensShop.tokenShopCategories)
        {
            if (tsc == null) continue;
            keyPostfix = tsc.technicalName;
            string key = "token_shop_categories_" + keyPostfix;
            if (dictionary.ContainsKey(key))
            {
                tsc.name = dictionary[key];
            }
        }

        keyPostfix = "battle_types";
        foreach (BattleType bt in manageContent.battleTypes)
        {
            if (bt == null) continue;
            keyPostfix = bt.technicalName;
            string key = "battle_types_" + keyPostfix;
            if (dictionary.ContainsKey(key))
            {
                bt.name = dictionary[key];
            }
        }

        keyPostfix = "difficulty_levels";

        // The name is read with the indexer and throws for a missing key; the description is
        // guarded and logged. Keys are the list positions used at registration.
        for (int i = 0; i < manageContent.aiDifficultyLevels.Count; i++)
        {
            keyPostfix = "" + i;
            manageContent.aiDifficultyLevels[i].name = dictionary["difficulty_levels_" + keyPostfix + "_name"];
            string key = "difficulty_levels_" + keyPostfix + "_description";
            if (dictionary.ContainsKey(key))
            {
                manageContent.aiDifficultyLevels[i].description = dictionary[key];
            }
            else
            {
                Debug.LogError("Key missing: " + key);
            }

        }

        keyPostfix = "hotkeys";
        // Hotkeys are named in one of two ways: entries tied to a thing type take that thing's
        // translated name, and the rest take their own "hotkeys_" phrase. Example: an entry with
        // thingTypeID 4 reads "things_" + ThingKeyPostfix(thingTypes[4]) + "_name".
        foreach (KeyValuePair<string, HotkeyData> kv in manageHotKeys.keyMappings)
        {
            if (kv.Value.thingTypeID != -1)
            {
                // thingTypeID is used as a position in manageContent.thingTypes, so it is
                // bounds-checked first. -1 goes to the outer else branch, and any other
                // out-of-range value is logged.
                if (kv.Value.thingTypeID >= 0 && kv.Value.thingTypeID < manageContent.thingTypes.Count)
                {
                    ThingType tt = manageContent.thingTypes[kv.Value.thingTypeID];
                    if (tt != null)
                    {
                        // ThingKeyPostfix is used again so that "a_thing" types resolve to their
                        // id-based keys.
                        string ttKey = "things_" + ThingKeyPostfix(tt) + "_name";
                        if (dictionary.ContainsKey(ttKey))
                        {
                            kv.Value.name = dictionary[ttKey];
                        }
                        else
                        {
                            Debug.LogError("Dictionary does not contain key of: " + ttKey);
                        }
                    }
                    else
                    {
                        Debug.LogError("Thing hotkeys: tt null. kv.Value.thingTypeID: " + kv.Value.thingTypeID);
                    }
                }
                else
                {
                    Debug.LogError("Thing hotkeys: thingTypeID out of range: " + kv.Value.thingTypeID + " thingtypes.count: " + manageContent.thingTypes.Count);
                }
            }
            else
            {
                // keyPostfix holds "hotkeys" here, so this rebuilds the "hotkeys_" + technicalName
                // key registered in Part2.
                string hotkeyKey = keyPostfix + "_" + kv.Value.technicalName;
                if (dictionary.ContainsKey(hotkeyKey))
                {
                    kv.Value.name = dictionary[hotkeyKey];
                }
                else
                {
                    Debug.LogError("Dictionary does not contain key of: " + hotkeyKey);
                }
            }
        }


        // These calls run last, after all the name and description assignments above.
        manageContent.CreateAndUpdateTexts();

        manageContent.UpdateAbilityTexts(manageContent.abilities);
        general.manageUI.RefreshLocalizationSensitiveUI();
    }



    /// <summary>
    /// Rebuilds localizationOptions from the .csv files in localizationDirectory. Each file's first
    /// line is read to get the option's display name, and the option keeps the file name for Import
    /// to open later.
    /// </summary>
    public void FindLocalizationOptions()
    {
        localizationOptions.Clear();
        var info = new DirectoryInfo(localizationDirectory);
        // GetFiles returns files in no guaranteed order. That order decides the index Awake picks
        // and which option wins a fragment match in SwitchToLocalization.
        var fileInfo = info.GetFiles("*.csv");
        List<FileInfo> fNames = new List<FileInfo>(fileInfo);

        foreach (FileInfo fname in fNames)
        {
            string name = "---";
            StreamReader sr = fname.OpenText();
            // An empty file makes ReadLine return null, and a first line shorter than 15
            // characters makes Substring throw; in both cases an exception leaves the method with
            // the options found so far.
            name = sr.ReadLine();
            name = name.Substring(15); //magic number hack warning, removes prefix to get the localization name

            localizationOptions.Add(new LocalizationOption(Path.GetFileName(fname.Name), name));

            sr.Close();

        }
    }

    /// <summary>
    /// Replaces the list with the LocalizedText components found on the GameObjects that
    /// FindObjectsOfType returns.
    /// </summary>
    private void FindAllLocalizedTexts()
    {
        localizedTexts.Clear();
        // FindObjectsOfType returns only active objects, so texts under inactive parents are not
        // found. ShowAllMenuGroupsForLocalization activates the main menu groups, which puts their
        // children within reach.
        List<GameObject> goList = new List<GameObject>(FindObjectsOfType<GameObject>());

        foreach (GameObject go in goList)
        {
            LocalizedText loc = go.GetComponent<LocalizedText>();
            if (loc != null)
            {
                localizedTexts.Add(loc);
            }
        }
    }

    /// <summary>
    /// Refreshes localizedTexts, then lets each non-null component push its phrase. Part2 calls it
    /// between the content loops and the menus phrases.
    /// </summary>
    private void AddLocalizedTextObjectsToDictionary()
    {
        FindAllLocalizedTexts();

        foreach (LocalizedText lt in localizedTexts)
        {
            // A component destroyed after the search compares equal to null under Unity's object
            // comparison and is skipped.
            if (lt != null)
            {
                lt.PushToDictionary();
            }
        }
    }

    /// <summary>
    /// Adds 20% and rounds up to the next multiple of 5: 12 gives 14.4, and 14.4 / 5 = 2.88 rounds
    /// up to 3, giving 15. 0 gives 0.
    /// </summary>
    private int CeilTo5AndEnlarge(float value)
    {
        return (Mathf.CeilToInt((value * 1.2f) / 5f)) * 5;
    }

    /// <summary>
    /// Rounds up to the next even number: 7 gives 3.5, rounded up to 4, giving 8; 8 stays 8.
    /// </summary>
    private int CeilTo2(float value)
    {
        return (Mathf.CeilToInt((value) / 2f)) * 2;
    }

    /// <summary>
    /// Adds the key to both tables, with -1 as the limit when none is given. Dictionary.Add throws
    /// ArgumentException for a key already present, so a key can be added only once while it is in
    /// the table.
    /// </summary>
    public void AddPhrase(string key, string value, int charLimit = -1)
    {
        // If this Add throws on a duplicate key, the limit is not added either, so the two tables
        // stay matched.
        dictionary.Add(key, value);
        charLimitDictionary.Add(key, charLimit);
    }

    /// <summary>
    /// Maps a lowercase platform language code to a language name, then switches to the first
    /// language file whose name contains that name. Codes not listed leave newLanguage empty, and
    /// then neither general.steamLanguage nor the current localization changes.
    /// </summary>
    public void SwitchToLanguageBasedOnSteamLanguge(string language)
    {
        string newLanguage = "";

        if (language == "arabic")
        {
            newLanguage = "Arabic";
        }
        else if (language == "bulgarian")
        {
            newLanguage = "Bulgarian";
        }
        else if (language == "schinese")
        {
            // Some codes differ from the language name: "schinese" gives "Simplified Chinese",
            // "koreana" gives "Korean" and "brazilian" gives "Braz. Portuguese". The result must
            // appear in a file name for the switch to find it.
            newLanguage = "Simplified Chinese";
        }
        else if (language == "tchinese")
        {
            newLanguage = "Chinese (Traditional)";
        }
        else if (language == "czech")
        {
            newLanguage = "Czech";
        }
        else if (language == "danish")
        {
            newLanguage = "Danish";
        }
        else if (language == "dutch")
        {
            newLanguage = "Dutch";
        }
        else if (language == "english")
        {
            newLanguage = "English";
        }
        else if (language == "finnish")
        {
            newLanguage = "Finnish";
        }
        else if (language == "french")
        {
            newLanguage = "French";
        }
        else if (language == "german")
        {
            newLanguage = "German";
        }
        else if (language == "greek")
        {
            newLanguage = "Greek";
        }
        else if (language == "hungarian")
        {
            newLanguage = "Hungarian";
        }
        else if (language == "italian")
        {
            newLanguage = "Italian";
        }
        else if (language == "japanese")
        {
            newLanguage = "Japanese";
        }
        else if (language == "koreana")
        {
            newLanguage = "Korean";
        }
        else if (language == "norwegian")
        {
            newLanguage = "Norwegian";
        }
        else if (language == "polish")
        {
            newLanguage = "Polish";
        }
        else if (language == "portuguese")
        {
            newLanguage = "Portuguese";
        }
        else if (language == "brazilian")
        {
            newLanguage = "Braz. Portuguese";
        }
        else if (language == "romanian")
        {
            newLanguage = "Romanian";
        }
        else if (language == "russian")
        {
            newLanguage = "Russian";
        }
        else if (language == "spanish")
        {
            newLanguage = "Spanish";
        }
        else if (language == "swedish")
        {
            newLanguage = "Swedish";
        }
        else if (language == "thai")
        {
            newLanguage = "Thai";
        }
        else if (language == "turkish")
        {
            newLanguage = "Turkish";
        }
        else if (language == "ukrainian")
        {
            newLanguage = "Ukrainian";
        }




        if (newLanguage != "")
        {
            // The language name is stored on general before the switch is tried, so it is kept
            // even when SwitchToLocalization finds no file and returns 0.
            general.steamLanguage = newLanguage;
            SwitchToLocalization(newLanguage);
        }
    }

    /// <summary>
    /// Activates the four top-level UI groups held by manageUI. FindAllLocalizedTexts can then find
    /// the LocalizedText components under them, since FindObjectsOfType skips inactive objects.
    /// </summary>
    public void ShowAllMenuGroupsForLocalization()
    {
        general.manageUI.worldMenus.SetActive(true);
        general.manageUI.worldExtraMenus.SetActive(true);
        general.manageUI.menus.SetActive(true);
        general.manageUI.overlayMenus.SetActive(true);
    }
}
