/*
 * Shows one token shop category button. Init sets its name, image and lock state, and if this is
 * the shop's selected category it activates the button in its ButtonTagGroup. Clicking an unlocked
 * category asks the shop to list its tokens and, when sounds are loaded, plays a sample sound
 * chosen by category. Clicking a locked one shows a toast naming the category to buy from first.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChooseThisAllTokensShopCategory : MonoBehaviour
{
    public Text text;
    public Image image;
    public GameObject lockedOverlay;
    public Text lockedOverlayText;
    public ToolTipShower toolTipShower;
    public TokenShopCategory tokenShopCategory;

    private General general;
    private LocalizationManager localizationManager;
    private ManageSound manageSound;
    private ManageContent manageContent;

    public void Init(TokenShopCategory tokenShopCategory, General general)
    {
        this.tokenShopCategory = tokenShopCategory;
        this.general = general;
        localizationManager = general.localizationManager;
        manageSound = general.manageSound;
        manageContent = general.manageContent;

        text.text = tokenShopCategory.name;
        image.sprite = tokenShopCategory.sprite;

        if (tokenShopCategory.locked > 0)
        {
            lockedOverlay.SetActive(true);
            lockedOverlayText.text = localizationManager.dictionary["tokens_category_locked"];
            // A locked category without an unlock category gets no tooltip text, only the logged
            // error.
            if (tokenShopCategory.unlockCategory != null)
            {
                toolTipShower.tipText = localizationManager.RTags1(localizationManager.dictionary["tokens_need_to_buy_from_category_to_unlock_category"], tokenShopCategory.unlockCategory.name);
            }
            else
            {
                Debug.LogError("tokenShopCategory(" + tokenShopCategory.technicalName + ") is locked but unlockCategory null");
            }
        }
        else
        {
            lockedOverlay.SetActive(false);
        }

        // When the shop already has this category selected, this button is made the only active
        // one in its ButtonTagGroup, so the visual selection matches from the start.
        if(general.allTokensShop.selectedTokenShopCategory == tokenShopCategory)
        {
            //Make sure it is started selected down the tree
            ButtonTagGroup btg = this.GetComponent<ButtonTagGroup>();
            if (btg)
            {
                btg.ActivateOnlyThis();
            }
        }
    }

    public void Click()
    {
        if (tokenShopCategory.locked <= 0)
        {
            general.allTokensShop.ShowTokensForCategory((TokenShopCategoryID)tokenShopCategory.id);

            //Category sound
            ThingType thg = null;
            // No sound is played when sound loading is disabled.
            if (general.loadSounds > 0)
            {
                switch ((TokenShopCategoryID)tokenShopCategory.id)
                {
                    case TokenShopCategoryID.abilityFriendly:
                        // The friendly-ability category plays the hit sound of an ability picked
                        // by a random index. It falls back to the fixed entry if that ability or
                        // its sound is missing.
                        Ability a = manageContent.abilities[Random.Range(0, manageContent.abilities.Count - 1)];
                        if (a == null || a.hitSound == null)
                        {
                            a = manageContent.abilities[5];//Shouldn't happen
                        }
                        manageSound.PlaySoundOnScreen(a.hitSound);
                        break;
                    case TokenShopCategoryID.abilityHostile:
                        // The hostile category takes a unit from the local player's race recruit
                        // list and passes its death sounds to PlaySoundOnScreenRandom. It falls
                        // back to the fixed type when those sounds are missing.
                        thg = general.locallyControlledPlayer.race.recruitList[Random.Range(0, general.locallyControlledPlayer.race.recruitList.Count - 1)];
                        if (thg == null || thg.thingSoundSet == null || thg.thingSoundSet.death == null)
                        {
                            thg = manageContent.thingTypes[15];//NOTE this works for now because of sword coming up after 700 in tech tree
                        }
                        manageSound.PlaySoundOnScreenRandom(thg.thingSoundSet.death);
                        break;
                    default:
                        // Every other category uses a recruit's confirm sounds in the same way.
                        thg = general.locallyControlledPlayer.race.recruitList[Random.Range(0, general.locallyControlledPlayer.race.recruitList.Count - 1)];
                        if (thg == null || thg.thingSoundSet == null || thg.thingSoundSet.confirm == null)
                        {
                            thg = manageContent.thingTypes[15];//NOTE this works for now because of sword coming up after 700 in tech tree
                        }
                        manageSound.PlaySoundOnScreenRandom(thg.thingSoundSet.confirm);

                        break;
                }
            }
        }
        else
        {
            string str = localizationManager.RTags1(localizationManager.dictionary["tokens_need_to_buy_from_category_to_unlock_category"], tokenShopCategory.unlockCategory.name);
            // The toast with the unlock hint appears at the mouse position.
            general.manageUI.ShowToast(str, Input.mousePosition);
        }
    }
}
