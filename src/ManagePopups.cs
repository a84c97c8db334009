/*
 * Shows choice popups built from prefabs: a number-of-casts picker under popupsParent and a token
 * level picker under uiPopupParent. Each show call first destroys the children of both parents, so
 * a new popup replaces any open one. Init must run first to fetch General and LocalizationManager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


    public class ManagePopups : MonoBehaviour
    {
        public Transform popupsParent;
        public GameObject popupPrefab;
        public GameObject chooseNumberOfCastsOptionPrefab;
        public Transform uiPopupParent;
        public GameObject chooseTokenLevelOptionPref;
        private General general;
        private LocalizationManager localizationManager;

        public void Init()
        {
            general = base.GetComponent<General>();
            localizationManager = base.GetComponent<LocalizationManager>();
        }

        /// <summary>
        /// Unity defers Destroy until the end of the frame, so childCount still includes these
        /// children right after the call.
        /// </summary>
        public void HideAllPopups()
        {
            foreach (Transform o in this.popupsParent)
            {
                Destroy(o.gameObject);
            }
            foreach (Transform o in this.uiPopupParent)
            {
                Destroy(o.gameObject);
            }
        }

        /// <summary>
        /// Adds one option for each count from 1 up to the thing's maximum choosable casts; a
        /// maximum of 0 or less leaves the popup with no options.
        /// </summary>
        public void ShowNumberOfCastOptionsPopup(Ability ability, Thing thing)
        {
            this.HideAllPopups();
            Popup popup = Instantiate<GameObject>(this.popupPrefab, this.popupsParent).GetComponent<Popup>();
            int num = thing.GetNumberOfMaxChoosableCasts(ability);
            popup.Init(localizationManager.dictionary["menus_how_many"], num);
            for (int i = 1; i <= num; i++)
            {
                NumberOfCastsOption numberOfCastsOption = Instantiate<GameObject>(this.chooseNumberOfCastsOptionPrefab, popup.contentParent).GetComponent<NumberOfCastsOption>();
                numberOfCastsOption.Init(i, ability, thing);
                popup.numberOfCastsOptions.Add(numberOfCastsOption);
            }
        }

        /// <summary>
        /// A missing slot or token returns before any popup is closed, while an empty list closes
        /// the open popups and shows nothing.
        /// </summary>
        public void ShowTokenSmithTokenLevelChoice(TokenUISlot tui, System.Collections.Generic.List<TokenTypeLevelPrice> tlist)
        {
            if (tui == null || tui.token == null)
            {
                return;
            }
            this.HideAllPopups();
            if (tlist.Count <= 0)
            {
                return;
            }
            Popup popup = Instantiate<GameObject>(this.popupPrefab, this.uiPopupParent).GetComponent<Popup>();
            int count = tlist.Count;
            popup.Init(localizationManager.dictionary["menus_what_level_token_to_smith"], count);
            for (int i = 0; i < count; i++)
            {
                ChooseTokenLevelOption chooseTokenLevelOption = Instantiate<GameObject>(this.chooseTokenLevelOptionPref, popup.contentParent).GetComponent<ChooseTokenLevelOption>();
                chooseTokenLevelOption.Init(tlist[i], tui, general);
                popup.chooseTokenLevelOptions.Add(chooseTokenLevelOption);
            }
        }

        /// <summary>
        /// Only children of popupsParent count, so an open token level popup under uiPopupParent
        /// gives 0.
        /// </summary>
        public int PopupExists()
        {
            if (this.popupsParent.childCount > 0)
            {
                return 1;
            }
            return 0;
        }
    }
