/*
 * Shows a text tooltip once the pointer has rested on a UI element long enough. The pointer
 * handlers set a hover flag, and Update adds net.dTime while hovered; once the sum reaches 100, it
 * asks ManageUI to show tipText near the element every frame. The text is either assigned directly
 * by other components, such as token slots, or loaded from the localization dictionary each time
 * the object is enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ToolTipShower : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    //called on the UI that makes the tooltip appear.
    GameObject manager;
    General general;
    ManageMatch manageMatch;
    Net net;
    ManageUI manageUI;

    RectTransform rectTransform;

    public string tipText;
    public int inGameOnly;
    public string localizedKey;
    public string localizedKeyTag1;
    float mouseOverDuration;
    int isHover;

    void Awake()
    {
        manager = GameObject.Find("Manager");

        general = manager.GetComponent<General>();
        manageMatch = manager.GetComponent<ManageMatch>();
        net = manager.GetComponent<Net>();
        manageUI = manager.GetComponent<ManageUI>();

        rectTransform = GetComponent<RectTransform>();
        mouseOverDuration = 0f;
    }

    void Update()
    {
        // Nothing runs without a ManageMatch, nor while a match is paused for tips marked in-game
        // only.
        if (manageMatch == null || (manageMatch.isPaused > 0 && inGameOnly > 0))
        {
            return;
        }

        // Empty tipText disables the tooltip and leaves the timer as it is.
        if (tipText != "")
        {
            if (isHover > 0)
            {
                mouseOverDuration += net.dTime;

                if (mouseOverDuration >= 100f)
                {
                    // Offset left and down by half the rect's width and height from the transform
                    // position.
                    manageUI.ShowToolTip(transform.position.x - 0.5f * rectTransform.rect.width, transform.position.y - 0.5f * rectTransform.rect.height,
                        tipText, 0);
                }
            }
            else
            {
                mouseOverDuration = 0;
            }
        }
    }

    void OnEnable()
    {
        UpdateFromDictionary();
    }

    public void UpdateFromDictionary()
    {
        if (general == null || general.localizationManager == null)
        {
            return;
        }

        // tipText is replaced only when the key exists; with a tag, RTags1 fills localizedKeyTag1
        // into the entry. An empty or unknown key keeps any text assigned directly.
        if (localizedKey != "" && general.localizationManager.dictionary.ContainsKey(localizedKey))
        {
            if (localizedKeyTag1 == "")
            {
                tipText = general.localizationManager.dictionary[localizedKey];
            }
            else
            {
                if (general.localizationManager.dictionary.ContainsKey(localizedKey))
                {
                    tipText = general.localizationManager.RTags1(general.localizationManager.dictionary[localizedKey], localizedKeyTag1);
                }
                else
                {
                    tipText = "";
                    if (Application.isEditor)
                    {
                        Debug.LogError("dictionary does not contain localized tooltip key: " + localizedKey + " tag1: " + localizedKeyTag1);
                    }
                }
            }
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
}
