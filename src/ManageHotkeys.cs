/*
 * Holds every rebindable hotkey in keyMappings, keyed by category name plus technical name, and
 * persists them per profile as JSON files. CreateHotkeys must run once, after ManageContent's
 * thing types and races exist, to build the blocked-key list, the four profiles and the defaults
 * before any lookup or save. Rebinding is a polled mode: StartWaitingForNewKey arms it, Update
 * checks every key code each frame, and the first allowed key is stored and the whole map written
 * to the profile at index 2.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ManageHotkeys : MonoBehaviour
{
	/// <summary>
	/// Member names double as key prefixes: CreateHotkeKeyData uses Enum.GetName, while
	/// GetHotkeyFullTechName uses matching literals, so renaming only one side makes lookups miss.
	/// </summary>
	public enum HotkeyCategory
	{
		thingTypesBasic,
		thingCommands,
		camera,
		mainMenu,
		rounds,
		mouse,
		world
	}

	/// <summary>
	/// Hotkeys that share a group may use the same key; see OverlapIsAllowed.
	/// </summary>
	public enum HotkeyOverlapGroup
	{
		mouse
	}

	/// <summary>
	/// These use the same names and order as CreateHotkeyProfiles, so a member's integer value is
	/// its index in hotkeyProfiles.
	/// </summary>
	public enum HotkeyProfileIDs
	{
		defaultHK,
		nondraftHK,
		draftHK,
		qweHK
	}

	/// <summary>
	/// The key is the category name, an underscore and the technical name, for example
	/// "camera_grid"; the value is the live binding that lookups and saves read.
	/// </summary>
	public Dictionary<string, HotkeyData> keyMappings = new Dictionary<string, HotkeyData>();

	/// <summary>
	/// Holds Escape and Return; a capture never assigns these keys, and Escape cancels the capture
	/// instead.
	/// </summary>
	private List<KeyCode> notAvailableForHotkey = new List<KeyCode>();

	/// <summary>
	/// Above zero while a rebind capture is armed; WaitForNewKey clears it on assignment, on cancel
	/// or when the target is null.
	/// </summary>
	public int waitingForInput;

	private HotkeyCategory hotkeyCategoryWaitingFor;

	private HotkeyData keyBeingSet;

	public List<HotkeyProfile> hotkeyProfiles = new List<HotkeyProfile>();

	private General general;

	private ManageContent mg;

	private ManageUI manageUI;

	private string hotkeyFilePath;

	private string hotkeyFileExtension;

	private void Awake()
	{
		general = GetComponent<General>();
		mg = GetComponent<ManageContent>();
		manageUI = GetComponent<ManageUI>();
		// A profile's file ends up as, for example, persistentDataPath/cloud/hotkeys_draftHK.dat
		// once the prefix and this extension are appended.
		hotkeyFileExtension = ".dat";
		string text = "cloud";
		if (!Directory.Exists(Application.persistentDataPath + "/" + text))
		{
			Directory.CreateDirectory(Application.persistentDataPath + "/" + text);
		}
		// If the folder still does not exist, the files go directly under persistentDataPath with
		// the same hotkeys_ prefix.
		if (!Directory.Exists(Application.persistentDataPath + "/" + text))
		{
			Debug2.LogError("Creating hotkey folder at " + Application.persistentDataPath + "/" + text + " failed.");
			hotkeyFilePath = Application.persistentDataPath + "/hotkeys_";
		}
		else
		{
			hotkeyFilePath = Application.persistentDataPath + "/" + text + "/hotkeys_";
		}
	}

	private void Update()
	{
		// Runs every frame and returns at once unless a capture is armed.
		WaitForNewKey();
	}

	public void StartWaitingForNewKey(HotkeyData hotkeyData)
	{
		// The target is held by reference, so the new key lands on the same object that is stored
		// in keyMappings.
		keyBeingSet = hotkeyData;
		waitingForInput = 1;
	}

	private void WaitForNewKey()
	{
		if (waitingForInput <= 0)
		{
			return;
		}
		if (keyBeingSet != null)
		{
			// Scans every KeyCode value each frame and takes the first pressed key that is not
			// blocked; the break stops a second key from also being assigned.
			foreach (KeyCode value in System.Enum.GetValues(typeof(KeyCode)))
			{
				if (Input.GetKeyDown(value) && !notAvailableForHotkey.Contains(value))
				{
					AssignKeyAndSave(keyBeingSet, value);
					waitingForInput = 0;
					// The UI is told only after the key has already been written to profile 2.
					manageUI.HotkeyAssigningWasPressed(keyBeingSet);
					break;
				}
			}
		}
		else
		{
			Debug2.LogError("Key being set is empty string, cancelling wait");
			waitingForInput = 0;
		}
		// Checked after the scan: because Escape is blocked above, pressing it only leaves capture
		// mode and restores the button.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			waitingForInput = 0;
			manageUI.RestoreChangeHotkeyButton();
		}
	}

	public HotkeyData CreateHotkeKeyData(HotkeyCategory hotkeyCategory, string technicalName, KeyCode keyCode, string name = "", string description = "", Sprite sprite = null, List<HotkeyOverlapGroup> hotkeyOverlapGroups = null, int thingTypeID = -1)
	{
		// For example, camera with "grid" gives "camera_grid", the same string that
		// GetHotkeyFullTechName builds.
		string key = System.Enum.GetName(typeof(HotkeyCategory), hotkeyCategory) + "_" + technicalName;
		HotkeyData hotkeyData = new HotkeyData(hotkeyCategory, technicalName, keyCode, name, description, sprite, hotkeyOverlapGroups, thingTypeID);
		// Creating the same key again replaces the stored object, so earlier references to the old
		// HotkeyData no longer affect lookups.
		if (keyMappings.ContainsKey(key))
		{
			keyMappings[key] = hotkeyData;
		}
		else
		{
			keyMappings.Add(key, hotkeyData);
		}
		return hotkeyData;
	}

	private void AssignKeyAndSave(HotkeyData h, KeyCode k)
	{
		if (h == null)
		{
			Debug2.LogError("Trying to assign key when hotkeydata is null");
			return;
		}
		h.keyCode = k;
		// Writes the whole map, not just this key, to the draftHK profile file; the profiles must
		// already exist.
		SaveAllCurrentHotkeysToProfile(hotkeyProfiles[2]);
	}

	public void UnsetHotkeyAndSave(HotkeyData h)
	{
		if (h == null)
		{
			Debug2.LogError("Trying to clear key when hotkeydata is null");
			return;
		}
		h.keyCode = KeyCode.None;
		// Writes to PlayerPrefs under the full name, for example "camera_grid" = "None", rather
		// than to a profile file.
		PlayerPrefs.SetString(GetHotkeyFullTechName(h.category, h.technicalName), h.keyCode.ToString());
		PlayerPrefs.Save();
	}

	private string GetHotkeyFullTechName(HotkeyCategory hotkeyCategory, string keyNameInDictionary)
	{
		string text = "";
		switch (hotkeyCategory)
		{
		case HotkeyCategory.thingTypesBasic:
			text = "thingTypesBasic";
			break;
		case HotkeyCategory.thingCommands:
			text = "thingCommands";
			break;
		case HotkeyCategory.camera:
			text = "camera";
			break;
		case HotkeyCategory.mainMenu:
			text = "mainMenu";
			break;
		case HotkeyCategory.rounds:
			text = "rounds";
			break;
		case HotkeyCategory.mouse:
			text = "mouse";
			break;
		case HotkeyCategory.world:
			text = "world";
			break;
		// An unknown value gives an empty category, so the result starts with an underscore.
		default:
			if (Application.isEditor)
			{
				Debug.LogError("Hotkeycategory not handled");
			}
			break;
		}
		return text + "_" + keyNameInDictionary;
	}

	private void ListHotkeysThatAreNotAllowed()
	{
		notAvailableForHotkey.Add(KeyCode.Escape);
		notAvailableForHotkey.Add(KeyCode.Return);
	}

	/// <summary>
	/// Returns 1 when both hotkeys list at least one common overlap group, for example select and
	/// set_target, which are both on Mouse0. Null data or null group lists give 0.
	/// </summary>
	public int OverlapIsAllowed(HotkeyData h1, HotkeyData h2)
	{
		if (h1 == null)
		{
			Debug.Log("BelongToSameToggleGroup: h1 null");
			return 0;
		}
		if (h2 == null)
		{
			Debug.Log("BelongToSameToggleGroup: h2 null");
			return 0;
		}
		if (h1.hotkeyOverlapGroups == null || h2.hotkeyOverlapGroups == null)
		{
			return 0;
		}
		foreach (HotkeyOverlapGroup hotkeyOverlapGroup in h1.hotkeyOverlapGroups)
		{
			foreach (HotkeyOverlapGroup hotkeyOverlapGroup2 in h2.hotkeyOverlapGroups)
			{
				if (hotkeyOverlapGroup == hotkeyOverlapGroup2)
				{
					return 1;
				}
			}
		}
		return 0;
	}

	public KeyCode GetHotkey(HotkeyCategory hotkeyCategory, string keyNameInDictionary)
	{
		string hotkeyFullTechName = GetHotkeyFullTechName(hotkeyCategory, keyNameInDictionary);
		if (!keyMappings.ContainsKey(hotkeyFullTechName))
		{
			// Thing types without an entry, because they are not base or not buildable in
			// multiplayer, are expected misses, so only other categories log.
			if (hotkeyCategory != HotkeyCategory.thingTypesBasic)
			{
				Debug2.LogError("Key not found for fullname: " + hotkeyFullTechName);
			}
			return KeyCode.None;
		}
		return keyMappings[hotkeyFullTechName].keyCode;
	}

	public HotkeyData GetHotkeyData(HotkeyCategory hotkeyCategory, string keyNameInDictionary)
	{
		string hotkeyFullTechName = GetHotkeyFullTechName(hotkeyCategory, keyNameInDictionary);
		if (!keyMappings.ContainsKey(hotkeyFullTechName))
		{
			Debug.Log("Key not found for fullname: " + hotkeyFullTechName);
		}
		return keyMappings[hotkeyFullTechName];
	}

	/// <summary>
	/// A linear scan over all mappings; it returns an empty list when nothing matches, and
	/// KeyCode.None returns every unbound entry.
	/// </summary>
	public List<HotkeyData> GetHotkeyDatasWithThatKeyCode(KeyCode keyCode)
	{
		List<HotkeyData> list = new List<HotkeyData>();
		foreach (KeyValuePair<string, HotkeyData> keyMapping in keyMappings)
		{
			if (keyMapping.Value.keyCode == keyCode)
			{
				list.Add(keyMapping.Value);
			}
		}
		return list;
	}

	/// <summary>
	/// Joins the non-None codes with ", ": [Q, None, E] gives "Q, E", and an empty or all-None list
	/// gives an empty string.
	/// </summary>
	public string GetHotkeysString(List<KeyCode> keyCodes)
	{
		string text = "";
		int num = 0;
		foreach (KeyCode keyCode in keyCodes)
		{
			if (keyCode != KeyCode.None)
			{
				if (num > 0)
				{
					text += ", ";
				}
				text += keyCode;
				num++;
			}
		}
		return text;
	}

	public KeyCode GetHotkeyForThingType(ThingType tt)
	{
		HotkeyCategory hotkeyCategory = HotkeyCategory.thingTypesBasic;
		// Returns KeyCode.None when the thing type got no entry in CreateThingTypeHotkeys.
		return GetHotkey(hotkeyCategory, tt.technicalName);
	}

	/// <summary>
	/// The order is fixed: indexes 0, 1 and 2 are used directly by CreateHotkeys and
	/// AssignKeyAndSave.
	/// </summary>
	private void CreateHotkeyProfiles()
	{
		hotkeyProfiles.Add(new HotkeyProfile("defaultHK"));
		hotkeyProfiles.Add(new HotkeyProfile("nondraftHK"));
		hotkeyProfiles.Add(new HotkeyProfile("draftHK"));
		hotkeyProfiles.Add(new HotkeyProfile("qweHK"));
	}

	public void SaveAllCurrentHotkeysToProfile(HotkeyProfile profile)
	{
		string path = hotkeyFilePath + profile.prefix + hotkeyFileExtension;
		LogAllCurrentNonNullHotkeys(profile);
		SavedHotkeys savedHotkeys = new SavedHotkeys();
		foreach (KeyValuePair<string, HotkeyData> keyMapping in keyMappings)
		{
			// Saved keys add the profile prefix, for example "draftHK_camera_grid", with the
			// KeyCode name such as "G" at the same index in keyValues; unbound entries are saved
			// as "None".
			string text = profile.prefix + "_" + GetHotkeyFullTechName(keyMapping.Value.category, keyMapping.Value.technicalName);
			savedHotkeys.keyKeys.Add(text);
			savedHotkeys.keyValues.Add(keyMapping.Value.keyCode.ToString());
		}
		string value = JsonUtility.ToJson(savedHotkeys, prettyPrint: true);
		// append is false, so each save replaces the whole file.
		StreamWriter streamWriter = new StreamWriter(path, append: false);
		streamWriter.Write(value);
		streamWriter.Close();
	}

	public SavedHotkeys LoadHotkeysFromFile(HotkeyProfile profile)
	{
		string path = hotkeyFilePath + profile.prefix + hotkeyFileExtension;
		// A missing file returns null and leaves the current bindings untouched.
		if (!File.Exists(path))
		{
			return null;
		}
		StreamReader streamReader = new StreamReader(path);
		string text = streamReader.ReadToEnd();
		streamReader.Close();
		// Text shorter than four characters is treated as an empty file.
		if (text.Length < 4)
		{
			Debug.Log("Hotkey file exists but is empty json at:" + path);
			return null;
		}
		SavedHotkeys savedHotkeys = JsonUtility.FromJson<SavedHotkeys>(text);
		if (savedHotkeys == null)
		{
			Debug2.LogError("Saved hotkeys is null after creating from json");
			return savedHotkeys;
		}
		// A mismatch is only logged; the index check below skips keys that have no value.
		if (savedHotkeys.keyValues.Count != savedHotkeys.keyKeys.Count)
		{
			Debug2.LogError("Saved hotkeys keys and values dont match up");
		}
		// Loading needs existing entries because only keys present in keyMappings are looked up;
		// file entries with no matching mapping are ignored.
		if (keyMappings.Count <= 0)
		{
			Debug2.LogError("Hotkey datas have to be created before trying to load them from settings");
			return null;
		}
		string text2 = "";
		foreach (KeyValuePair<string, HotkeyData> keyMapping in keyMappings)
		{
			string item = profile.prefix + "_" + GetHotkeyFullTechName(keyMapping.Value.category, keyMapping.Value.technicalName);
			// Mappings absent from the file keep their current key.
			if (!savedHotkeys.keyKeys.Contains(item))
			{
				continue;
			}
			int num = savedHotkeys.keyKeys.IndexOf(item);
			if (num < savedHotkeys.keyValues.Count && num >= 0)
			{
				text2 = savedHotkeys.keyValues[num];
				if (text2 != "")
				{
					// A case-insensitive parse of the saved name; a name that is not a KeyCode
					// makes Enum.Parse throw.
					KeyCode keyCode = (KeyCode)System.Enum.Parse(typeof(KeyCode), text2, ignoreCase: true);
					keyMapping.Value.keyCode = keyCode;
				}
			}
		}
		// The bindings have already been applied in place; the parsed file is returned as well.
		return savedHotkeys;
	}

	/// <summary>
	/// Order matters: the blocked list and profiles must exist before any save, and thing type
	/// defaults need the entries already made; defaults then go to profile 0, and the accepted
	/// profile 1 is loaded over them and written, so Cancel has it before the first Accept.
	/// </summary>
	public void CreateHotkeys()
	{
		ListHotkeysThatAreNotAllowed();
		CreateHotkeyProfiles();
		PopulateKnownHotkeysWithWASD();
		CreateThingTypeHotkeys();
		CreateTechTypeHotKeys();
		SaveAllCurrentHotkeysToProfile(hotkeyProfiles[0]);
		LoadHotkeysFromFile(hotkeyProfiles[1]);
		SaveAllCurrentHotkeysToProfile(hotkeyProfiles[1]);
	}

	private void PopulateKnownHotkeysWithWASD()
	{
		HotkeyCategory hotkeyCategory = HotkeyCategory.camera;
		CreateHotkeKeyData(hotkeyCategory, "camera_up", KeyCode.W, "Move camera up");
		CreateHotkeKeyData(hotkeyCategory, "camera_left", KeyCode.A, "Move camera left");
		CreateHotkeKeyData(hotkeyCategory, "camera_down", KeyCode.S, "Move camera down");
		CreateHotkeKeyData(hotkeyCategory, "camera_right", KeyCode.D, "Move camera right");
		CreateHotkeKeyData(hotkeyCategory, "grid", KeyCode.G, "Show or hide grid");
		hotkeyCategory = HotkeyCategory.mainMenu;
		CreateHotkeKeyData(hotkeyCategory, "end_turn", KeyCode.Space, "End turn");
		CreateHotkeKeyData(hotkeyCategory, "hide_units", KeyCode.R, "Hide units");
		CreateHotkeKeyData(hotkeyCategory, "show_tokenopedia", KeyCode.T, "Show tokenopedia");
		CreateHotkeKeyData(hotkeyCategory, "show_battle_stats", KeyCode.I, "Show battle statistics");
		CreateHotkeKeyData(hotkeyCategory, "show_battle_log", KeyCode.L, "Show battle log");
		hotkeyCategory = HotkeyCategory.thingCommands;
		CreateHotkeKeyData(hotkeyCategory, "next_ability", KeyCode.E, "Next ability");
		CreateHotkeKeyData(hotkeyCategory, "ability_0", KeyCode.Alpha1, "Ability 1");
		CreateHotkeKeyData(hotkeyCategory, "ability_1", KeyCode.Alpha2, "Ability 2");
		CreateHotkeKeyData(hotkeyCategory, "ability_2", KeyCode.Alpha3, "Ability 3");
		CreateHotkeKeyData(hotkeyCategory, "ability_3", KeyCode.Alpha4, "Ability 4");
		CreateHotkeKeyData(hotkeyCategory, "ability_4", KeyCode.Alpha5, "Ability 5");
		CreateHotkeKeyData(hotkeyCategory, "ability_5", KeyCode.Alpha6, "Ability 6");
		CreateHotkeKeyData(hotkeyCategory, "ability_6", KeyCode.Alpha7, "Ability 7");
		CreateHotkeKeyData(hotkeyCategory, "ability_7", KeyCode.Alpha8, "Ability 8");
		CreateHotkeKeyData(hotkeyCategory, "ability_8", KeyCode.Alpha9, "Ability 9");
		CreateHotkeKeyData(hotkeyCategory, "ability_9", KeyCode.Alpha0, "Ability 10");
		hotkeyCategory = HotkeyCategory.mouse;
		// One list instance is shared by all three mouse entries, so changing one entry's groups
		// changes them all.
		List<HotkeyOverlapGroup> hotkeyOverlapGroups = new List<HotkeyOverlapGroup>
		{
			HotkeyOverlapGroup.mouse
		};
		// select and set_target both default to Mouse0, and their common mouse group lets
		// OverlapIsAllowed accept that.
		CreateHotkeKeyData(hotkeyCategory, "select", KeyCode.Mouse0, "Select", "", null, hotkeyOverlapGroups);
		CreateHotkeKeyData(hotkeyCategory, "remove_selection", KeyCode.Mouse1, "Remove selection", "", null, hotkeyOverlapGroups);
		CreateHotkeKeyData(hotkeyCategory, "set_target", KeyCode.Mouse0, "Set target", "", null, hotkeyOverlapGroups);
		hotkeyCategory = HotkeyCategory.world;
		// Alpha1 to Alpha4 also serve ability_0 to ability_3; the different categories give
		// different keys, so both sets of entries exist.
		CreateHotkeKeyData(hotkeyCategory, "back_to_world", KeyCode.Alpha1, "Back to world");
		CreateHotkeKeyData(hotkeyCategory, "smith", KeyCode.Alpha2, "Token smith");
		CreateHotkeKeyData(hotkeyCategory, "equip", KeyCode.Alpha3, "Equip tokens");
		CreateHotkeKeyData(hotkeyCategory, "quests", KeyCode.Alpha4, "Quest list");
		PopulateFKeys();
	}

	private void PopulateFKeys()
	{
		HotkeyCategory hotkeyCategory = HotkeyCategory.mainMenu;
		CreateHotkeKeyData(hotkeyCategory, "pause", KeyCode.Pause, "Pause the game");
		CreateHotkeKeyData(hotkeyCategory, "quick_save", KeyCode.F5, "Quick-save");
		CreateHotkeKeyData(hotkeyCategory, "quick_load", KeyCode.F7, "Quick-load");
		CreateHotkeKeyData(hotkeyCategory, "send_resources", KeyCode.F9, "Send resources");
		hotkeyCategory = HotkeyCategory.camera;
		CreateHotkeKeyData(hotkeyCategory, "hide_ui", KeyCode.F3, "Hide user interface");
	}

	public void LogAllCurrentNonNullHotkeys(HotkeyProfile profile)
	{
		string text = "";
		string text2 = "";
		foreach (KeyValuePair<string, HotkeyData> keyMapping in keyMappings)
		{
			if (keyMapping.Value.keyCode != KeyCode.None)
			{
				text2 = keyMapping.Value.category.ToString() + "_" + keyMapping.Value.technicalName;
				text = text + "\n" + text2 + " = " + keyMapping.Value.keyCode.ToString() + ";";
			}
		}
	}

	private void CreateThingTypeHotkeys()
	{
		foreach (ThingType thingType2 in mg.thingTypes)
		{
			// Skips null entries and those still named "A thing"; only base types that are
			// buildable in multiplayer get an entry, and each starts unbound.
			if (thingType2 == null || !(thingType2.name != "A thing"))
			{
				continue;
			}
			if (thingType2.isBaseThingType > 0)
			{
				if (thingType2.isBuildableInMP > 0)
				{
					KeyCode keyCode = KeyCode.None;
					HotkeyCategory hotkeyCategory = HotkeyCategory.thingTypesBasic;
					CreateHotkeKeyData(hotkeyCategory, thingType2.technicalName, keyCode, thingType2.name, "", thingType2.sprite, null, thingType2.id);
				}
			}
			else
			{
				Debug.LogError("Trying to create hotkey for non base thingtype: not allowed");
			}
		}
		// Default keys for recruit slots, in order: a race's first recruit gets Z, the second X,
		// and so on; only the first eleven recruits are bound.
		List<KeyCode> list = new List<KeyCode>();
		list.Add(KeyCode.Z);
		list.Add(KeyCode.X);
		list.Add(KeyCode.C);
		list.Add(KeyCode.V);
		list.Add(KeyCode.B);
		list.Add(KeyCode.N);
		list.Add(KeyCode.M);
		list.Add(KeyCode.F);
		list.Add(KeyCode.H);
		list.Add(KeyCode.J);
		list.Add(KeyCode.K);
		foreach (Race race in mg.races)
		{
			for (int i = 0; i < Mathf.Min(list.Count, race.recruitList.Count); i++)
			{
				ThingType thingType = race.recruitList[i];
				string key = "thingTypesBasic_" + thingType.technicalName;
				// If two races list the same recruit, the later race's slot key wins.
				if (keyMappings.ContainsKey(key))
				{
					keyMappings[key].keyCode = list[i];
				}
				else
				{
					Debug.LogError("not key for: " + key);
				}
			}
		}
	}

	private void CreateTechTypeHotKeys()
	{
	}

	/// <summary>
	/// Counts entries regardless of binding, so a category whose keys are all None still returns 1;
	/// an empty map returns 0.
	/// </summary>
	public int HotkeyCategoryHasAnyKeys(HotkeyCategory h)
	{
		foreach (KeyValuePair<string, HotkeyData> keyMapping in keyMappings)
		{
			if (keyMapping.Value.category == h)
			{
				return 1;
			}
		}
		return 0;
	}
}
