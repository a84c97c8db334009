/*
 * One pooled row of a stats list, showing an icon and text. Each frame, Refresh asks
 * ManageStatsRows to compute the content and then reads its shared lastString and lastSprite, so
 * the read must follow that call directly. An empty string retires the row: it leaves the
 * manager's list, is reset and goes back to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class StatsRow : MonoBehaviour
{
    public Image image;
    public Text text;
    private string tipText;
    private float mouseOverDuration;
    private Thing thing;
    private RectTransform rectTransform;
    private ThingType thingType;
    private ManageStatsRows.Stats type;
    private GameObject manager;
    private General general;
    private ManageMatch manageMatch;
    private ManageStatsRows manageStatsRows;
    private ManageContent manageContent;

    void Awake ()
    {
        manager = GameObject.Find ("Manager");
        general = manager.GetComponent<General> ();
        manageMatch = manager.GetComponent<ManageMatch> ();
        manageStatsRows = manager.GetComponent<ManageStatsRows> ();
        manageContent = general.manageContent;
        image = transform.Find ("Image").GetComponent<Image> ();
        rectTransform = GetComponent<RectTransform> ();
        text = transform.Find ("Text").GetComponent<Text> ();
        Reset ();
    }

    /// <summary>
    /// Resizing reads the parent's layout group, so it runs only when the row has a parent.
    /// </summary>
    public void Reset ()
    {
        if (transform.parent != null) {
            ResizeWithNumberOfLines (1);
        }
        image.sprite = null;
        tipText = "";
        thing = null;
        mouseOverDuration = 0;
    }

    void Update ()
    {         
        Refresh ();
    }

    /// <summary>
    /// Returns 0 when there was nothing to show and the row was already returned to the pool.
    /// Otherwise returns 1.
    /// </summary>
    public int Init (Thing thing, ThingType thingType, ManageStatsRows.Stats type)
    {
        this.thing = thing;
        this.thingType = thingType;
        this.type = type;  
        return Refresh ();
    }

    private int Refresh ()
    {
        manageStatsRows.GetSpriteAndTextForStatsRow (type, thing, thingType);
        if (manageStatsRows.lastString == "") {
            DestroyDetailed ();
            return 0;
        } else {
            // A null sprite leaves the earlier one in place. The icon is hidden only if no sprite
            // has been set since the last Reset.
            if (manageStatsRows.lastSprite != null) {
                if (image == null) {
                    Debug2.LogError ("Image null");
                }
                if (manageStatsRows == null) {
                    Debug2.LogError ("managestatsrows null");
                }
                image.sprite = manageStatsRows.lastSprite;                             
                image.color = Color.white;
            }
            if (image.sprite == null) {
                image.gameObject.SetActive (false);
            } else {
                image.gameObject.SetActive (true);
            }
            transform.localScale = Vector3.one;
            text.text = manageStatsRows.lastString;

            int lineCount = text.cachedTextGenerator.lineCount;
            if (lineCount <= 0) {
                lineCount = 1;
            }
            // A row grows only for multiple lines, at 17.47 units per line, so 3 lines give a
            // height of 52.41.
            if (lineCount > 1) {
                ResizeWithNumberOfLines (lineCount);
            }

            return 1;
        }
    }

    private void ResizeWithNumberOfLines (int noOflines)
    {
        rectTransform.sizeDelta = new Vector2 (rectTransform.rect.width, noOflines * 17.47f);
        VerticalLayoutGroup verticalLayoutGroup = transform.parent.GetComponent<VerticalLayoutGroup> ();
        if (verticalLayoutGroup != null) {
            // Turning the layout group off and on makes it lay out the rows again with the new
            // height.
            verticalLayoutGroup.enabled = false;
            verticalLayoutGroup.enabled = true;
        }
    }

    public void DestroyDetailed ()
    {        
        manageStatsRows.statsRows.Remove (this);
        Reset ();
        manageStatsRows.ReturnStatsRowToPool (gameObject);
    }
}
