/*
 * Drives the settings and in-game UI for hotkey rebinding, spawned buttons, text bubbles,
 * tooltips, the selected thing's info panel, the return from battle to the world map, and the
 * end-of-game stats and score screen. Hotkey methods share keyBeingSet and selectedHotkeyCategory:
 * listing a category picks a key, binding shows its panel, and a key press resolves conflicts and
 * redraws the list with its second argument set so the selection is kept. Text bubbles are tracked
 * in textBubbles so they can be replaced by type or by target. The stats screen is filled by
 * InitStatsMenu, which resets statsTween, and UpdateStatsMenuTween then animates the score toward
 * its final value and commits it once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class ManageUI : MonoBehaviour
{
	/// <summary>
	/// Rebuilds the hotkey rows for one category, sorted by display name. A positive
	/// dontUpdateKeyBeingBinded leaves the binding panel on the current key; otherwise the first
	/// listed key is selected, or keyBeingSet when the category has no keys.
	/// </summary>
	public void ShowHotkeyListForOneCategory(ManageHotkeys.HotkeyCategory categoryToSelect, int dontUpdateKeyBeingBinded = 0)
	{
		selectedHotkeyCategory = categoryToSelect;
		hotkeysListTitle.text = dict["hotkey_categories_" + ((int)selectedHotkeyCategory).ToString()];
		// Old rows are destroyed first so that repeated calls do not stack duplicate rows.
		foreach (Transform child in hotkeyListContent.transform) {Destroy(child.gameObject);}
		int shownHotkeyCount = 0;
		HotkeyData keyToShowFirst = null;
		foreach (KeyValuePair<string, HotkeyData> keyMapping in manageHotkeys.keyMappings.OrderBy(key => key.Value.name))
		{
			if(keyMapping.Value.category == selectedHotkeyCategory)
			{
				shownHotkeyCount += 1;
				if(keyToShowFirst == null)
				{
					keyToShowFirst = keyMapping.Value;
				}
				// Each row gets its zero-based position in the list, so the first matching hotkey
				// is row 0.
				GameObject selectableHotkey = Instantiate(selectThisHotkeyPrefab, Vector2.zero, Quaternion.identity);
				selectableHotkey.transform.SetParent(hotkeyListContent.transform, false);
				selectableHotkey.transform.Find("Button").GetComponent<MainMenuButtons>().RefreshHotkeyButton(shownHotkeyCount - 1, keyMapping.Value);
			}
		}
		// Each row takes 43 units of height, so seven hotkeys make the scroll content 301 tall.
		hotkeyListContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, shownHotkeyCount * 43);
		if(dontUpdateKeyBeingBinded <= 0)
		{
			if(keyToShowFirst != null)
			{
				ShowHotkeyBindingForOneHotkey(keyToShowFirst);
			}
			else
			{
				ShowHotkeyBindingForOneHotkey(keyBeingSet);
			}
		}
	}

	/// <summary>
	/// Makes keyToShow the key being edited and fills the binding panel. A null key falls back to
	/// the basic hotkey of the first thing type, so keyBeingSet is not null after this call unless
	/// that lookup returns null.
	/// </summary>
	public void ShowHotkeyBindingForOneHotkey(HotkeyData keyToShow, int goToNewBindMode = 0)
	{
		if (keyToShow == null)
		{
			keyToShow = manageHotkeys.GetHotkeyData(ManageHotkeys.HotkeyCategory.thingTypesBasic, manageContent.thingTypes[0].technicalName);
		}
		
		keyBeingSet = keyToShow;
		
	    // Keys without a sprite hide the image instead of showing an empty one.
	    if(keyBeingSet.sprite != null)
	    {
			bindHotkeyImage.gameObject.SetActive(true);
			bindHotkeyImage.sprite = keyBeingSet.sprite;
		}
	    else
	    {
			bindHotkeyImage.gameObject.SetActive(false);
	    }
	    
		bindHotkeyHotkeyTitle.text = keyBeingSet.name;
		bindHotkeyDescription.text = keyBeingSet.description;
		// Clears any earlier overlap notice so it does not carry over to another key.
		bindHotkeyErrorText.text = "";
		changeHotkeyButtonMainMenuButton.RefreshChangeHotkeyButton(keyToShow);
		
		// Automatically go into the new bind mode when pressing a left/right arrow button
		if(goToNewBindMode > 0)
		{
			StartWaitingForHotkeyPress();
		}
	}
	
	// Called when pressing some key
	public void HotkeyAssigningWasPressed(HotkeyData h)
	{
		// Conflicts are only checked when more than one hotkey shares the new key code, since the
		// list includes h itself. Each other key whose overlap with h is not allowed is unbound
		// and saved, and their names are joined with commas into one notice.
		changeHotkeyButtonMainMenuButton.RefreshChangeHotkeyButton(h);
		List<HotkeyData> existingKeys = new List<HotkeyData>();
		existingKeys = manageHotkeys.GetHotkeyDatasWithThatKeyCode(h.keyCode); 
		
		string notification = "";
		int removedKeys = 0;
		if(existingKeys.Count > 1)
		{
			foreach (HotkeyData e in existingKeys)
			{
				if(h != e)
				{
					if(manageHotkeys.OverlapIsAllowed(h, e) <= 0)
					{
						removedKeys += 1;
						// The separator is added only from the second removed name on, so two
						// removals read "A, B".
						if(removedKeys > 1)
						{
							notification += ", ";
						}
						notification += e.name;
						manageHotkeys.UnsetHotkeyAndSave(e);
					}
				}
			}
			
			if(removedKeys > 0)
			{
				notification = dict["hotkeys_removed_overlaping_keys"] + ": " + notification;
				// The notice sound plays only when both the sound setting and sound loading are
				// on.
				if(general.soundSetting > 0 && general.loadSounds > 0)
				{
					manageSound.PlaySoundOnScreen(manageSound.textBubbleSound);
				}
			}
		}
		
		bindHotkeyErrorText.text = notification;
		
		// Redraws the list with the flag set so the panel stays on the key that was just bound.
		ShowHotkeyListForOneCategory(keyBeingSet.category, 1);
	}

	/// <summary>
	/// Leaves the hotkeys menu for settings and reloads the bindings from profile index 1.
	/// </summary>
	public void CancelFromHotkeysMenu()
	{
		hotkeysMenu.SetActive(false);
		settingsMenu.SetActive(true);
		manageHotkeys.LoadHotkeysFromFile(manageHotkeys.hotkeyProfiles[1]);
	}
	
	/// <summary>
	/// Saves the current bindings into profile index 1 before closing, the same profile that Cancel
	/// reloads from.
	/// </summary>
	public void AcceptFromHotkeysMenu()
	{
		manageHotkeys.SaveAllCurrentHotkeysToProfile(manageHotkeys.hotkeyProfiles[1]);
		hotkeysMenu.SetActive(false);
		settingsMenu.SetActive(true);
	}
	
	public void StartWaitingForHotkeyPress()
	{
		// The shadow text copies the main text so the two stay the same.
		changeHotkeyButtonMainMenuButton.text.text = dict["hotkeys_press_a_key"];
		changeHotkeyButtonMainMenuButton.textShadow.text = changeHotkeyButtonMainMenuButton.text.text;
		// Hands keyBeingSet to the hotkey manager to wait for a key, then redraws the list without
		// changing the selection.
		manageHotkeys.StartWaitingForNewKey(keyBeingSet);
		ShowHotkeyListForOneCategory(selectedHotkeyCategory, 1);
	}
	
	/// <summary>
	/// Puts the change button back to showing keyBeingSet, using the button's own row number, and
	/// clears any notice.
	/// </summary>
	public void RestoreChangeHotkeyButton()
	{
		changeHotkeyButtonMainMenuButton.RefreshHotkeyButton(changeHotkeyButtonMainMenuButton.nr, keyBeingSet);
		bindHotkeyErrorText.text = "";
	}
	
	/// <summary>
	/// Unbinds and saves keyBeingSet, then refreshes the button and the list while keeping the same
	/// key selected.
	/// </summary>
	public void UnsetCurrentHotkeyAndSave()
	{
		manageHotkeys.UnsetHotkeyAndSave(keyBeingSet);
		changeHotkeyButtonMainMenuButton.RefreshChangeHotkeyButton(keyBeingSet);
		ShowHotkeyListForOneCategory(selectedHotkeyCategory, 1);
		bindHotkeyErrorText.text = "";
	}
	
    /// <summary>
    /// Reads the first six characters of hex as two-digit red, green and blue pairs with no leading
    /// '#'; for example "FF8000" gives 255, 128, 0. Alpha is always 255. An empty string logs and
    /// returns gray.
    /// </summary>
    public static Color HexToColor(string hex)
    {
		if(hex == "")
		{
			Debug.Log("Hex to color, hex was empty");
			return Color.gray;
		}
		
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        return new Color32(r, g, b, 255);
    }

    /// <summary>
    /// Same parsing as HexToColor but with the caller's alpha byte, and with no empty-string guard.
    /// </summary>
    public static Color HexToColorRGBA(string hex, byte a)
    {
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        return new Color32(r, g, b, a);
    }

    /// <summary>
    /// Subtracts k from each color channel, so (0.5, 0.5, 0.5) with k 0.2 becomes (0.3, 0.3, 0.3).
    /// The three-argument constructor sets alpha to 1 whatever c had, and results below zero are
    /// not clamped here.
    /// </summary>
    public static Color DarkenRgb(Color c, float k)
    {
        return new Color(c.r - k, c.g - k, c.b - k);
    }
	


    /// <summary>
    /// Spawns a thing button under the button grid, initializes it for thingType and refreshes its
    /// availability before returning it.
    /// </summary>
    public GameObject CreateThingButton(ThingType thingType)
    {
	    int newWidth = 0;
	    int newHeight = 0;
	    
	    Transform parent = thingButtonsGridObject.transform;
	    Vector3 pos = new Vector3(newWidth, newHeight, 0);
	    GameObject newObj = Instantiate(prefButton, pos, Quaternion.identity);
	    newObj.transform.SetParent(parent, false);
	    newObj.transform.localPosition = newObj.transform.position;
	    
	    ThingButton thingButton = newObj.GetComponent<ThingButton>();
	    
	    thingButton.Init(thingType);
	    thingButton.RefreshAvailability();
	    return newObj;
    }
    
    /// <summary>
    /// Spawns an in-game action button under the button grid. Type 5 produces a button that is not
    /// interactable.
    /// </summary>
    public GameObject CreateInGameActionButton(int type, Thing owningThing, int furtherType, int showCheckMark = 0)
    {
	    int newWidth = 0;
	    int newHeight = 0;
	    
	    Vector3 pos = new Vector3(newWidth, newHeight, 0);

	    // The prefab's interactable flag is changed only for the moment of Instantiate so the
	    // clone inherits it, then restored so the prefab asset keeps its earlier state.
	    bool wasInteractable = prefInGameActionButton.GetComponent<Button>().interactable;
	    bool newState = true;
	    if (type == 5)
	    {
		    newState = false;
	    }
	    else
	    {
		    newState = true;
	    }
	    prefInGameActionButton.GetComponent<Button>().interactable = newState;
	    
	    GameObject newObj = Instantiate(prefInGameActionButton, pos, Quaternion.identity);
	    
	    prefInGameActionButton.GetComponent<Button>().interactable = wasInteractable;
	    
	    newObj.transform.SetParent(thingButtonsGridObject.transform, false);
	    newObj.transform.localPosition = newObj.transform.position;
	    
	    InGameActionButton inGameActionButton = newObj.GetComponent<InGameActionButton>();
	    inGameActionButton.Init(type, owningThing, furtherType, showCheckMark);

        return newObj;
    }
    
    /// <summary>
    /// Spawns a placeholder object in the button grid with no behavior attached.
    /// </summary>
    public GameObject CreateButtonGridEmptySpot()
    {
	    int newWidth = 0;
	    int newHeight = 0;
	    
	    Vector3 pos = new Vector3(newWidth, newHeight, 0);
	    
	    GameObject newObj = Instantiate(prefButtonGridEmptySpot, pos, Quaternion.identity);
	    
	    newObj.transform.SetParent(thingButtonsGridObject.transform, false);
	    newObj.transform.localPosition = newObj.transform.position;
	    
	    return newObj;
    }

    /// <summary>
    /// Creates a text bubble and registers it in textBubbles. For any type other than general,
    /// existing bubbles of that type are destroyed first, so at most one such bubble stays live.
    /// </summary>
    public TextBubble CreateTextBubble(string ttext, GameObject targetGameObject, float duration, TextBubbleType textBubbleType = TextBubbleType.general, float offY = 0)
    {
	    if(textBubbleType != TextBubbleType.general)
	    {
		    // Walks the list backward so that entries removed during DestroyDetailed do not shift
		    // the ones still to be visited.
		    for (int i = textBubbles.Count - 1; i >= 0; i--)
		    {
			    TextBubble tb = textBubbles[i];
			    if(tb.textBubbleType == textBubbleType)
			    {
				    tb.DestroyDetailed();
			    }
		    }
	    }

        Vector3 pos = Vector3.zero;
        GameObject newObj = Instantiate(prefTextBubble, pos, Quaternion.identity);
        newObj.transform.SetParent(textBubblesGroup.transform);
        // offY raises or lowers the bubble's start height and is also passed to Init.
        newObj.transform.localPosition = new Vector3(newObj.transform.position.x, newObj.transform.position.y + offY, newObj.transform.position.z);
        newObj.transform.localScale = Vector3.one;

        TextBubble textBubble = newObj.GetComponent<TextBubble>();
        textBubble.Init(ttext, targetGameObject, duration, textBubbleType, offY);
        
        if (targetGameObject != null)
        {
	        // Runs after the new bubble exists but before it is added to textBubbles, so older
	        // bubbles on the same target are removed and the new one is kept.
	        DestroyTextBubblesWithTarget(targetGameObject);
        }
        
        textBubbles.Add(textBubble);
        return textBubble;
    }

	/// <summary>
	/// Destroys every tracked bubble whose target is targetGameObject.
	/// </summary>
	public void DestroyTextBubblesWithTarget(GameObject targetGameObject)
	{
		for (int i = 0; i < textBubbles.Count; i++)
        {
            if (textBubbles[i].targetObject == targetGameObject)
            {
	            textBubbles[i].DestroyDetailed();
            }
        }
	}
	
	/// <summary>
	/// Destroys every tracked bubble of the given type.
	/// </summary>
	public void DestroyTextBubblesOfType(TextBubbleType textBubbleType)
	{
		for (int i = 0; i < textBubbles.Count; i++)
        {
			if(textBubbles[i].textBubbleType == textBubbleType)
			{
				textBubbles[i].DestroyDetailed();
			}
		}
	}

    /// <summary>
    /// Both parameters are ignored; this always switches to buttons group 0 with no selection.
    /// </summary>
    public void RefreshButtonsGroupWithSelected(int refreshIfDefaultGroupIsActive, int switchToCurrentButtonsGroup = 0)
    {
        SwitchToButtonsGroup(0, null);
    }

    /// <summary>
    /// Shows a text tooltip at screen point (tx, ty). The text is wrapped to tooltipMaxLineLength,
    /// and the hide timer is restarted.
    /// </summary>
    public void ShowToolTip(float tx, float ty, string str, int ignoreScreenEdge = 0)
    {
        HideToolTip();
        
        toolTipTextComponent.color = Color.white;
        // Compared with the wrapped text stored last time; when they match, the wrapping step is
        // skipped.
        if (toolTipText != str)
        {
            toolTipText = StringMaxWidth(str, tooltipMaxLineLength);
        }
        toolTipTextComponent.text = toolTipText;

        // The width is read after the new text is assigned so the edge clamp below uses this
        // tooltip's size.
        UpdateToolTipWidth();
        toolTipGroup.SetActive(true);
        
        float x;
        float y;
        if (ignoreScreenEdge > 0)
        {
	        // For ingame tooltips
	        x = tx;
	        y = ty;
        }
        else
        {
	        // For mouse button over tooltips
	        float tpmax = 100;
            // Keeps the tooltip on screen. On a 1920-wide screen with a 300-wide tooltip, tx 1800
            // becomes 1620, and y is kept between 100 and the screen height.
            x = Mathf.Clamp(tx, 0, Screen.width - (toolTipWidth));
            y = Mathf.Clamp(ty, tpmax, Screen.height);
        }
        
        
        // Moving by the difference between target and current position places the group exactly at
        // (x, y).
        Vector3 pos = new Vector3(x, y, toolTipGroup.transform.position.z) - toolTipGroup.transform.position;
        toolTipGroup.transform.Translate(pos);
        hideToolTipTimer = toolTipDuration;
        hideTooltipIfMouseButtonNotHeld = 0;
    }
    
    /// <summary>
    /// Shows the rich tooltip for a buyable thing type. x is first limited to 400 short of the
    /// right edge, then clamped again using the tooltip's real width after its content is updated.
    /// </summary>
    public void ShowToolTipForBuyables(float x, float y, ThingType thingType, Token token = null)
    {
	    x = Mathf.Min(x, Screen.width - 400);
	    
	    
	    HideToolTip();
	    
	    toolTipForBuyablesObject.SetActive(true);
	    toolTipForBuyables.thingType = thingType;
	    toolTipForBuyables.UpdateContentAndSize(token);
	    
	    hideToolTipTimer = toolTipDuration;
	    
	    x = Mathf.Clamp(x, 0, Screen.width - toolTipForBuyables.toolTipRT.rect.width);
	    // The lower bound keeps the tooltip's full height plus one button size above the bottom
	    // edge.
	    y = Mathf.Clamp(y, toolTipForBuyables.toolTipRT.rect.height + buttonSize, Screen.height);
	    
	    Vector3 pos = new Vector3(x, y, toolTipForBuyablesObject.transform.position.z) - toolTipForBuyablesObject.transform.position;
	    toolTipForBuyablesObject.transform.Translate(pos);
    }
    
    /// <summary>
    /// Converts integer world coordinates in thousandths to a screen point. xx 2500, yy 4000 and
    /// angleY 500 give the world point (2.5, 2.0). The tooltip is then shown with the screen-edge
    /// clamp applied.
    /// </summary>
    public void ShowToolTipFromWorldPoint(int xx, int yy, string str)
    {
	    HideToolTip();

	    Vector3 pos = Camera.main.WorldToScreenPoint(new Vector3((float)xx / 1000f, (float)yy / 1000f * general.angleY/1000, 0));
	    
	    ShowToolTip(pos.x, pos.y, str);
    }

    /// <summary>
    /// Hides both tooltip kinds. The text color is made transparent, and ShowToolTip sets it back
    /// to white.
    /// </summary>
    public void HideToolTip()
    {
        toolTipTextComponent.color = new Color32(0, 0, 0, 0);
        toolTipGroup.SetActive(false);
        toolTipForBuyablesObject.SetActive(false);
    }

    private void UpdateToolTipWidth()
    {
        // Read from the tooltip's RectTransform; used by the edge clamp in ShowToolTip.
        toolTipWidth = toolTipGroup.GetComponent<RectTransform>().rect.width;
    }

    public void HideThingStatsAndCommands()
    {
	    // Does nothing before the app has finished initializing or when there is no stats-rows
	    // manager.
	    if(manageContent.appInitializationDone <= 0 || manageStatsRows == null)
	    {
		    return;
	    }

        manageStatsRows.RemoveStatsRows();
        infoPanelImage.gameObject.SetActive(false);
        statsBackObject.SetActive(false);
        if (thingCommands != null)
        {
            thingCommands.SetActive(false);
        }
    }

    /// <summary>
    /// Fills the info panel with the thing's name, sprite, owner color, stat rows and ability
    /// buttons. Calling again with the same thing returns early, so the panel is only rebuilt when
    /// the selection changes.
    /// </summary>
    public void ShowThingStatsAndCommands(Thing t)
    {
	    if(manageMatch.ThingIsNull(t) > 0)
	    {
		    return;
	    }

	    if (t == lastThingToShowStatsFor)
	    {
		    return;
	    }

	    lastThingToShowStatsFor = t;
	    
        HideThingStatsAndCommands();
        statsBackObject.SetActive(true);
        infoPanelImage.gameObject.SetActive(true);

        string name = "";
        // Things with isKing set are labeled with their player's name instead of their type name.
        if (t.isKing > 0)
        {
            name = t.player.name;
        }
        else
        {
            name = t.thingType.name;
        }
        if(general.debugModeCE > 0)
        {
	        name = name + " " + t.permaId;
        }
        thingStatsNameText.text = name;
        infoPanelImage.sprite = t.thingType.spriteSizeFixedForUI;
        // Falls back to the plain sprite when no UI-sized sprite exists.
        if(t.thingType.spriteSizeFixedForUI == null)
        {
	        infoPanelImage.sprite = t.thingType.sprite;
        }
        infoPanelImage.material = t.player.colorScheme.material;
        
        selectedThingOwnerColor.color = t.player.colorScheme.color;
        selectedThingOwnerToolTipShower.tipText = t.player.name ?? "";
        
        manageStatsRows.CreateStatsRowsForThing(t, thingStatsColumn1, thingStatsColumn2);

        if (thingCommands != null)
        {
	        // Without an overworld, the commands panel shows whenever the thing has any ability.
	        // With an overworld, it shows only if at least one ability is not hidden there; the
	        // loop stops at the first such ability, so the count is at most 1.
	        int countOfNonOverWorldAbilities = t.abilities.Count;
	        if(general.gameMode.hasOverWorld > 0)
	        {
		        countOfNonOverWorldAbilities = 0;
		        foreach (Ability ability in t.abilities)
		        {
			        if(ability != null && ability.hideInOverWorld <= 0)
			        {
				        countOfNonOverWorldAbilities += 1;
				        break;
			        }
		        }
	        }

	        if (countOfNonOverWorldAbilities > 0)
	        {
		        thingCommands.SetActive(true);
	        }
	        else
	        {
		        thingCommands.SetActive(false);
	        }
        }

        // Old ability buttons are cleared before new ones are made.
        foreach (Transform child in thingCommandsContent)
        {
            Destroy(child.gameObject);
        }

        for (int i = 0; i < t.abilities.Count; i++)
        {
            Ability q = t.abilities[i];
	        if(q.hideInOverWorld <= 0 || general.gameMode.hasOverWorld <= 0)
	        {
		        GameObject o = Instantiate(thingCommandButtonpref, thingCommandsContent);
		        // The button gets the ability's index in the full abilities list, so abilities
		        // that are skipped leave gaps in the indices used.
		        o.GetComponent<AbilityButton>().Init(t, q, i);
	        }
        }
        
        general.abilityStatsUI.ShowAbilityEffectsForThing(t);
    }

    /// <summary>
    /// Switches the view from a battle back to the world map. If the last battle had a world
    /// circle, it recomputes that circle's strengths, owner and visuals and may give the battle
    /// reward. Does nothing but log an error when the game mode has no overworld.
    /// </summary>
    public void FromBattleToWorld()
    {
	    if(general.gameMode.hasOverWorld <= 0)
	    {
		    Debug.LogError("FromBattleToWorld: gamemode has no overworld");
		    return;
	    }
	    
	    general.viewID = ViewID.world;
        inGameUI.SetActive(false);
        HideAllMenus();
        manageCursors.SetCursorDefault();
        general.worldUI.Refresh();
        if (worldManager.lastBattle != null)
        {
        	
            if (worldManager.lastBattle.worldCircle != null)
            {
            	WorldCircle wc = worldManager.lastBattle.worldCircle;
                
                // This needs to know the belongingish strengths for everyone
                
                foreach(Player p in general.players)
                {
                	if(p != null)
                	{
                		// Every non-null player is queued so that the refresh below recomputes
                		// strength for all of them.
                		wc.needsTorefreshStrengthOfPlayers.Add(p);
                	}
                }
                
                wc.RefreshStrengthOfQuedPlayers();
                
                wc.RefreshOwner();
                wc.RefreshThingVisualPositionsTween();
                managePowers.RestoreOrCleanHelpCircleAfterBattle();

                if (worldManager.needsRewardForLastBattle > 0) // eli jos garrison battlessa voitettu
                {
                	general.questManager.CheckToCancelNonStartedQuestsThatUseClearedCircle(worldManager.lastBattle.worldCircle);
                    // Reset before the reward is given, so the reward is paid once for this
                    // battle.
                    worldManager.needsRewardForLastBattle = 0; // es4 ei pit33 antaa uudelleen, jos player palaa worldviewhin battlen jalkeen muuten kuin tasta
                    long adjustedHostileStrength = worldManager.lastBattleHostileStrengthAtStart;
                    
                    // if ai difficulty is above normal, increase the reward by scaling ai strength back down
			    	if(general.selectedAIDifficulty.aiWorldProfitFactor > 1000)
			    	{
			    		// Scales the hostile strength down for harder AI settings. Strength 6000
			    		// with factor 1500 gives 6000 × 1000 / (500 + 750) = 4800.
			    		adjustedHostileStrength = (adjustedHostileStrength * 1000) / (500 + general.selectedAIDifficulty.aiWorldProfitFactor / 2);
			    	}
                    
                    general.rewardsManager.GiveRewardAfterBattle(adjustedHostileStrength, worldManager.lastBattle.worldCircle);
                }
            }
        }
        worldManager.SelectMyWorldThing();

        // The pre-battle camera is not restored while a save is loading.
        if (general.saving.loadingIsInProgress <= 0)
        {
	        cameraMoves.RestorePreBattleCamera();
        }

    }
    
    /// <summary>
    /// Hides every other menu and shows the stats screen over the menu background. InitStatsMenu
    /// restarts the score animation, then the stats text is filled, followed by the unlocked menu
    /// if anything was recently unlocked and the auto-surrender check.
    /// </summary>
    public void ShowStatsMenu()
    {
        inGameUI.SetActive(false);
        inGameMenu.SetActive(false);
        loadGameMenu.SetActive(false);
        saveGameMenu.SetActive(false);
        settingsMenu.SetActive(false);
        confirmQuitMatchmenu.SetActive(false);
        confirmQuitSeriesMenu.SetActive(false);
        notRespondingMenu.SetActive(false);
        localizationMenu.SetActive(false);
        hotkeysMenu.SetActive(false);
        regionMenu.SetActive(false);
        discordMenu.SetActive(false);
        
        menuBackDarken.SetActive(false);
        
        menuBackImage.SetActive(true);
        statsMenu.SetActive(true);
        
        manageCursors.SetCursorDefault();
        InitStatsMenu();

        ShowStatsMenuContentAfterNonOverworldGame();
        
        if(general.recentlyUnlockedItems.Count > 0)
        {
	        ShowUnlockedMenu();
        }

        ShowAutoSurrenderMenuIfAppropriate();
    }

    /// <summary>
    /// Leaves the stats screen for the lobby list. The match is paused and game state is reset
    /// before the leaderboard refresh and the lobby list are shown.
    /// </summary>
    public void QuitFromStatsMenuToLobbyList()
    {
	    manageMatch.Pause();
        general.isInMainMenu = 1;
        menuBackImage.SetActive(true);
        statsMenu.SetActive(false);
        confirmQuitMatchmenu.SetActive(false);
        confirmQuitSeriesMenu.SetActive(false);
	    general.ResetBeforeNextGame();
	    general.DownloadAndRefreshLeaderBoardScores();
	    buildNumberGroup.SetActive(true);
	    ShowLobbyList();
    }

    /// <summary>
    /// Leaves the stats screen for multiplayer setup for a rematch. Players are recreated, so their
    /// names are saved first and put back afterward with a "*" added.
    /// </summary>
    public void FromStatsToMPSetup()
    {
	    List<string> oldNames = new List<string>();
	    foreach (Player p in general.players)
	    {
		    oldNames.Add(p.name);
	    }	    
	    
	    general.isInMainMenu = 1;
	    multiStep1Menu.SetActive(true);
	    statsMenu.SetActive(false);
	    unlockedMenu.SetActive(false);
	    confirmQuitMatchmenu.SetActive(false);
	    confirmQuitSeriesMenu.SetActive(false);
	    HideOverlays();
        general.CreatePlayers(); // careful with resetting player ids!
        if (general.isMP <= 0)
        {
	        // Outside multiplayer, player slot 4 gets the race chosen locally.
	        general.players[4].race = general.locallySelectedRace;
        }
        net.ResetNetGame(0);
	    general.ResetSetSeed(1);
	    int backID = 0;
        // Players with host rights or server role go back to setup with back ID 2; others use 0.
        if (net.LocalPlayerHasHostRightsOrIsServer() > 0)
        {
	        backID = 2;
        }
        ShowMPMatchSetup(backID, 1);
        
        // This to keep players name history
	    for (int i = 0; i < Mathf.Min(general.players.Count, oldNames.Count); i++)
	    {
		    general.players[i].name = oldNames[i] + "*";	    
	    }
	    
        if (net.myPlayerNet != null)
        {
	        // A server updates who controls each player, sets the host's details and sends the
	        // settings. A client with host rights only sends the settings. Any other client marks
	        // itself ready and sends its name and race.
	        if (net.myPlayerNet.isServer)
	        {
		        general.UpdateWhoControlsWhatPlayer();
		        net.myPlayerNet.SetHostPlayersNameAndInfo();
		        net.SendNewSettingsToEveryoneOrToServer();
	        }
	        else if (net.LocalPlayerHasHostRightsOrIsServer() > 0)
	        {
		        net.SendNewSettingsToEveryoneOrToServer();
	        }
	        else
	        {
		        net.myPlayerNet.IfIControlAPlayerThenSetMeReadyAndSendNewNameAndRaceInfo(1);
	        }
        }
    }

    
    /// <summary>
    /// Opens race selection. Only races selectable by the player and in multiplayer get buttons.
    /// spMPOrFindOpponent 0 shows the single-player buttons, 2 shows the find-opponent buttons, and
    /// any other value shows the multiplayer buttons.
    /// </summary>
    public void ShowRacesMenu(int spMPOrFindOpponent)
    {
        newGameRacesMenu.SetActive(true);
        startMenu.SetActive(false);

        foreach (Transform child in raceButtons.transform)
        {
            Destroy(child.gameObject);
        }

        foreach (Race race in manageContent.races)
        {
            if (race.selectableByPlayer > 0 && race.selectableInMultiplayer > 0)
            {
                GameObject rBu = Instantiate(raceButtonPref, Vector2.zero, Quaternion.identity, raceButtons.transform);
                rBu.GetComponent<RaceButton>().Init(race);
            }
        }

        ActivateRaceAndShowDescription(general.locallySelectedRace);
        
        switch (spMPOrFindOpponent)
	    {
		    case 0:
			    mpButtonsRaces.SetActive(false);
		        spButtonsRaces.SetActive(true);
		        findOpponentButtonsRaces.SetActive(false);
			    break;
		    case 2:
			    mpButtonsRaces.SetActive(false);
			    spButtonsRaces.SetActive(false);
			    findOpponentButtonsRaces.SetActive(true);
				break;
		    default: // pickForMP
			    mpButtonsRaces.SetActive(true);
			    spButtonsRaces.SetActive(false);
			    findOpponentButtonsRaces.SetActive(false);
			    break;
		}
		
        RefreshRaceButtonsActivity();
    }
    
    /// <summary>
    /// Restarts the score tween at 0.01 and fills the end-of-game player dropdown with colored
    /// names. Dedicated server hosts are left out, and AI players get an AI label.
    /// </summary>
    private void InitStatsMenu()
    {
        statsTween = 0.01f;
        
	    List<string> names = new List<string>();
    	foreach (Player p in general.players)
    	{
    		if (p.playerNet == null || p.playerNet.isDedicatedServerHost <= 0)
    		{
		        string n = p.name;
		        if(p.isHumanPlayer <= 0)
		        {
			        n = n + " (" + dict["game_end_stats_ai"] + ")";
		        }

		        n = "<color=#" + p.colorScheme.hex + "> " + n + "</color>";
		        
		        names.Add(n);
	        }
    	
	        // This block sits inside the player loop, so it repeats for each player with the names
	        // gathered so far; the last pass sets the dropdown from the full list and selects the
	        // local player.
	        if (general.locallyControlledPlayer != null)
	        {
		        if (general.locallyControlledPlayer.battleStats != null)
		        {
			        general.score = general.locallyControlledPlayer.battleStats.CalcScore();
		        }
		        else
		        {
			        Debug.LogError("InitStatsMenu: calculate score nulls: p = " + p + " p.battleStats = " + p.battleStats);
		        }
		        UpdateDropDownOptions(manageWorldStats.gameEndStatsDropDown, names, 1);
		        manageWorldStats.gameEndStatsDropDown.value = PlayerIndexInDropdownOptions(general.locallyControlledPlayer.id, manageWorldStats.gameEndStatsDropDown);
				manageWorldStats.SetGameEndStatsPlayer(general.locallyControlledPlayer);
	        }
    	}
    }
    
    /// <summary>
    /// Maps a player id to its dropdown index. When a dedicated server host is present, ids above
    /// firstPlayerIdThatsHumanOrAI move down by one because the host has no entry. For example,
    /// with that first id at 2, player 4 maps to index 3. Results are clamped to the option range,
    /// and the id equal to the first one logs an error and returns 0.
    /// </summary>
    private int PlayerIndexInDropdownOptions(int playerId, Dropdown dd)
    {
	    // Works only when dedicated server is there or not
	    // The play area dropdown test includes also dedi server dropdown for simplicity
	    
	    if(general.statsManager.GetHasDediServer() <= 0 || playerId < general.firstPlayerIdThatsHumanOrAI)
	    {
		    return Mathf.Clamp(playerId, 0, dd.options.Count - 1);
	    }
	    else if(playerId > general.firstPlayerIdThatsHumanOrAI)
	    {
		    return Mathf.Clamp(playerId - 1, 0, dd.options.Count - 1);
	    }
	    else
	    {
		    Debug2.LogError("PlayerIndexInDropdownOptions: should not call this for player who's id = firstPlayerIdThatsHumanOrAI when " +
		                    " gameEndStatsDropDownValuesExcludedDediServerHost = " + general.statsManager.GetHasDediServer());
		    return 0;
	    }
    }

    /// <summary>
    /// Closes the stats screen and returns to the in-game UI. InitStatsMenu runs again, so the
    /// score animation restarts the next time the screen is shown.
    /// </summary>
    public void HideStatsMenuAndReturnToGame()
    {
	    inGameUI.SetActive(true);
        inGameMenu.SetActive(false);
        menuBackDarken.SetActive(false);
        menuBackImage.SetActive(false);
        statsMenu.SetActive(false);
        InitStatsMenu();
    }

    public void ShowStatsMenuContentAfterNonOverworldGame()
    {
	    if (general.locallyControlledPlayer == null)
	    {
		    Debug.LogError("ShowStatsMenuAfterNonOverworld Localplayer null");
		    return;
	    }
	    
	    if (general.locallyControlledPlayer.battleStats == null)
	    {
		    Debug.LogError("ShowStatsMenuAfterNonOverworld: Localplayer.battlestats null");
		    return;
	    }

	    string statsText = "";

	    // p is read before the fallback below, so if no player was selected yet, this pass leaves
	    // the text empty even though the local player is then selected.
	    Player p = manageWorldStats.selectedPlayer;

	    if (p == null || p.battleStats == null)
	    {
		    if (general.locallyControlledPlayer != null && general.locallyControlledPlayer.battleStats != null)
		    {
				manageWorldStats.SetGameEndStatsPlayer(general.locallyControlledPlayer);
		    }
	    }
	    
	    if (p != null && p.battleStats != null)
	    {
		    statsText = p.battleStats.GetStatsString(general, 1);

		    // A player with no stat lines shows "-" instead of a blank.
		    if (statsText == "")
		    {
			    statsText = "-";
		    }
	    }

        finishedStatsGeneralText.text = statsText;
        
        // We now make the stats text item show all rows at once
        finishedStatsCreatedText.text = "";
        finishedStatsDestroyedText.text = "";

        int lineEndings = GetNumberOfLineEndings(statsText);

        // Content height is 22 units per line ending, so ten line endings make it 220 tall.
        gameEndStatsContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, lineEndings * 22);
    }

    /// <summary>
    /// Advances the animated score on the stats screen and sets which button set is shown. The
    /// shown score is round(statsTween × score), so a score of 1000 at tween 0.5 shows 500.
    /// </summary>
    private void UpdateStatsMenuTween()
    {
        int score = Mathf.RoundToInt((statsTween) * general.score);
        int helpscore = Mathf.Max(score, general.highScore);
        // Once the tween has ended, totalScoreEver already holds the battle's score.
        int elhelpscore = general.totalScoreEver + (statsTween == 1 ? 0 : score);

        if(statsMenu.activeSelf == false)
	    {
		    return;
	    }
	    
        // If the game ended because of an issue, or there is no host, only the desync buttons
        // show. Otherwise the ongoing or finished buttons show, depending on whether a battle is
        // still running.
        if (net.GameEndedBecauseOfIssue() <= 0)
        {
	        if (net.hostPlayerNet != null)
	        {
		        matchDesyncedButtonsStatsMenu.SetActive(false);
		        if (general.battleIsOngoing > 0)
		        {
			        matchOngoingButtonsStatsMenu.SetActive(true);
			        matchFinishedButtonsStatsMenu.SetActive(false);
		        }
		        else
		        {
			        matchOngoingButtonsStatsMenu.SetActive(false);
			        matchFinishedButtonsStatsMenu.SetActive(true);
		        }
	        }
	        else
	        {
		        matchOngoingButtonsStatsMenu.SetActive(false);
		        matchFinishedButtonsStatsMenu.SetActive(false);
		        matchDesyncedButtonsStatsMenu.SetActive(true);
	        }
        }
        else
        {
	        matchOngoingButtonsStatsMenu.SetActive(false);
	        matchFinishedButtonsStatsMenu.SetActive(false);
    	    matchDesyncedButtonsStatsMenu.SetActive(true);
        }
        
        Dictionary<string, string> d = general.localizationManager.dictionary;
        
        // Improved with fast-forward
        if (statsTween >= 0.98f && statsTween != 1)
        {
            statsTween = 1;
            score = Mathf.RoundToInt((statsTween) * general.score);
            helpscore = Mathf.Max(score, general.highScore);
            elhelpscore = general.totalScoreEver + score;
	        general.highScore = Mathf.Max(general.highScore, helpscore);
	        general.totalScoreEver = general.totalScoreEver + score;
	        general.SetScores();
	        return;
        }
        else
        {
        	// Eases toward 1 by 2% of the remaining gap each call; from 0.01 the next value is
        	// 0.01 + 0.99 × 0.02 = 0.0298.
        	statsTween = statsTween + (1 - statsTween) * 0.02f;
        }

        switch (manageMatch.matchFinishResult)
	    {
		    case -2:
		        scoreBigText.text = d["server_you_disconnected"] + ". " + d["game_end_stats_score"] + ": " + (score);
			    break;
		    case -1:
		        scoreBigText.text = d["server_you_disconnected"] + "! " + d["game_end_stats_score"] + ": " + (score);
			    break;
		    case 0:
		        // In coop, a loss before lockstep ID 2 is labeled as quitting instead of defeat.
		        if(general.coopMode <= 0 || lockstepIDatLastGameFinishedMoment >= 2)
		        {
			        scoreBigText.text = d["game_end_stats_defeat"] + " " + d["game_end_stats_score"] + ": " + (score);
		        }
		        else
		        {
			        scoreBigText.text = d["game_end_stats_quitted"] + " " + d["game_end_stats_score"] + ": " + (score);
		        }
			    break;
		    case FinishResult.victory:
		        scoreBigText.text = d["game_end_stats_victory"] + " " + d["game_end_stats_score"] + ": " + (score);
			    break;
		    case 2:
		        scoreBigText.text = d["game_end_stats_defeat"] + " " + d["game_end_stats_score"] + ": " + (score);
			    break;
		    default:
			    break;
		}

        scoreSmallText.text = d["game_end_stats_highscore"] + ": " + NumbersToKilosMegasBillions(helpscore);
        scoreSmallText.text = scoreSmallText.text + "\n" + d["game_end_stats_total_score"] + ": " + NumbersToKilosMegasBillions(elhelpscore);

        ThingType rankThingType = GetThingTypeFromScore(score);


        rankImage.sprite = rankThingType.sprite;
        // The rank number comes from tempRankIndex, read after GetThingTypeFromScore.
        rankNameText.text = d["game_end_stats_rank"] + " " + tempRankIndex + ": " + rankThingType.name;
    }

    /// <summary>
    /// Returns 1 when a click should count as on the UI. Unless checkingCreatingThing is positive,
    /// this is also the case while a thing is being placed.
    /// </summary>
    public int ClickedOnUI(int checkingCreatingThing = 0)
    {
	    if(checkingCreatingThing <= 0)
	    {
		    if(creatingThing.thingType != null)
		    {
			    // When placing a thing, we don't want to select clicked ui stuff also, since we skip deselecting-overlay targets for that, this
			    return 1;
		    }
	    }
	    
        if (EventSystem.current.IsPointerOverGameObject() == true)
        {
            return 1;
        }

        return 0;
    }
    
    /// <summary>
    /// Returns 1 only when the pointer is over a UI element, with no placement check.
    /// </summary>
    public int IsOverUI()
    {
	    if (EventSystem.current.IsPointerOverGameObject() == true)
	    {
		    return 1;
	    }
	    return 0;
    }
}
