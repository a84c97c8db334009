/*
 * Drives one ability slot on the in-game action bar for a selected unit. Awake caches the
 * components on the "Manager" object, and Init must then bind the unit and ability and build the
 * tooltip with its hotkey. Each frame Update refreshes the hover scale, the remaining-casts and
 * cooldown badges, whether the button can be clicked, and the tutorial highlight. It also fires
 * the slot's hotkey. A click or hotkey goes to ChooseThisAbility, which checks the conditions in
 * order and either puts the unit into ability-ordering mode or plays a "can't" sound and shows a
 * toast.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class AbilityButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
  public int type;
  public GameObject imageObject;
  public Image image;
  public Button button;
  public string toolTip;
  /// <summary>
  /// Unit the slot acts for; while it is null, Update returns before doing anything.
  /// </summary>
  public Thing thing;
  public Player owningPlayer;
  public Ability ability;
  public GameObject arrowsCountPanel;
  public Text arrowsCountText;
  public GameObject coolDownObject;
  public Text coolDownText;
  /// <summary>
  /// Slot position on the bar; it picks the hotkey entry "ability_" + index and the row in the
  /// battle tooltip.
  /// </summary>
  int uiIndex;
  /// <summary>
  /// Stays KeyCode.None unless Init found a binding, so the hotkey check in Update never fires for
  /// unbound slots.
  /// </summary>
  KeyCode hotkey;
  public GameObject tutorialHighLight;
  public GameObject autoCastObject;
  RectTransform rectTransform;
  public Sprite spriteNotActiveTargeting;
  public Image backImage;
  /// <summary>
  /// Hover flag set to 1 or 0 by the pointer handlers below and read every frame in Update.
  /// </summary>
  int isHover;
  GameObject manager;
  General general;
  ManageMatch manageMatch;
  ManageUI manageUI;
  ManageContent manageContent;
  ManageSound manageSound;
  ManageHotkeys manageHotkeys;
  ManageOrders manageOrders;
  LocalizationManager localizationManager;
  ManagePhases managePhases;
  TileMapManager tileMapManager;

  void Awake()
  {
    // Every manager reference comes from this one named object, so Init and Update depend on Awake
    // having run first.
    manager = GameObject.Find("Manager");
    general = manager.GetComponent<General>();
    manageMatch = manager.GetComponent<ManageMatch>();
    manageUI = manager.GetComponent<ManageUI>();
    manageContent = manager.GetComponent<ManageContent>();
    manageSound = manager.GetComponent<ManageSound>();
    manageHotkeys = manager.GetComponent<ManageHotkeys>();
    manageOrders = manager.GetComponent<ManageOrders>();
    localizationManager = manager.GetComponent<LocalizationManager>();
    tileMapManager = manager.GetComponent<TileMapManager>();
    managePhases = manager.GetComponent<ManagePhases>();
    image = imageObject.GetComponent<Image>();
    button = gameObject.GetComponent<Button>();
    rectTransform = gameObject.GetComponent<RectTransform>();
  }


  public void Init(Thing thing, Ability ability, int uiIndex)
  {
    this.thing = thing;
    this.ability = ability;
    this.uiIndex = uiIndex;
    if (ability == null)
    {
      Debug.LogError("Ability null");
      return;
    }
    // Re-fetches ManageContent if it was not cached; if it is still missing, Init stops here and
    // leaves the auto-cast marker and back sprite as they were.
    if (manageContent == null)
    {
      manageContent = manager.GetComponent<ManageContent>();
      if (manageContent == null) return;
    }
    if (manageContent.appInitializationDone > 0)
    {
      // Only the first nine slots (indices 0 to 8) get a tooltip, hotkey and icon; later slots
      // keep whatever sprite and tooltip they already had.
      if (manageHotkeys != null && uiIndex < 9)
      {
        string tt = ability.ToStringCustom(thing.thingType, localizationManager, manageUI);
        hotkey = manageHotkeys.GetHotkey(ManageHotkeys.HotkeyCategory.thingCommands, "ability_" + uiIndex);
        if (hotkey != KeyCode.None)
        {
          string k = hotkey.ToString();
          // Strips the "Alpha" prefix from top-row digit key names, so KeyCode.Alpha3 is shown as
          // "3".
          k = k.Replace("Alpha", "");
          k = "<color=#" + manageUI.colorYellowUIHex + ">" + localizationManager.dictionary["hotkeys_hotkey"] + ": " + k + "</color>";
          tt += " (" + k + ")";
        }
        toolTip = tt;
        image.sprite = ability.iconSprite;
      }
    }
    // Non-targeted abilities (isTargetedAbility below 1) show the auto-cast marker and use the
    // inactive-targeting back sprite; targeted ones hide the marker.
    if (ability.isTargetedAbility < 1)
    {
      autoCastObject.SetActive(true);
    }
    else
    {
      autoCastObject.SetActive(false);
    }
    if (ability.isTargetedAbility < 1)
    {
      backImage.sprite = spriteNotActiveTargeting;
    }
  }


  void Update()
  {
    // Nothing is updated while a menu is open, so the slot keeps its last scale, badges and
    // interactable state.
    if (manageMatch == null || (manageUI.AnyInGameMenuOrWorldMenuIsOpen() > 0) || thing == null) return;
    if (isHover > 0)
    {
      // While hovered, the tile map is told to use this ability, and the button is scaled to 105%.
      tileMapManager.SetOverwriteAbility(ability);
      if (toolTip != "")
      {
        general.abilityStatsUI.ShowAbilityToolTipBattle(ability, uiIndex);
      }
      transform.localScale = new Vector3(1.05f, 1.05f, 1.05f);
    }
    else
    {
      transform.localScale = Vector3.one;
    }
    // A max count of -1 hides the casts badge; any other value shows the unit's current count for
    // this ability.
    if (ability.GetMaxArrowsCount() != -1)
    {
      arrowsCountPanel.SetActive(true);
      arrowsCountText.text = thing.shooting.GetAbilityArrowsCount(ability) + "";
    }
    else
    {
      arrowsCountPanel.SetActive(false);
    }
    // The cooldown badge needs casts left. During the give-orders phase it shows for any cooldown
    // above 0, in other phases only above 1, so a cooldown of 1 is hidden outside give-orders.
    if (thing.shooting.GetAbilityArrowsCount(ability) > 0 && ((managePhases.phase == Phase.giveOrders && thing.shooting.GetAbilityCoolDown(ability) > 0) || (managePhases.phase != Phase.giveOrders && thing.shooting.GetAbilityCoolDown(ability) > 1)))
    {
      coolDownObject.SetActive(true);
      coolDownText.text = thing.shooting.GetAbilityCoolDown(ability) + "";
    }
    else
    {
      coolDownObject.SetActive(false);
    }
    // The hotkey is read only while the button is interactable, so a key press cannot select an
    // ability that the button itself would refuse.
    if (thing.shooting.HasArrowsCooldownHealthFor(ability) > 0)
    {
      button.interactable = true;
      if (Input.GetKeyDown(hotkey) && hotkey != KeyCode.None)
      {
        ChooseThisAbility();
      }
    }
    else
    {
      button.interactable = false;
    }

    // The tutorial highlight appears only on targeted abilities of the local player's unit while
    // the abilities tip is active.
    if (general.tutorialManager.tutorialEnabled > 0 && general.tutorialManager.activeTip == TutorialTipID.abilities && ability.isTargetedAbility > 0 && thing.player == general.locallyControlledPlayer)
    {
      tutorialHighLight.SetActive(true);
    }
    else
    {
      tutorialHighLight.SetActive(false);
    }
  }

  public void ChooseThisAbility()
  {
    // Outside the give-orders phase, selection is refused at once with a toast placed 30 units
    // above the button.
    if (managePhases.phase != Phase.giveOrders)
    { 
      manageUI.ShowToast(localizationManager.dictionary["stats_wait_for_new_round_to_give_orders"], new Vector3(transform.position.x, transform.position.y + 30, transform.position.z), 0);
      general.manageSound.PlayCantSound();
      return;
    }
    // The checks run in a fixed order: owner, stun, targeted, casts entry present, casts above 0,
    // cooldown at or below 0. The first one that fails decides which toast is shown.
    if (manageMatch.ThingNotNull(thing) > 0 && ability != null)
    {
      if (thing.player == general.locallyControlledPlayer)
      {
        if (thing.IsStunned() < 1)
        {
          if (ability.isTargetedAbility > 0)
          {
            if (thing.shooting.abilityArrowsCount.ContainsKey(ability))
            {
              if (thing.shooting.abilityArrowsCount[ability] > 0)
              {
                if (thing.shooting.GetAbilityCoolDown(ability) <= 0)
                {
                  // Success switches the unit into ability-ordering mode. An ability that always
                  // targets self, and allows no other position, is aimed at the caster right away.
                  thing.orderingMode = OrderingMode.ability;
                  thing.SetLocalOrderingAbility(ability);
                  if (ability.targetAlwaysSelf > 0 && ability.targetPositionBesidesSelf < 1) thing.SetAbilityTargetAtSelf();
                  if (thing.thingType.thingSoundSet != null && thing.thingType.thingSoundSet.ready != null)
                  {
                    // The selection sound plays only if the unit's sound set is ready and has an
                    // entry for this ability's technical name.
                    if (thing.thingType.thingSoundSet.abilitySelected.ContainsKey(ability.technicalName))
                    {
                      Sound sound = thing.thingType.thingSoundSet.abilitySelected[ability.technicalName];
                      if (sound != null)
                      {
                        manageSound.PlaySoundOnScreen(sound);
                      }
                    }
                  }
                }
                else
                {
                  general.manageSound.PlayCantSound();
                  manageUI.ShowToast(localizationManager.RTags1(localizationManager.dictionary["stats_wait_for_ability_cooldown"], thing.shooting.GetAbilityCoolDown(ability) + ""), new Vector3(transform.position.x, transform.position.y + 30, transform.position.z), 0);
                }
              }
              else
              {
                general.manageSound.PlayCantSound();
                manageUI.ShowToast(localizationManager.dictionary["stats_out_of_ability_casts"], new Vector3(transform.position.x, transform.position.y + 30, transform.position.z), 0);
              }
            }
            else
            {
              // A targeted ability with no casts entry only logs an error; the player gets no
              // sound or toast.
              Debug.LogError(thing.thingType.technicalName + " is missing ability arrows count for " + ability.technicalName);
            }
          }
          else
          {
            string s = localizationManager.dictionary["stats_this_ability_not_targeted"];
            if (ability.applyToMeleeAttackTargets > 0)
            {
              s += ". " + localizationManager.dictionary["stats_this_ability_cast_on_melee"];
            }
            general.manageSound.PlayCantSound();
            manageUI.ShowToast(s, new Vector3(transform.position.x, transform.position.y + 30, transform.position.z), 0);
          }
        }
        else
        {
          general.manageSound.PlayCantSound();
          manageUI.ShowToast(localizationManager.RTags2(localizationManager.dictionary["stats_selected_thing_is_stunned"], thing.thingType.name, thing.IsStunned() + ""), new Vector3(transform.position.x, transform.position.y + 30, transform.position.z), 0);
        }

      }
      else
      {
        general.manageSound.PlayCantSound();
        manageUI.ShowToast(localizationManager.dictionary["stats_selected_thing_is_not_yours"], new Vector3(transform.position.x, transform.position.y + 30, transform.position.z), 0);
      }
    }
  }

  public void OnPointerExit(PointerEventData eventData)
  {
    isHover = 0;
  }

  public void OnPointerEnter(PointerEventData eventData)
  {
    isHover = 1;
  }


}
