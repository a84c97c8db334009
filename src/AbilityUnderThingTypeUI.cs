/*
 * Shows one ability's icon, name, token slots and arrow count beneath a thing type on the
 * token-assigning screen, and keeps a tooltip placed beside it while hovered. Init must run first:
 * it finds the General and TokenAssigningUI components on the scene object named Manager, fills
 * the visuals and builds the slot list, and Update does nothing until ability is set. When the
 * token moved most recently ends up in this ability's list, the icon animation plays for one
 * second, and a toast warns if a token's alignment clashes with the ability's effect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class AbilityUnderThingTypeUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Image image;
    public Text text;
    public Ability ability;
    public Transform slotsContentParent;
    public Text arrowsText;
    /// <summary>
    /// 1 while the pointer is over this element and 0 otherwise; the pointer handlers set it and
    /// Update reads it.
    /// </summary>
    public int isHover;
    public RectTransform backRT;
    public Animator animator;

    /// <summary>
    /// Counts down from animationTimerMax once PlayAnimation runs; when it reaches zero, Update
    /// puts the animator back in its static state.
    /// </summary>
    private float animationTimer;
    private float animationTimerMax;

    private General general;
    private LocalizationManager localizationManager;
    private TokenAssigningUI tokenAssigningUI;
    
    public void Init(Ability ability)
    {
        this.ability = ability;

        // Needs a scene object named Manager that carries General and TokenAssigningUI; the
        // lookups below dereference it directly.
        GameObject manager = GameObject.Find("Manager");

        general = manager.GetComponent<General>();
        localizationManager = general.localizationManager;
        tokenAssigningUI = manager.GetComponent<TokenAssigningUI>();

        image.sprite = ability.iconSprite;
        text.text = ability.name;
        // In debug mode the ability id follows the name, for example "Fireball 12".
        if (general.debugModeCE > 0)
        {
            text.text += " " + ability.id.ToString();
        }

        animationTimerMax = 1f;

        ShowTokenListForMyAbility();

    }
    private void Update()
    {
        if (ability == null)
        {
            return;
        }

        animationTimer -= Time.deltaTime;
        if (animationTimer <= 0)
        {
            // This runs on every frame after the timer expires, not only once, so the static state
            // is requested again each frame.
            animator.Play("static");
        }

        // The tooltip is only placed while a thing type is selected and the pointer is over this
        // element.
        if(tokenAssigningUI.selectedThingType != null && isHover > 0)
        {
            // The x position comes from the shared tooltip object and y is this element's back
            // panel centre minus half its height, which is the bottom edge when the pivot is
            // centred.
            RectTransform buttonRT = general.abilityStatsUI.abilityToolTipOtherGameObject.GetComponent<RectTransform>();
            general.abilityStatsUI.ShowAbilityToolTipTokenAssigning(buttonRT.position.x, backRT.position.y - backRT.rect.height / 2f , ability);
        }
    }
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        isHover = 1;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        isHover = 0;
    }

    /// <summary>
    /// Rebuilds the token slots under slotsContentParent, writes the arrow label, marks mismatched
    /// tokens and reacts to the last token the player moved; Init calls it and it can run again to
    /// refresh.
    /// </summary>
    public void ShowTokenListForMyAbility()
    {
        List<TokenUISlot> tokenUISlotList = tokenAssigningUI.ShowTokenList(ability.tokenList,tokenAssigningUI.tokenUISlotPrefab, slotsContentParent, TokenUISlotCategory.regular);
    
        // For example, a max of -1 gives "*"; a max of 3 with arrowsCountMaxWithTokens 5 gives
        // "3/5", and it turns green when the ability is not a base ability and its base ability
        // allows fewer arrows.
        string arrowsString = "";
        if (ability.GetMaxArrowsCount(0) == -1)
        {
            arrowsString = "*";
        }
        else
        {
            int arrowsCount = ability.GetMaxArrowsCount(0);
            arrowsString = arrowsCount.ToString();
            if (ability.arrowsCountMaxWithTokens > 0)
            {
                arrowsString += "/" + ability.arrowsCountMaxWithTokens;
            }
            if (ability.isBaseAbility <= 0 && ability.baseAbility != null && ability.baseAbility.GetMaxArrowsCount(0) < arrowsCount)
            {
                arrowsString = "<color=#" + general.manageUI.colorHappyGreenHex + ">" + arrowsString + "</color>";
            }
        }
        arrowsText.text = arrowsString;

        // Set when a friendly token sits on a negative-effect ability or a hostile token sits on a
        // positive-effect ability; each such slot is coloured as a bad token.
        int hasBadTokenFriendly = 0;
        int hasBadTokenHostile = 0;
        foreach (TokenUISlot s in tokenUISlotList)
        {
            if (s.token != null)
            {
                if(ability.effectIsNegative > 0 && s.token.tokenType.tokenAlignmentID == TokenAlignmentID.friendly)
                {
                    s.ShowBadTokenColor();
                    hasBadTokenFriendly = 1;
                }
                else if(ability.effectIsPositive > 0 && s.token.tokenType.tokenAlignmentID == TokenAlignmentID.hostile)
                {
                    s.ShowBadTokenColor();
                    hasBadTokenHostile = 1;
                }
            }
        }

        // Toasts appear 80 pixels above the mouse cursor.
        Vector3 pos = new Vector3(Input.mousePosition.x, Input.mousePosition.y + 80);

        
        // Only the list that holds the last moved token animates and shows a toast, and the
        // friendly-token warning wins if both mismatches exist; the loop stops at the first match.
        foreach (Token t in ability.tokenList.tokens)
        {
            if (t != null && t == tokenAssigningUI.lastTokenThatWasMoved)
            {
                PlayAnimation();

                if (hasBadTokenFriendly > 0)
                {
                    general.manageUI.ShowToast(localizationManager.dictionary["menus_equip_friendly_token_to_offencive_spell"], pos, 0);
                }
                else if (hasBadTokenHostile > 0)
                {
                    general.manageUI.ShowToast(localizationManager.dictionary["menus_equip_offensive_token_to_friendly_spell"], pos, 0);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Starts the icon animation and resets the timer that Update uses to return to the static
    /// state.
    /// </summary>
    public void PlayAnimation()
    {
        animator.Play("ability_under_thingtype_icon");
        animationTimer = animationTimerMax;
    }
}
