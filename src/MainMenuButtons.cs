using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Shared component of menu buttons and toggles: holds the option number (nr) and texts, shows
/// toolTip on hover, marks the chosen option, and decides whether the option may be used.
/// </summary>
public class MainMenuButtons : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public int nr;
	public Text text;
	public Text textShadow;
	public string toolTip = "";
	public Image imageObjectImage;
	public GameObject activeVisual;
	public string associatedFname;

	// Interactability flags, set per prefab.
	public int onePlayerGamesOnly;
	public int serverOnlyInteraction;
	public int disableDuringGameStart;
	public int isPlayerSlotOptionForLocalPlayer;

	public Button button;
	public Toggle toggle;
	public Net net;
	public PlayerNet playerNet;
	public SendResourceLine sendResourceLine;

	General general;
	ManageUI manageUI;
	ManageContent manageContent;
	int isHover;

	void Awake()
	{
		GetBasicReferences();
	}

	public void GetBasicReferences()
	{
		GameObject manager = GameObject.Find("Manager");
		general = manager.GetComponent<General>();
		net = manager.GetComponent<Net>();
		manageUI = manager.GetComponent<ManageUI>();
		manageContent = manager.GetComponent<ManageContent>();
		button = GetComponent<Button>();
		toggle = GetComponent<Toggle>();
	}

	void Update()
	{
		if (isHover > 0 && !string.IsNullOrEmpty(toolTip))
		{
			manageUI.ShowToolTip(transform.position.x, transform.position.y, toolTip, 0);
		}
	}

	public void OnPointerEnter(PointerEventData d)
	{
		isHover = 1;
	}

	public void OnPointerExit(PointerEventData d)
	{
		isHover = 0;
	}

	/// <summary>
	/// 1 when the option may be used now. Single player options are closed in multiplayer; an
	/// option of the local player's own slot does not need server rights.
	/// </summary>
	public int GetInteractability(int onePlayerGamesOnly, int serverOnlyInteraction, int disableDuringGameStart, int isPlayerSlotOptionForLocalPlayer)
	{
		if (onePlayerGamesOnly > 0 && general.isMP > 0)
		{
			return 0;
		}
		if (isPlayerSlotOptionForLocalPlayer > 0)
		{
			serverOnlyInteraction = 0;
		}
		return manageUI.GetInteractabilityOfButton(serverOnlyInteraction, disableDuringGameStart);
	}

	public void SetAllElementsInteractability(bool interactable)
	{
		foreach (Selectable s in GetComponentsInChildren<Selectable>())
		{
			s.interactable = interactable;
		}
	}

	public void SetActiveVisual()
	{
		activeVisual.SetActive(true);
	}

	public void SetPassiveVisual()
	{
		activeVisual.SetActive(false);
	}

	void SetTexts(string str)
	{
		text.text = str;
		if (textShadow != null)
		{
			textShadow.text = str;
		}
	}

	static string KeyName(HotkeyData h)
	{
		return h.keyCode == 0 ? "-" : h.keyCode.ToString();
	}

	/// <summary>
	/// A row of the hotkey list: the hotkey's name and key.
	/// </summary>
	public void RefreshHotkeyButton(int nr, HotkeyData h)
	{
		this.nr = nr;
		SetTexts(h.name + ": " + KeyName(h));
	}

	/// <summary>
	/// The button that rebinds a hotkey shows the key it has now.
	/// </summary>
	public void RefreshChangeHotkeyButton(HotkeyData h)
	{
		SetTexts(KeyName(h));
	}

	public void RefreshHotkeyCategoryButton(int category)
	{
		nr = category;
		SetTexts(general.localizationManager.dictionary["hotkey_categories_" + category]);
	}

	public void RefreshMapSizeButton()
	{
		MapSize ms = manageContent.mapSizes[nr];
		SetTexts(ms.name);
		toolTip = ms.unLockable.locked > 0 ? ms.unLockable.unLockDescription : "";
	}

	void SetVisual(bool active)
	{
		if (active)
		{
			SetActiveVisual();
		}
		else
		{
			SetPassiveVisual();
		}
	}

	public void RefreshThisSizeButtonsActivity()
	{
		SetVisual(nr >= 0 && nr < manageContent.mapSizes.Count && general.selectedMapSize == manageContent.mapSizes[nr]);
	}

	/// <summary>
	/// nr is the UI scale in percent.
	/// </summary>
	public void RefreshThisUIScaleButtonsActivity()
	{
		SetVisual(Mathf.RoundToInt(manageUI.canvasScaler.scaleFactor * 100) == nr);
	}

	public void RefreshThisAINumberOptionActivity()
	{
		SetVisual(general.numberOfAIPlayers == nr);
	}

	/// <summary>
	/// Shows the one kind of content the data holds.
	/// </summary>
	public void UpdateWithUnlockedItemData(UnlockedItemData d)
	{
		string str = d.achievement.ToString();
		Sprite sprite = null;
		if (d.race != null)
		{
			str = d.race.name;
			sprite = d.race.sprite;
		}
		else if (d.aiDifficultyLevel != null)
		{
			str = d.aiDifficultyLevel.name;
		}
		else if (d.monsterHuntType != null)
		{
			QuestGiverType q = d.monsterHuntType.questGiverType;
			str = q.qGNames[d.monsterHuntType.qgNameIndex].name;
			sprite = q.sprite;
		}
		else if (d.mapSize != null)
		{
			str = d.mapSize.name;
		}
		else if (d.startRecruitBaseThingType != null)
		{
			str = d.startRecruitBaseThingType.name;
			sprite = d.startRecruitBaseThingType.sprite;
		}
		SetTexts(str);
		if (sprite != null && imageObjectImage != null)
		{
			imageObjectImage.sprite = sprite;
		}
	}
}
