/*
 * Runs the token equip screen. It rebuilds slot widgets from token lists and lets the player pick
 * two slots in turn to swap their tokens. It also offers upgrade, downgrade, sell and unequip
 * actions on the selected slot. Init must run first, because every other member reads the sibling
 * components it caches. ShowTokenAssigningMenuForPlayer fills the creature list, the
 * available-token panel and either one creature's token page or the world and recruit page. Most
 * actions finish through ShowSameTokenAssigningMenu, which rebuilds everything from selectedPlayer
 * and selectionOfThingTypes, while Update polls selectedTokenUISlot each frame to set button
 * states.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TokenAssigningUI : MonoBehaviour
{
	public GameObject tokensMenu;

	public GameObject tokenThingTypePrefab;

	public Transform tokenThingTypesParent;

	/// <summary>
	/// Fetched from tokenThingTypesParent in Init; ShowThingTypesList changes its cell size
	/// according to how many creatures are listed.
	/// </summary>
	private GridLayoutGroup thingTypesGridLayoutGroup;

	public GameObject tokenUISlotPrefab;

	public GameObject tokenUISlotWithNamePrefab;

	public Transform playerInventoryParent;

	/// <summary>
	/// The first slot of a two-click swap. SelectTokenUISlot swaps its token with the next picked
	/// slot and then clears it, and Update reads it every frame to enable or disable the buttons.
	/// </summary>
	public TokenUISlot selectedTokenUISlot;

	public GameObject oneThingTypeMenu;

	public GameObject worldTokensMenu;

	public Transform worldTokensParent;

	public Transform recruitTokensParent;

	public GameObject tokenCheatsBlock;

	public Button upgradeSelectedTokenButton;

	public Button downgradeSelectedTokenButton;

	public ToolTipShower upgradeSelectedToolTipShower;

	public Text upgradeSelectedTokenButtonText;

	public GameObject yourAvailableTokensPanel;

	public GameObject worldTokensButtonObject;

	/// <summary>
	/// Becomes 1 the first time the world-tokens button is made visible, so the button stays
	/// visible on later openings even if the player's world and recruit token counts drop; NewGame
	/// resets it to 0.
	/// </summary>
	public int worldTokensButtonHasBeenShown;

	public GameObject hostileCircleAttackDontAttack;

	/// <summary>
	/// Set by ShowCircleAITokensOfOwner and read by AttackCircle and by the adjacency test that
	/// shows the attack panel.
	/// </summary>
	public WorldCircle circleWeShowTokensFor;

	public Text selectThingTypeTitle;

	public GameObject leftButtonsPanel;

	public Button sellButton;

	public Text sellButtonText;

	public Image selectedThingTypePortrait;

	public Image selectedThingTypePortraitShadow;

	public Text selectedThingTypeName;

	public Transform thingTypeTokensParent;

	public GameObject abilityTokenLinePrefab;

	public Transform abilitiesTokensParent;

	public RectTransform abilitiesTokensBackRT;

	/// <summary>
	/// Creature whose token page is open; null means the world and recruit page is showing, which
	/// SelectTokenUISlot uses to decide whether to switch pages.
	/// </summary>
	public ThingType selectedThingType;

	public Player selectedPlayer;

	public GameObject thingTokensObject;

	/// <summary>
	/// The creature list passed to the last ShowTokenAssigningMenuForPlayer call, reused by
	/// ShowSameTokenAssigningMenu for every rebuild.
	/// </summary>
	private List<ThingType> selectionOfThingTypes;

	/// <summary>
	/// Every slot created by ShowTokenList since the menu was last opened; cleared on opening and
	/// in NewGame, and searched by FindTokenUISlotWithTokenInAssignTokens to find a token's slot
	/// after a rebuild.
	/// </summary>
	private List<TokenUISlot> tokenUISlotsListSinceLastAssignTokensRefresh = new List<TokenUISlot>();

	/// <summary>
	/// Ability rows on the current creature page, kept so a swap can refresh their token lists
	/// without rebuilding the whole page.
	/// </summary>
	private List<AbilityUnderThingTypeUI> abilityUnderThingTypeUIs = new List<AbilityUnderThingTypeUI>();

	public Transform selectedThingStatRowsContent;

	public Text creatureTokensTitle;

	public Text abilityTokensTitle;

	public Scrollbar oneThingTypeScrollBar;

	/// <summary>
	/// Set to 1 when the creature page is rebuilt so LateUpdate resets the scroll bar once more in
	/// the same frame.
	/// </summary>
	private int needsToScrollOneThingTypeScrollBar;

	public Scrollbar worldAndRecruitTokensScrollBar;

	private int needsToScrollWorldAndRecruitTokensScrollBar;

	public BarInUI thingTypeLevelBar;

	public Text thingTypeLevelText;

	public Token lastTokenThatWasMoved;

	/// <summary>
	/// Becomes 1 after the first successful swap; while it is 0, every menu opening picks a
	/// creature automatically.
	/// </summary>
	public int hasEquippedAnyTokens;

	public GameObject tokenToolTipGameObject;

	private TokenToolTip tokenToolTip;

	/// <summary>
	/// Countdown in seconds until the tooltip hides; it holds hideToolTipTimerOffValue when no
	/// countdown is running.
	/// </summary>
	private float hideToolTipTimer;

	private float hideToolTipTimerOffValue;

	private float toolTipDuration;

	public GameObject tokenGeneralTipObject;

	/// <summary>
	/// Once the general tip is hidden it stays hidden on later openings, even for the local player.
	/// </summary>
	private int tokenGeneralObjectHasBeenHidden;

	private General general;

	private ManageUI manageUI;

	private ManageContent mg;

	private ManageSound manageSound;

	private ManageTokens manageTokens;

	private LocalizationManager localizationManager;

	public void Init()
	{
		general = GetComponent<General>();
		manageUI = GetComponent<ManageUI>();
		mg = GetComponent<ManageContent>();
		manageSound = GetComponent<ManageSound>();
		manageTokens = GetComponent<ManageTokens>();
		localizationManager = GetComponent<LocalizationManager>();
		thingTypesGridLayoutGroup = tokenThingTypesParent.GetComponent<GridLayoutGroup>();
		// The tooltip hides about 0.05 seconds after the last ShowTokenToolTip call, unless that
		// call is repeated within that time.
		toolTipDuration = 0.05f;
		// Sentinel that no countdown reaches, because Update switches the timer to this value as
		// soon as it drops to zero or below.
		hideToolTipTimerOffValue = -9999f;
		if (tokenToolTipGameObject != null)
		{
			tokenToolTip = tokenToolTipGameObject.GetComponent<TokenToolTip>();
		}
		else
		{
			Debug.LogError("Must refer to token tooltip object in scene");
		}
	}

	private void Update()
	{
		// Nothing runs until the application has finished initializing, since the fields used
		// below may not be ready.
		if (general.manageContent.appInitializationDone <= 0)
		{
			return;
		}
		// A right click clears the selection, except while the start-token chooser is open.
		if (Input.GetMouseButtonDown(1) && !general.rewardsManager.chooseStartTokensMenu.activeSelf)
		{
			SelectTokenUISlot(null);
		}
		// The bool cast is Unity's check that the button reference is assigned and not destroyed.
		if ((bool)upgradeSelectedTokenButton)
		{
			// Upgrade is enabled only when CanUpgradeSlot finds enough matching tokens, so that
			// search runs every frame while a slot is selected.
			if (selectedTokenUISlot != null && CanUpgradeSlot(selectedTokenUISlot) != null)
			{
				upgradeSelectedTokenButton.interactable = true;
			}
			else
			{
				upgradeSelectedTokenButton.interactable = false;
			}
		}
		if ((bool)downgradeSelectedTokenButton)
		{
			if (selectedTokenUISlot != null && CanDowngradeSlot(selectedTokenUISlot) > 0)
			{
				downgradeSelectedTokenButton.interactable = true;
			}
			else
			{
				downgradeSelectedTokenButton.interactable = false;
			}
		}
		// While a countdown runs it drops by the frame time. When it reaches zero it is switched
		// off and the tooltip is hidden once.
		if (hideToolTipTimer != hideToolTipTimerOffValue)
		{
			if (hideToolTipTimer > 0f)
			{
				hideToolTipTimer -= Time.deltaTime;
			}
			else
			{
				hideToolTipTimer = hideToolTipTimerOffValue;
				HideTokenToolTip();
			}
		}
		// Ends the frame's work early when no sell button is assigned, since only the sell logic
		// follows.
		if (!sellButton)
		{
			return;
		}
		if (selectedTokenUISlot != null && selectedTokenUISlot.token != null)
		{
			sellButton.interactable = true;
			// The sell factor is scaled by the handicap and divided by 1000, so a handicapFactor
			// of 1000 leaves tokenSellPriceFactor unchanged and 500 halves it.
			int value = selectedTokenUISlot.token.GetPrice(general.tokenSellPriceFactor * general.locallyControlledPlayer.handicapFactor / 1000);
			sellButtonText.text = localizationManager.RTags1(localizationManager.dictionary["menus_sell_for_x"], general.manageUI.NumbersToKilosMegasBillions(value));
		}
		else
		{
			sellButton.interactable = false;
			sellButtonText.text = localizationManager.dictionary["menus_sell"];
		}
	}

	private void LateUpdate()
	{
		// The show methods set the scroll value right away, but the old children removed with
		// Object.Destroy linger until the end of the frame, so the value is set again here after
		// the frame's updates.
		if (needsToScrollOneThingTypeScrollBar > 0)
		{
			needsToScrollOneThingTypeScrollBar = 0;
			if ((bool)oneThingTypeScrollBar)
			{
				oneThingTypeScrollBar.value = 1f;
			}
		}
		if (needsToScrollWorldAndRecruitTokensScrollBar > 0)
		{
			needsToScrollWorldAndRecruitTokensScrollBar = 0;
			if ((bool)worldAndRecruitTokensScrollBar)
			{
				worldAndRecruitTokensScrollBar.value = 1f;
			}
		}
	}

	/// <summary>
	/// Resets all per-game selection and progress flags so a new game starts with the world button
	/// hidden and automatic creature selection active again.
	/// </summary>
	public void NewGame()
	{
		selectedTokenUISlot = null;
		selectedThingType = null;
		selectedPlayer = general.locallyControlledPlayer;
		selectionOfThingTypes = null;
		worldTokensButtonHasBeenShown = 0;
		tokenUISlotsListSinceLastAssignTokensRefresh.Clear();
		lastTokenThatWasMoved = null;
		hasEquippedAnyTokens = 0;
		if (general.locallyControlledPlayer == null)
		{
			Debug.LogError("Localplayer null");
		}
	}

	/// <summary>
	/// Picks a creature to show when the player has not yet swapped any token. It prefers the
	/// second entry of the recruit list if that creature has abilities, else the player's own copy
	/// of the race's first start thing.
	/// </summary>
	public void SelectFirstRecruitWithAbilitiesOrKingTypeAsFallback()
	{
		if (!(general.locallyControlledPlayer != null))
		{
			return;
		}
		List<ThingType> list = manageTokens.ListLocalPlayerRecruitsStartThingsAndSummons();
		// Needs at least two entries; with one or none, or when the second entry has no abilities,
		// the fallback below is used.
		if (list.Count > 1 && list[1] != null && list[1].abilities.Count > 0)
		{
			selectedThingType = list[1];
			return;
		}
		// FindThingTypeByBaseThingType maps the race's base type to the player's own copy, which
		// ShowOneThingTypeTokens requires. If it finds none, the previous selection is kept.
		ThingType thingType = general.locallyControlledPlayer.FindThingTypeByBaseThingType(general.locallyControlledPlayer.race.startThings[0].thingType);
		if (thingType != null)
		{
			selectedThingType = thingType;
		}
	}

	public void ShowTokenAssigningMenuAndPlaySound()
	{
		ShowTokenAssigningMenuForLocalPlayer();
		general.manageSound.PlaySoundOnScreen(general.manageSound.openEquipTokenMenu);
	}

	/// <summary>
	/// Main entry that opens the menu for any player: it resets the selection and the slot
	/// registry, sets the panels for local or foreign players, and builds the creature list, the
	/// inventory and one content page.
	/// </summary>
	public void ShowTokenAssigningMenuForPlayer(Player p, List<ThingType> usefulThingTypes)
	{
		if (p == null || usefulThingTypes == null)
		{
			Debug.LogError("ShowTokenAssigningMenu: nulls. p = " + p + " usefulThingTypes = " + usefulThingTypes);
			return;
		}
		// Other menus are hidden first so only this menu is visible.
		manageUI.HideAllMenus();
		tokensMenu.SetActive(true);
		selectedTokenUISlot = null;
		selectedPlayer = p;
		selectionOfThingTypes = usefulThingTypes;
		HideAllTutorialHighlightsForSlots();
		UpdateUpgradeButtonToolTipWithSelectedSlot();
		tokenUISlotsListSinceLastAssignTokensRefresh.Clear();
		lastTokenThatWasMoved = null;
		// After any single-player win the general tip is hidden for good through
		// HideTokenGeneralTip's flag.
		if (general.manageProgressSaving.HasWonAnySinglePlayerGames() > 0)
		{
			HideTokenGeneralTip();
		}
		// Only the local player gets the left button panel and the general tip; foreign players'
		// menus always hide both.
		if (p.id == general.locallyControlledPlayer.id)
		{
			leftButtonsPanel.SetActive(true);
			if (tokenGeneralObjectHasBeenHidden <= 0)
			{
				tokenGeneralTipObject.SetActive(true);
			}
		}
		else
		{
			leftButtonsPanel.SetActive(false);
			tokenGeneralTipObject.SetActive(false);
		}
		if (hasEquippedAnyTokens <= 0)
		{
			SelectFirstRecruitWithAbilitiesOrKingTypeAsFallback();
		}
		// If the current creature is not in the new list, the first entry takes its place. For a
		// player whose isHumanPlayer is 0 even a null selection is replaced, so for example an AI
		// list [A, B] with nothing selected opens on A.
		if ((selectedThingType != null || p.isHumanPlayer <= 0) && selectionOfThingTypes != null && !selectionOfThingTypes.Contains(selectedThingType) && selectionOfThingTypes.Count > 0)
		{
			selectedThingType = selectionOfThingTypes[0];
		}
		ShowThingTypesList(usefulThingTypes);
		// The world button stays hidden only while it has never been shown and the player has no
		// world tokens, no available world or recruit tokens, and at most one recruit token.
		// Example: a player with one recruit token sees no button, while a second recruit token
		// shows it for the rest of the game.
		if (worldTokensButtonHasBeenShown <= 0 && p.worldTokens.CountNonNulls() <= 0 && p.availableTokens.CountTokensOfCategory(TokenCategory.world) <= 0 && p.recruitTokens.CountNonNulls() <= 1 && p.availableTokens.CountTokensOfCategory(TokenCategory.recruit) <= 0)
		{
			worldTokensButtonObject.SetActive(false);
		}
		else
		{
			worldTokensButtonObject.SetActive(true);
			worldTokensButtonHasBeenShown = 1;
		}
		if (p == general.locallyControlledPlayer)
		{
			yourAvailableTokensPanel.SetActive(true);
			hostileCircleAttackDontAttack.SetActive(false);
			// The local player's unassigned tokens fill the inventory panel; foreign players get
			// no inventory panel at all.
			ShowTokenList(p.availableTokens, tokenUISlotPrefab, playerInventoryParent, TokenUISlotCategory.regular);
		}
		else
		{
			yourAvailableTokensPanel.SetActive(false);
			// The attack panel appears only when the local player's world thing stands on a circle
			// adjacent to the circle being inspected.
			WorldThing worldThing = general.worldManager.FindMyWorldThing();
			if (worldThing != null && circleWeShowTokensFor != null)
			{
				if (worldThing.worldCircle.adjecentCircles.Contains(circleWeShowTokensFor))
				{
					hostileCircleAttackDontAttack.SetActive(true);
				}
				else
				{
					hostileCircleAttackDontAttack.SetActive(false);
				}
			}
			else
			{
				hostileCircleAttackDontAttack.SetActive(false);
			}
		}
		// A selected creature opens its token page; otherwise the world and recruit page is shown.
		if (selectedThingType != null)
		{
			ShowOneThingTypeTokens(selectedPlayer, selectedThingType);
		}
		else
		{
			ShowWorldTokensMenu();
		}
		// The debug token tools appear only in debug mode and only for the local player's own
		// menu.
		if (general.debugModeCE > 0 && p == general.locallyControlledPlayer)
		{
			tokenCheatsBlock.SetActive(true);
		}
		else
		{
			tokenCheatsBlock.SetActive(false);
		}
	}

	public void UpdateUpgradeButtonToolTipWithSelectedSlot()
	{
		// Refreshed only while the menu is open; the text names how many tokens an upgrade
		// consumes and adds a red note once the selected token is at its type's maxLevel.
		if (tokensMenu.activeSelf && (bool)upgradeSelectedToolTipShower)
		{
			string text = localizationManager.RTags1(localizationManager.dictionary["tokens_upgrade_description"], general.tokensPerUpgrade.ToString() ?? "");
			if (selectedTokenUISlot != null && selectedTokenUISlot.token != null && selectedTokenUISlot.token.level >= selectedTokenUISlot.token.tokenType.maxLevel)
			{
				text = text + " <color=#" + general.manageUI.colorRedUIHex + ">" + localizationManager.dictionary["tokens_max_level_reached"] + "</color>";
			}
			upgradeSelectedToolTipShower.tipText = text;
		}
	}

	public void ShowTokenAssigningMenuForLocalPlayer()
	{
		List<ThingType> usefulThingTypes = manageTokens.ListLocalPlayerRecruitsStartThingsAndSummons();
		ShowTokenAssigningMenuForPlayer(general.locallyControlledPlayer, usefulThingTypes);
		// Highlights the last inventory slot that holds a token. New slots are appended after the
		// old children, which Object.Destroy removes only at the end of the frame, so scanning
		// backwards reaches the new slots first.
		List<TokenUISlot> componentsInChildren = new List<TokenUISlot>(playerInventoryParent.GetComponentsInChildren<TokenUISlot>());
		for (int num = componentsInChildren.Count - 1; num >= 0; num--)
		{
			TokenUISlot tokenUISlot = componentsInChildren[num];
			if (tokenUISlot != null && tokenUISlot.token != null)
			{
				tokenUISlot.ShowTutorialHighlight();
				break;
			}
		}
	}

	/// <summary>
	/// Rebuilds the whole menu from the stored player and creature list; if that list is still
	/// null, ShowTokenAssigningMenuForPlayer logs an error and leaves the menu unchanged.
	/// </summary>
	public void ShowSameTokenAssigningMenu()
	{
		ShowTokenAssigningMenuForPlayer(selectedPlayer, selectionOfThingTypes);
	}

	public void HideTokensMenu()
	{
		tokensMenu.SetActive(false);
	}

	/// <summary>
	/// Empties contentParent, then creates one slot for each list index up to limitCount, including
	/// indices that hold no token, and returns the new slots. A limitCount of 0 leaves the parent
	/// empty, and a null list returns null after the parent is cleared.
	/// </summary>
	public List<TokenUISlot> ShowTokenList(TokenList tokenList, GameObject slotPrefab, Transform contentParent, TokenUISlotCategory tokenUISlotCategory, int limitCount = int.MaxValue)
	{
		foreach (Transform item in contentParent)
		{
			Object.Destroy(item.gameObject);
		}
		if (tokenList == null)
		{
			Debug.LogError("ShowTokenList: tokenlist null. Most likely you are referring to baseThingtype/baseAbility but should refer to player.thingTypes/player.Abilities");
			return null;
		}
		List<TokenUISlot> list = new List<TokenUISlot>();
		for (int i = 0; i < Mathf.Min(tokenList.tokens.Count, limitCount); i++)
		{
			// Each slot is bound to its list and index so a later swap can write back with
			// SetTokenAtIndex; every new slot is also added to the registry used to find a token's
			// slot after a rebuild.
			TokenUISlot component = Object.Instantiate(slotPrefab, contentParent).GetComponent<TokenUISlot>();
			component.Init(tokenList, i, tokenUISlotCategory);
			list.Add(component);
			tokenUISlotsListSinceLastAssignTokensRefresh.Add(component);
		}
		// A copy is returned because the loop below uses up the working list with RemoveAt(0)
		// while it hands out tokens in index order.
		List<TokenUISlot> result = new List<TokenUISlot>(list);
		for (int j = 0; j < Mathf.Min(tokenList.tokens.Count, limitCount); j++)
		{
			Token t = tokenList.tokens[j];
			if (list.Count > 0)
			{
				TokenUISlot tokenUISlot = list[0];
				list.RemoveAt(0);
				tokenUISlot.ShowToken(t);
			}
			else
			{
				Debug.LogError("ShowTokenList: not enough slots");
				break;
			}
		}
		return result;
	}

	public void ShowThingTypesList(List<ThingType> tlist)
	{
		if (tlist == null)
		{
			Debug.LogError("ShowThingTypesList: tlist null");
			return;
		}
		foreach (Transform item in tokenThingTypesParent)
		{
			Object.Destroy(item.gameObject);
		}
		// Cell size shrinks as the list grows: 16 or more use 50x50, 9 to 15 use 60x60, 5 to 8 use
		// 80x80, and 0 to 4 use 80x120. Example: 10 creatures give 60x60 cells.
		if (tlist.Count >= 16)
		{
			thingTypesGridLayoutGroup.cellSize = new Vector2(50f, 50f);
		}
		else if (tlist.Count >= 9)
		{
			thingTypesGridLayoutGroup.cellSize = new Vector2(60f, 60f);
		}
		else if (tlist.Count >= 5)
		{
			thingTypesGridLayoutGroup.cellSize = new Vector2(80f, 80f);
		}
		else
		{
			thingTypesGridLayoutGroup.cellSize = new Vector2(80f, 120f);
		}
		foreach (ThingType item2 in tlist)
		{
			Object.Instantiate(tokenThingTypePrefab, tokenThingTypesParent).GetComponent<ChooseThisTokenThingType>().Init(item2);
		}
		// The title says the creatures are the player's own only for the local player; any other
		// selectedPlayer gets the hostile title.
		if (selectedPlayer != null && selectedPlayer == general.locallyControlledPlayer)
		{
			selectThingTypeTitle.text = localizationManager.dictionary["menus_equip_tokens_creature_list_title_yours"];
		}
		else
		{
			selectThingTypeTitle.text = localizationManager.dictionary["menus_equip_tokens_creature_list_title_hostile"];
		}
	}

	public void ShowOneThingTypeTokens(Player p, ThingType tt)
	{
		// Only a player's own copy of a creature can be shown, because its tokenList and abilities
		// carry that player's tokens; a base type logs an error and is ignored.
		if (tt.isBaseThingType > 0)
		{
			Debug.LogError("can't show tokens for base thingtype, use player.thingtypes instead. tt: " + tt.id);
			return;
		}
		oneThingTypeMenu.SetActive(true);
		worldTokensMenu.SetActive(false);
		selectedThingType = tt;
		if (selectedThingType == null)
		{
			Debug.LogError("Tokenassigningui: Selectedthingtype null");
			return;
		}
		// The fixed-size UI sprite is preferred, with the plain sprite as fallback, and the shadow
		// image is always hidden.
		selectedThingTypePortrait.sprite = tt.spriteSizeFixedForUI;
		if ((bool)selectedThingTypePortraitShadow)
		{
			selectedThingTypePortraitShadow.gameObject.SetActive(false);
		}
		if (tt.spriteSizeFixedForUI == null)
		{
			selectedThingTypePortrait.sprite = tt.sprite;
		}
		foreach (Transform item in selectedThingStatRowsContent)
		{
			Object.Destroy(item.gameObject);
		}
		// ShowThingTypeStats writes the creature name into selectedThingTypeName, so the recruit
		// count and debug id are appended afterwards, for example "Archer (3x)".
		general.manageStatsRows.ShowThingTypeStats(tt, selectedThingStatRowsContent, selectedThingTypeName, 1, 0, 1);
		UpdateStrengthVisual();
		if (p == general.locallyControlledPlayer)
		{
			RecruitCount recruitCount = p.FindRecruitCountForThingType(tt);
			if (recruitCount != null)
			{
				Text text = selectedThingTypeName;
				text.text = text.text + " (" + recruitCount.count + "x)";
			}
		}
		if (general.debugModeCE > 0)
		{
			Text text2 = selectedThingTypeName;
			text2.text = text2.text + " " + tt.id;
		}
		if (p == general.locallyControlledPlayer)
		{
			creatureTokensTitle.text = localizationManager.RTags1(localizationManager.dictionary["menus_creature_tokens_title_player"], selectedThingType.name);
		}
		else
		{
			creatureTokensTitle.text = localizationManager.RTags1(localizationManager.dictionary["menus_creature_tokens_title_hostile"], selectedThingType.name);
		}
		// The local player always sees every slot. Foreign creatures show slots only if at least
		// one token is equipped or debug mode is on; otherwise limitCount 0 leaves an empty panel.
		if (p == general.locallyControlledPlayer)
		{
			ShowTokenList(tt.tokenList, tokenUISlotPrefab, thingTypeTokensParent, TokenUISlotCategory.regular);
		}
		else if (tt.tokenList.CountNonNulls() > 0 || general.debugModeCE > 0)
		{
			ShowTokenList(tt.tokenList, tokenUISlotPrefab, thingTypeTokensParent, TokenUISlotCategory.regular);
		}
		else
		{
			ShowTokenList(tt.tokenList, tokenUISlotPrefab, thingTypeTokensParent, TokenUISlotCategory.regular, 0);
		}
		// The ability rows are rebuilt: abilities are listed for human players, or for AI players
		// only when the AI can cast them. Abilities flagged hideInOverWorld are left out in game
		// modes with an overworld.
		abilityUnderThingTypeUIs.Clear();
		foreach (Transform item2 in abilitiesTokensParent)
		{
			Object.Destroy(item2.gameObject);
		}
		general.manageContent.UpdateAbilityTexts(tt.abilities);
		foreach (Ability ability in tt.abilities)
		{
			if (tt.isBaseThingType > 0)
			{
				Debug.LogError("can't show abilityUnderThingtype for base ability, use player.abilities instead. a.id: " + ability.id);
			}
			else if (p.isHumanPlayer > 0 || ability.aiIsAbledToCastThis > 0)
			{
				if (ability.hideInOverWorld <= 0 || general.gameMode.hasOverWorld <= 0)
				{
					AbilityUnderThingTypeUI component = Object.Instantiate(abilityTokenLinePrefab, abilitiesTokensParent).GetComponent<AbilityUnderThingTypeUI>();
					abilityUnderThingTypeUIs.Add(component);
					component.Init(ability);
				}
			}
		}
		// Reset now and again in LateUpdate after the frame's updates so the freshly built page
		// opens at value 1.
		oneThingTypeScrollBar.value = 1f;
		needsToScrollOneThingTypeScrollBar = 1;
	}

	/// <summary>
	/// Bar fills toward the next whole multiple of strengthDivider. Example: baseAIValue 250 with
	/// divider 100 gives 2.5, the bar target is 3, and the label shows 2.5.
	/// </summary>
	private void UpdateStrengthVisual()
	{
		if (selectedThingType == null)
		{
			Debug.LogError("UpdateStrengthVisual: thingtype null");
		}
		else if (selectedPlayer == null)
		{
			Debug.LogError("UpdateStrengthVisual: player null");
		}
		else if ((bool)thingTypeLevelBar && (bool)thingTypeLevelText)
		{
			// Strength is recalculated with the current tokens before baseAIValue is read, so the
			// bar follows the latest swap.
			general.worldManager.CalcThingTypeStrengthWithTokens(selectedThingType, selectedPlayer);
			float num = (float)selectedThingType.baseAIValue / (float)general.strengthDivider;
			float num2 = Mathf.Floor(num) + 1f;
			// Values are scaled by 1000 and rounded up to whole numbers, so 2.5 shows as 2500 of
			// 3000. A whole value such as 3.0 targets 4, giving 3000 of 4000 rather than a full
			// bar.
			thingTypeLevelBar.UpdateBar(Mathf.CeilToInt(num * 1000f), Mathf.CeilToInt(num2 * 1000f));
			// The label rounds to one decimal, so a value of 2.46 reads 2.5.
			thingTypeLevelText.text = localizationManager.RTags1(localizationManager.dictionary["menus_thing_strength_bar"], (Mathf.Round(num * 10f) / 10f).ToString() ?? "");
		}
	}

	public void ShowWorldTokensMenu()
	{
		// Falls back to the local player when no player is selected, and does nothing if that is
		// null too.
		if (selectedPlayer == null)
		{
			Debug.LogError("selected player null");
			if (general.locallyControlledPlayer != null)
			{
				selectedPlayer = general.locallyControlledPlayer;
			}
			else
			{
				return;
			}
		}
		oneThingTypeMenu.SetActive(false);
		worldTokensMenu.SetActive(true);
		// A null selectedThingType is what marks the world page as open.
		selectedThingType = null;
		ShowTokenList(selectedPlayer.worldTokens, tokenUISlotPrefab, worldTokensParent, TokenUISlotCategory.regular);
		ShowTokenList(selectedPlayer.recruitTokens, tokenUISlotPrefab, recruitTokensParent, TokenUISlotCategory.regular);
		worldAndRecruitTokensScrollBar.value = 1f;
		needsToScrollWorldAndRecruitTokensScrollBar = 1;
	}

	/// <summary>
	/// Handles a slot click as part of a two-click swap. A first pick on a slot with a token stores
	/// it. The next pick swaps the two tokens if each list accepts the other's token, then clears
	/// the selection either way. Passing null clears the selection.
	/// </summary>
	public void SelectTokenUISlot(TokenUISlot tokenUISlot)
	{
		TokenUISlot tokenUISlot2 = selectedTokenUISlot;
		// Every object tagged TokenUISlot in the scene is unmarked before the new slot is marked.
		List<GameObject> list = new List<GameObject>(GameObject.FindGameObjectsWithTag("TokenUISlot"));
		foreach (GameObject item in list)
		{
			item.GetComponent<TokenUISlot>().MarkNotSelected();
		}
		selectedTokenUISlot = tokenUISlot;
		if (selectedTokenUISlot != null)
		{
			selectedTokenUISlot.MarkSelected();
		}
		// Swap only when the previously picked slot holds a token; the newly picked slot may be
		// empty, so token2 can be null.
		if (selectedTokenUISlot != null && tokenUISlot2 != null && tokenUISlot2.token != null)
		{
			Token token = tokenUISlot2.token;
			Token token2 = selectedTokenUISlot.token;
			if (tokenUISlot2.tokenList.CanAcceptToken(token2) > 0 && selectedTokenUISlot.tokenList.CanAcceptToken(token) > 0)
			{
				// Both lists are written before either slot is redrawn, so each slot shows the
				// token now stored at its index.
				tokenUISlot2.tokenList.SetTokenAtIndex(tokenUISlot2.index, token2);
				selectedTokenUISlot.tokenList.SetTokenAtIndex(selectedTokenUISlot.index, token);
				List<TokenList> list2 = new List<TokenList>();
				list2.Add(tokenUISlot2.tokenList);
				list2.Add(selectedTokenUISlot.tokenList);
				List<TokenList> list3 = list2;
				// The recorded moved token is always the one from the first-picked slot.
				lastTokenThatWasMoved = token;
				hasEquippedAnyTokens = 1;
				if (selectedTokenUISlot != null)
				{
					selectedTokenUISlot.ShowToken(token);
				}
				if (tokenUISlot2 != null)
				{
					tokenUISlot2.ShowToken(token2);
				}
				general.achievementManager.RecordAndCheckTokenSwapInUI(tokenUISlot2, selectedTokenUISlot, token);
				manageSound.PlaySoundOnScreenRandom(manageSound.arrowFlySounds);
				// The sound follows the moved token's category. Ability and creature tokens use
				// the destination ability's hit sound or the creature's confirm sound when those
				// exist, and the generic equip sound otherwise.
				if (token != null)
				{
					switch (token.tokenType.tokenCategory)
					{
					case TokenCategory.world:
						manageSound.PlaySoundOnScreen(manageSound.tokenEquipWorld);
						break;
					case TokenCategory.ability:
						if (selectedTokenUISlot.tokenList.ability != null && selectedTokenUISlot.tokenList.ability.hitSound != null)
						{
							manageSound.PlaySoundOnScreen(selectedTokenUISlot.tokenList.ability.hitSound);
						}
						else
						{
							manageSound.PlaySoundOnScreen(manageSound.tokenEquipThing);
						}
						break;
					case TokenCategory.thingType:
						if (selectedTokenUISlot.tokenList.thingType != null && selectedTokenUISlot.tokenList.thingType.thingSoundSet != null && selectedTokenUISlot.tokenList.thingType.thingSoundSet.confirm != null)
						{
							manageSound.PlaySoundOnScreenRandom(selectedTokenUISlot.tokenList.thingType.thingSoundSet.confirm);
						}
						else
						{
							manageSound.PlaySoundOnScreen(manageSound.tokenEquipThing);
						}
						break;
					default:
						manageSound.PlaySoundOnScreen(manageSound.tokenEquipThing);
						break;
					}
				}
				// Stats are recalculated for both lists, which can be the same list when two slots
				// of one list are swapped.
				foreach (TokenList item2 in list3)
				{
					item2.TriggerCalcStatsInParents();
				}
				// The stat rows and strength bar are refreshed only when the destination list
				// takes creature tokens and a creature page is open.
				if (selectedTokenUISlot != null && selectedTokenUISlot.token != null && selectedTokenUISlot.tokenList.expectedTokenCategory == TokenCategory.thingType && selectedThingType != null)
				{
					general.manageStatsRows.ShowThingTypeStats(selectedThingType, selectedThingStatRowsContent, selectedThingTypeName, 1, 0, 1);
					UpdateStrengthVisual();
				}
				if (oneThingTypeMenu.activeSelf && selectedThingType != null)
				{
					foreach (AbilityUnderThingTypeUI abilityUnderThingTypeUI in abilityUnderThingTypeUIs)
					{
						if (abilityUnderThingTypeUI != null)
						{
							abilityUnderThingTypeUI.ShowTokenListForMyAbility();
						}
					}
				}
			}
			else
			{
				manageSound.PlayCantSound();
			}
			// The selection is cleared after a swap attempt, successful or not, so the next click
			// starts a new pair.
			if (selectedTokenUISlot != null)
			{
				selectedTokenUISlot.MarkNotSelected();
			}
			selectedTokenUISlot = null;
		}
		else
		{
			// First pick: the sound depends on the token's category, and a recruit token plays the
			// recruited creature's ready line when sounds are loaded.
			if (tokenUISlot != null && tokenUISlot.token != null)
			{
				switch (tokenUISlot.token.tokenType.tokenCategory)
				{
				case TokenCategory.world:
					manageSound.PlaySoundOnScreen(manageSound.tokenSelectWorld);
					break;
				case TokenCategory.recruit:
				{
					ThingType baseThingType = tokenUISlot.token.tokenType.recruitTokenType.baseThingType;
					if (baseThingType != null && general.loadSounds > 0)
					{
						general.manageSound.PlayCreatureResponse(baseThingType, baseThingType.thingSoundSet.ready);
					}
					break;
				}
				default:
					manageSound.PlaySoundOnScreen(manageSound.tokenSelectThing);
					break;
				}
			}
			// An empty slot is not kept as the first pick, so a swap must always start from a slot
			// that holds a token.
			if (selectedTokenUISlot != null && selectedTokenUISlot.token == null)
			{
				selectedTokenUISlot.MarkNotSelected();
				selectedTokenUISlot = null;
			}
		}
		// Here selectedTokenUISlot always holds a token, because the swap path nulls it and the
		// first-pick path drops empty slots. A world or recruit token picked on a creature page
		// opens the world page, and any other token picked on the world page opens the first
		// listed creature.
		if (tokensMenu.activeSelf && selectedTokenUISlot != null && selectedPlayer == general.locallyControlledPlayer)
		{
			switch (selectedTokenUISlot.token.tokenType.tokenCategory)
			{
			case TokenCategory.world:
			case TokenCategory.recruit:
				if (selectedThingType != null)
				{
					ShowWorldTokensMenu();
				}
				break;
			default:
				if (selectedThingType == null && selectionOfThingTypes.Count > 0 && selectionOfThingTypes[0] != null)
				{
					ShowOneThingTypeTokens(selectedPlayer, selectionOfThingTypes[0]);
				}
				break;
			}
		}
		UpdateUpgradeButtonToolTipWithSelectedSlot();
	}

	/// <summary>
	/// Marks a slot as selected without starting a swap and plays a click sound; the selection can
	/// still serve as the first pick of a later SelectTokenUISlot call.
	/// </summary>
	public void SelectOneUISlotClick(TokenUISlot tokenUISlot)
	{
		List<GameObject> list = new List<GameObject>(GameObject.FindGameObjectsWithTag("TokenUISlot"));
		foreach (GameObject item in list)
		{
			item.GetComponent<TokenUISlot>().MarkNotSelected();
		}
		selectedTokenUISlot = tokenUISlot;
		if (selectedTokenUISlot != null)
		{
			selectedTokenUISlot.MarkSelected();
		}
		manageSound.PlaySoundOnScreen(manageSound.clickSound);
		UpdateUpgradeButtonToolTipWithSelectedSlot();
	}

	public void TryUnequipFromSlot(TokenUISlot fromSlot)
	{
		// Only the local player's regular slots can be unequipped, and lists whose
		// expectedTokenCategory is any are skipped.
		if (selectedPlayer != general.locallyControlledPlayer || fromSlot == null || fromSlot.token == null || fromSlot.tokenUISlotCategory != TokenUISlotCategory.regular || fromSlot.tokenList.expectedTokenCategory == TokenCategory.any)
		{
			return;
		}
		// A full inventory refuses the move with the can't sound and leaves the token where it is.
		if (general.locallyControlledPlayer.availableTokens.HasRoomForOneMore() <= 0)
		{
			manageSound.PlayCantSound();
			return;
		}
		// The token is added to the inventory before it leaves its old list, then that list's
		// stats are recalculated and the menu is rebuilt.
		general.locallyControlledPlayer.availableTokens.AddToken(fromSlot.token);
		fromSlot.tokenList.RemoveToken(fromSlot.token);
		manageSound.PlaySoundOnScreenRandom(manageSound.arrowFlySounds);
		fromSlot.tokenList.TriggerCalcStatsInParents();
		ShowSameTokenAssigningMenu();
	}

	public void DeleteAllUnassignedTokens()
	{
		if (general.locallyControlledPlayer != null)
		{
			// Empties the local player's unassigned tokens, then rebuilds the menu.
			general.locallyControlledPlayer.availableTokens.DeleteAllTokens();
		}
		ShowSameTokenAssigningMenu();
	}

	/// <summary>
	/// Debug tool: adds one level-1 token of every creature token type not flagged notUsed to the
	/// local inventory, then rebuilds the menu.
	/// </summary>
	public void GainThingTokens()
	{
		for (int i = 0; i < mg.tokenTypes.Count; i++)
		{
			TokenType tokenType = mg.tokenTypes[i];
			if (tokenType != null && tokenType.tokenCategory == TokenCategory.thingType && tokenType.notUsed <= 0)
			{
				int level = 1;
				if (tokenType.hasLevels > 0)
				{
					level = 1;
				}
				Token item = manageTokens.CreateToken(tokenType, level);
				general.locallyControlledPlayer.availableTokens.AddToken(item);
			}
		}
		ShowSameTokenAssigningMenu();
	}

	/// <summary>
	/// Same as GainThingTokens, but for ability token types.
	/// </summary>
	public void GainAbilityTokens()
	{
		for (int i = 0; i < mg.tokenTypes.Count; i++)
		{
			TokenType tokenType = mg.tokenTypes[i];
			if (tokenType != null && tokenType.tokenCategory == TokenCategory.ability && tokenType.notUsed <= 0)
			{
				int level = 1;
				if (tokenType.hasLevels > 0)
				{
					level = 1;
				}
				Token item = manageTokens.CreateToken(tokenType, level);
				general.locallyControlledPlayer.availableTokens.AddToken(item);
			}
		}
		ShowSameTokenAssigningMenu();
	}

	/// <summary>
	/// Same as GainThingTokens, but for world token types.
	/// </summary>
	public void GainWorldTokens()
	{
		for (int i = 0; i < mg.tokenTypes.Count; i++)
		{
			TokenType tokenType = mg.tokenTypes[i];
			if (tokenType != null && tokenType.tokenCategory == TokenCategory.world && tokenType.notUsed <= 0)
			{
				int level = 1;
				if (tokenType.hasLevels > 0)
				{
					level = 1;
				}
				Token item = manageTokens.CreateToken(tokenType, level);
				general.locallyControlledPlayer.availableTokens.AddToken(item);
			}
		}
		ShowSameTokenAssigningMenu();
	}

	/// <summary>
	/// Same as GainThingTokens, but for recruit token types.
	/// </summary>
	public void GainRecruitTokens()
	{
		for (int i = 0; i < mg.tokenTypes.Count; i++)
		{
			TokenType tokenType = mg.tokenTypes[i];
			if (tokenType != null && tokenType.tokenCategory == TokenCategory.recruit && tokenType.notUsed <= 0)
			{
				int level = 1;
				if (tokenType.hasLevels > 0)
				{
					level = 1;
				}
				Token item = manageTokens.CreateToken(tokenType, level);
				general.locallyControlledPlayer.availableTokens.AddToken(item);
			}
		}
		ShowSameTokenAssigningMenu();
	}

	public void IncreaseLevelOfTokens()
	{
		if (general.locallyControlledPlayer != null)
		{
			// Raises the level of every token in the local inventory, then rebuilds the menu.
			general.locallyControlledPlayer.availableTokens.IncreaseLevelOfAllTokens();
		}
		ShowSameTokenAssigningMenu();
	}

	/// <summary>
	/// Raises the selected token one level without using up any matching tokens, unlike
	/// UpgradeSelectedToken, and recalculates its list's stats.
	/// </summary>
	public void IncreaseLevelOSelectedToken()
	{
		if (selectedTokenUISlot != null && selectedTokenUISlot.token != null && selectedTokenUISlot.tokenList != null)
		{
			selectedTokenUISlot.token.UpgradeNoCalcStats();
			selectedTokenUISlot.tokenList.TriggerCalcStatsInParents();
		}
		ShowSameTokenAssigningMenu();
	}

	public void DuplicateSelectedToken()
	{
		// Acts only when the selected slot belongs to the local player's inventory; it adds a new
		// token of the same type and level. CheckOnPlayerGainToken receives the original token,
		// not the new one.
		if (!(selectedTokenUISlot == null) && selectedTokenUISlot.token != null && !(selectedTokenUISlot.tokenList != general.locallyControlledPlayer.availableTokens))
		{
			Token token = selectedTokenUISlot.token;
			Token item = manageTokens.CreateToken(token.tokenType, token.level);
			general.locallyControlledPlayer.availableTokens.AddToken(item);
			general.manageTokens.CheckOnPlayerGainToken(token);
			ShowSameTokenAssigningMenu();
		}
	}

	/// <summary>
	/// Uses up the matching tokens found by CanUpgradeSlot and raises the selected token one level,
	/// then rebuilds the menu and selects the upgraded token again.
	/// </summary>
	public void UpgradeSelectedToken()
	{
		List<TokenAndList> list = CanUpgradeSlot(selectedTokenUISlot);
		if (list == null)
		{
			return;
		}
		Token token = selectedTokenUISlot.token;
		if (token == null || token.level >= token.tokenType.maxLevel)
		{
			return;
		}
		if (list == null || list.Count <= 0)
		{
			Debug.LogError("tokensToRemoveOnUpgrade null or count <= 0. tokensToRemoveOnUpgrade:  " + list);
			return;
		}
		TokenList tokenList = null;
		// Every listed token except the selected one is removed from its list, and the selected
		// token's list is kept for the stats recalculation. Example with tokensPerUpgrade 3: the
		// entries [selected, inventory copy, ability copy] lose the two copies.
		for (int num = list.Count - 1; num >= 0; num--)
		{
			if (num < list.Count && num >= 0)
			{
				Token token2 = list[num].token;
				if (token2 == null)
				{
					continue;
				}
				if (token2 != token)
				{
					list[num].tokenList.RemoveToken(token2);
				}
				else
				{
					tokenList = list[num].tokenList;
				}
			}
			else
			{
				Debug.LogError("UpgradeSelectedToken: Out of range! i = " + num + " tokensToRemoveOnUpgrade.count =" + list.Count);
			}
		}
		token.UpgradeNoCalcStats();
		if (tokenList != null)
		{
			tokenList.TriggerCalcStatsInParents();
		}
		else
		{
			Debug.LogError("OldToken list null, can't trigger calcstats");
		}
		// The rebuild replaces all slot objects and sets selectedTokenUISlot to null, so the
		// upgraded token's new slot is found by id and selected as a fresh first pick.
		ShowSameTokenAssigningMenu();
		general.locallyControlledPlayer.worldStats.tokensUpgraded++;
		general.achievementManager.RecordAndCheckOnUpgradeToken(token);
		manageSound.PlaySoundOnScreen(manageSound.tokenUpgrade);
		TokenUISlot tokenUISlot = FindTokenUISlotWithTokenInAssignTokens(token, TokenUISlotCategory.regular);
		if (tokenUISlot != null)
		{
			SelectTokenUISlot(tokenUISlot);
		}
	}

	/// <summary>
	/// Returns the slot's token plus enough other tokens of the same type and level to reach
	/// tokensPerUpgrade, or null. It also returns null when the type has no levels, the token is at
	/// maxLevel, or the menu is closed.
	/// </summary>
	public List<TokenAndList> CanUpgradeSlot(TokenUISlot tokenUISlot)
	{
		List<TokenAndList> list = new List<TokenAndList>();
		if (tokenUISlot == null || tokenUISlot.token == null || tokenUISlot.token.tokenType.hasLevels <= 0)
		{
			return null;
		}
		if (!tokensMenu.activeSelf)
		{
			return null;
		}
		if (tokenUISlot.token.level >= tokenUISlot.token.tokenType.maxLevel)
		{
			return null;
		}
		Player locallyControlledPlayer = general.locallyControlledPlayer;
		list.Clear();
		// The selected token is always the first entry and counts toward tokensPerUpgrade.
		list.Add(new TokenAndList(tokenUISlot.token, tokenUISlot.tokenList));
		Token token = tokenUISlot.token;
		// The local inventory is searched first, then only the lists of the token's own category.
		// Example with tokensPerUpgrade 3: a level-2 token with one level-2 copy in the inventory
		// and one in an ability list gets three entries; with only one copy the result is null.
		foreach (Token token2 in locallyControlledPlayer.availableTokens.tokens)
		{
			if (token2 != null && token2.tokenType.id == token.tokenType.id && token2.level == token.level && token2 != token)
			{
				list.Add(new TokenAndList(token2, locallyControlledPlayer.availableTokens));
				// The search stops as soon as the count is reached, so extra copies beyond what
				// the upgrade needs stay untouched.
				if (list.Count >= general.tokensPerUpgrade)
				{
					return list;
				}
			}
		}
		switch (token.tokenType.tokenCategory)
		{
		case TokenCategory.ability:
			foreach (Ability ability in locallyControlledPlayer.abilities)
			{
				foreach (Token token3 in ability.tokenList.tokens)
				{
					if (token3 != null && token3.tokenType.id == token.tokenType.id && token3.level == token.level && token3 != token)
					{
						list.Add(new TokenAndList(token3, ability.tokenList));
						if (list.Count >= general.tokensPerUpgrade)
						{
							return list;
						}
					}
				}
			}
			break;
		case TokenCategory.thingType:
			foreach (ThingType thingType in locallyControlledPlayer.thingTypes)
			{
				foreach (Token token4 in thingType.tokenList.tokens)
				{
					if (token4 != null && token4.tokenType.id == token.tokenType.id && token4.level == token.level && token4 != token)
					{
						list.Add(new TokenAndList(token4, thingType.tokenList));
						if (list.Count >= general.tokensPerUpgrade)
						{
							return list;
						}
					}
				}
			}
			break;
		case TokenCategory.world:
			foreach (Token token5 in locallyControlledPlayer.worldTokens.tokens)
			{
				if (token5 != null && token5.tokenType.id == token.tokenType.id && token5.level == token.level && token5 != token)
				{
					list.Add(new TokenAndList(token5, locallyControlledPlayer.worldTokens));
					if (list.Count >= general.tokensPerUpgrade)
					{
						return list;
					}
				}
			}
			break;
		case TokenCategory.recruit:
			foreach (Token token6 in locallyControlledPlayer.recruitTokens.tokens)
			{
				if (token6 != null && token6.tokenType.id == token.tokenType.id && token6.level == token.level && token6 != token)
				{
					list.Add(new TokenAndList(token6, locallyControlledPlayer.recruitTokens));
					if (list.Count >= general.tokensPerUpgrade)
					{
						return list;
					}
				}
			}
			break;
		}
		// Reached when fewer than tokensPerUpgrade matches exist, including categories with no
		// extra lists to search.
		return null;
	}

	/// <summary>
	/// Lowers the selected token one level and adds tokensPerUpgrade minus one tokens at the new
	/// level to the inventory. Example with tokensPerUpgrade 3: a level-3 token becomes level 2 and
	/// two level-2 tokens are added.
	/// </summary>
	public void DowngradeSelectedToken()
	{
		if (CanDowngradeSlot(selectedTokenUISlot) <= 0)
		{
			return;
		}
		Token token = selectedTokenUISlot.token;
		Debug.Log("Downgrade " + selectedTokenUISlot.token.GetDescriptionWithLevels(general.localizationManager));
		TokenList tokenList = selectedTokenUISlot.tokenList;
		token.DowngradeNoCalcStats();
		if (tokenList != null)
		{
			tokenList.TriggerCalcStatsInParents();
		}
		else
		{
			Debug.LogError("OldToken list null, can't trigger calcstats");
		}
		for (int i = 0; i < general.tokensPerUpgrade - 1; i++)
		{
			// Each added token is built from the downgraded token's id, type and already lowered
			// level.
			Token item = new Token(token.id, token.tokenType, token.level, general);
			general.locallyControlledPlayer.availableTokens.AddToken(item);
			Debug.Log("Added " + item.GetDescriptionWithLevels(general.localizationManager));
		}
		ShowSameTokenAssigningMenu();
		manageSound.PlaySoundOnScreen(manageSound.tokenDowngrade);
	}

	public int CanDowngradeSlot(TokenUISlot tokenUISlot)
	{
		// Downgrading needs an open menu and a token above level 1, so a level-1 token never
		// enables the button.
		if (tokenUISlot == null || tokenUISlot.token == null || tokenUISlot.token.level <= 1 || !tokensMenu.activeSelf)
		{
			return 0;
		}
		return 1;
	}

	public void ToggleTokenAssigningMenu()
	{
		if (tokensMenu.activeSelf)
		{
			HideTokensMenu();
		}
		else
		{
			ShowTokenAssigningMenuForLocalPlayer();
		}
	}

	public void HideAllTutorialHighlightsForSlots()
	{
		List<GameObject> list = new List<GameObject>(GameObject.FindGameObjectsWithTag("TokenUISlot"));
		foreach (GameObject item in list)
		{
			item.GetComponent<TokenUISlot>().HideTutorialHighlight();
		}
	}

	/// <summary>
	/// If the circle owner has a discovered, living quest giver whose reputation is above the
	/// battle limit, the menu closes and a warning is shown first; otherwise the local player's
	/// thing moves to the circle.
	/// </summary>
	public void AttackCircle()
	{
		if (circleWeShowTokensFor != null)
		{
			QuestGiver firstAliveDiscoveredQuestGiver = circleWeShowTokensFor.player.GetFirstAliveDiscoveredQuestGiver();
			if (firstAliveDiscoveredQuestGiver != null && firstAliveDiscoveredQuestGiver.playerReputation > general.questManager.maxRepIfBattleVsQGPlayer)
			{
				HideTokensMenu();
				general.questUI.ShowReputationLossWarningBeforeAttack(firstAliveDiscoveredQuestGiver, circleWeShowTokensFor);
			}
			else
			{
				general.worldManager.MoveLocalPlayerThingToCircle(circleWeShowTokensFor);
			}
		}
		else
		{
			Debug.LogError("circleWeShowTokensFor: null");
		}
	}

	/// <summary>
	/// The owner's AI tokens are applied before the lists are read, so the menu shows the circle
	/// owner's creatures with those tokens equipped.
	/// </summary>
	public void ShowCircleAITokensOfOwner(WorldCircle c)
	{
		circleWeShowTokensFor = c;
		general.manageTokens.ApplyAITokensFromWorldCircleToPlayer(c, c.player);
		List<ThingType> usefulThingTypes = c.GetAIUsefulThingTypesForTokens(c.player);
		general.tokenAssigningUI.ShowTokenAssigningMenuForPlayer(c.player, usefulThingTypes);
	}

	/// <summary>
	/// Returns the first active registered slot of the given category whose token has the same id.
	/// Slots destroyed by a rebuild compare equal to null in Unity and are skipped.
	/// </summary>
	private TokenUISlot FindTokenUISlotWithTokenInAssignTokens(Token t, TokenUISlotCategory category)
	{
		if (t == null)
		{
			return null;
		}
		foreach (TokenUISlot item in tokenUISlotsListSinceLastAssignTokensRefresh)
		{
			if (!(item != null) || item.tokenUISlotCategory != category || item.token == null || item.token.id != t.id || !item.gameObject.activeSelf)
			{
				continue;
			}
			return item;
		}
		return null;
	}

	/// <summary>
	/// Opens the tooltip for a token and restarts the hide countdown. Nothing happens if the token
	/// or slot is null.
	/// </summary>
	public void ShowTokenToolTip(float x, float y, Token t, TokenUISlot s)
	{
		if (t != null && !(s == null))
		{
			tokenToolTipGameObject.SetActive(true);
			tokenToolTip.Refresh(t, s, general);
			hideToolTipTimer = toolTipDuration;
			float num = 350f;
			float b = 200f;
			// The position is clamped to keep a 350-wide tooltip on screen and at least 200 above
			// the bottom. Example on a 1920-wide screen: x 1800 becomes 1570 and y 50 becomes 200.
			float num2 = Mathf.Clamp(x, 0f, (float)Screen.width - num);
			float num3 = Mathf.Clamp(y, b, Screen.height);
			// Translating by the difference places the tooltip exactly at the clamped point while
			// keeping its z.
			Vector3 v = new Vector3(num2, num3, tokenToolTipGameObject.transform.position.z) - tokenToolTipGameObject.transform.position;
			tokenToolTipGameObject.transform.Translate(v);
		}
	}

	public void HideTokenToolTip()
	{
		tokenToolTipGameObject.SetActive(false);
	}

	public void HideTokenGeneralTip()
	{
		tokenGeneralTipObject.SetActive(false);
		// The flag keeps the tip hidden on later openings of the menu.
		tokenGeneralObjectHasBeenHidden = 1;
	}
}
