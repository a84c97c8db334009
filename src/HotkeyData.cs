/*
 * Describes one rebindable action: its category, technical name, current key, display text, and
 * the overlap groups that let it share a key.
 */
using System.Collections.Generic;
using UnityEngine;

public class HotkeyData
{
	public ManageHotkeys.HotkeyCategory category;

	public string technicalName;

	public KeyCode keyCode;

	public string name;

	public string description;

	public Sprite sprite;

	public int thingTypeID;

	/// <summary>
	/// The constructor overwrites this list with its argument, so it stays null unless groups are
	/// passed; OverlapIsAllowed then returns 0.
	/// </summary>
	public List<ManageHotkeys.HotkeyOverlapGroup> hotkeyOverlapGroups = new List<ManageHotkeys.HotkeyOverlapGroup>();

	public HotkeyData(ManageHotkeys.HotkeyCategory category, string technicalName, KeyCode keyCode, string name = "", string description = "", Sprite sprite = null, List<ManageHotkeys.HotkeyOverlapGroup> hotkeyOverlapGroups = null, int thingTypeID = -1)
	{
		this.technicalName = technicalName;
		this.category = category;
		this.keyCode = keyCode;
		this.name = name;
		this.description = description;
		this.sprite = sprite;
		this.thingTypeID = thingTypeID;
		this.hotkeyOverlapGroups = hotkeyOverlapGroups;
		// A null or empty display name falls back to technicalName.
		if (name == "" || name == null)
		{
			this.name = technicalName;
		}
	}
}
