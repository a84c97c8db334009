/*
 * Shows a mouse-following preview of the thing type picked for purchase and turns clicks into buy
 * orders. Awake caches manager components and clears any selection. While a thingType is set and
 * the match is unpaused, Update places the preview, tints it by whether the spot can be bought,
 * sends left clicks to Click and clears on right click. Click reports rejected spots with a flying
 * label. For an accepted spot it moves to a free circle-edge spot, adds a buy order and a
 * placeholder, and then drops the selection unless multi-build or Shift applies. It also drops the
 * selection when resources or recruit space run out.
 */
using UnityEngine.UI;
using UnityEngine;

public class CreatingThing : MonoBehaviour
{
    public ThingType thingType;
    public Image image;
    public Circle currentCircle;
    public RectTransform rectTransform;

    //visuals only, manager has made these available references for us
    public GameObject visualObject;
    public SpriteRenderer spriteRenderer;

    General general;
    ManageContent manageContent;
    ManageMatch manageMatch;
    Net net;
    ManageOrders manageOrders;
    GenerateMap generateMap;
    ManageUI manageUI;
    LocalizationManager localizationManager;
    ManagePhases managePhases;
    TileMapManager tileMapManager;

    int worldXX, worldYY;

    /// <summary>
    /// Clear comes last because it reads general, which is only set earlier in this method.
    /// </summary>
    void Awake()
    {
        GameObject managerObject = GameObject.Find("Manager");
        general = managerObject.GetComponent<General>();
        manageContent = managerObject.GetComponent<ManageContent>();
        manageMatch = managerObject.GetComponent<ManageMatch>();
        net = managerObject.GetComponent<Net>();
        manageOrders = managerObject.GetComponent<ManageOrders>();
        generateMap = managerObject.GetComponent<GenerateMap>();
        manageUI = managerObject.GetComponent<ManageUI>();
        localizationManager = managerObject.GetComponent<LocalizationManager>();
        managePhases = managerObject.GetComponent<ManagePhases>();
        tileMapManager = managerObject.GetComponent<TileMapManager>();
        rectTransform = GetComponent<RectTransform>();
        Clear();
    }

    // Update is called once per frame
    void Update()
    {
        // While paused, nothing moves or reacts, including clicks.
        if (manageMatch.isPaused != 0)
        {
            return;
        }

        if (thingType == null)
        {
            Clear();
            return;
        }
        //visuals only
        visualObject.SetActive(true);
        spriteRenderer.sprite = thingType.sprite;
        // The player color material is applied only when there is a local player and the image is
        // assigned.
        if(general.locallyControlledPlayer != null && image)
            spriteRenderer.material = general.locallyControlledPlayer.colorScheme.material;
        // The preview shrinks as the camera zooms out, clamped to sizes 6 to 8. Size 6 gives scale
        // 0.75; size 8 and beyond give 0.5625.
        spriteRenderer.transform.localScale = Vector3.one * 4.5f / Mathf.Clamp(Camera.main.orthographicSize, 6f, 8f);

        general.manageCursors.SetCursorBuild();
        // The mouse position is held in thousandths, so dividing by 1000 gives world units. The
        // 0.4 offset puts the preview just below the cursor.
        transform.position = new Vector2(manageUI.mouseWorldPosGrid1000.x/1000.0f, manageUI.mouseWorldPosGrid1000.y / 1000.0f - 0.4f);

        // Red tint if there is no current circle, it is not the order phase, the circle rejects
        // the spot, or the spot is outside the map.
        if (manageUI.currentCircle == null ||
            managePhases.phase != Phase.giveOrders ||
            manageUI.currentCircle.CheckBuyLocation(general.locallyControlledPlayer, manageUI.mouseWorldPosGrid1000, thingType) != BuyLocationResult.ok ||
            general.GridPosIs1000InMap(manageUI.mouseWorldPosGrid1000) <= 0)
        {
            //if could not be bought here, change color
            image.color = manageUI.colorCantHere;
        }
        else
        {
            image.color = Color.white;
        }        

        // A left click is handled before a right click in the same frame, so both can happen and
        // the right click then clears.
        if (Input.GetMouseButtonDown(0))
        {
            Click();
        }
        if(Input.GetMouseButtonDown(1))
        {
            //deselect thing to be bought (with right mouse button down)
            Clear();
        }
    }

    void Click()
    {
        // Clicks over UI or outside the order phase are ignored.
        if(manageUI.ClickedOnUI(1) > 0 || managePhases.phase != Phase.giveOrders)
        {
            return;
        }      

        if(thingType == null)
        {
            Debug.Log("Creatingthing.Click: thingtype null");
            return;
        }

        //if buyable and in circle, then create order and also placeholder (if there is no order exceeding the placeholder, then the placeholder disappears on next main loop. these are different lists.
        if (manageUI.currentCircle != null)
        {
            BuyLocationResult result = manageUI.currentCircle.CheckBuyLocation(general.locallyControlledPlayer, manageUI.mouseWorldPosGrid1000, thingType);

            //make sure the placeholders and orders are in battle, not in world, also they must be in the map
            if(general.GridPosIs1000InMap(manageUI.mouseWorldPosGrid1000)>0)
            {
                switch (result)
                {
                    // Besides the message, the first living king of the local player is
                    // highlighted so the player can see where to build.
                    case BuyLocationResult.king:
                        manageUI.CreateFlyingLabel(
                            manageUI.mouseBattlePos.x,
                            manageUI.mouseBattlePos.y,
                            localizationManager.dictionary["other_must_be_close_to_king"], Color.white, FlyingLabelType.message, -1, 1);
                        if(general.locallyControlledPlayer != null)
                        {
                            Thing king = general.locallyControlledPlayer.GetFirstAliveKing();
                            if (king!=null)
                            {
                                king.ShowHighLight(3);
                            }
                        }
                        break;
                    case BuyLocationResult.anyAlly:
                        manageUI.CreateFlyingLabel(
                            manageUI.mouseBattlePos.x,
                            manageUI.mouseBattlePos.y,
                            localizationManager.dictionary["other_must_be_close_to_any_allied_unit"], Color.white, FlyingLabelType.message, -1, 1);
                        break;
                    case BuyLocationResult.snakeEnd:
                        manageUI.CreateFlyingLabel(
                            manageUI.mouseBattlePos.x,
                            manageUI.mouseBattlePos.y,
                            localizationManager.dictionary["other_must_be_close_to_snake_ending"], Color.white, FlyingLabelType.message, -1, 1);
                        break;
                    case BuyLocationResult.ok:


                        // The order and placeholder use the free edge spot returned here, not the
                        // raw mouse position.
                        V2Int jumpResult = GetPosOfJumpToFreeLocation(
                            new V2Int(manageUI.mouseWorldPosGrid1000.x, manageUI.mouseWorldPosGrid1000.y),
                            manageUI.currentCircle, 
                            0, 
                            manageMatch.boughtThingPlacementMinDistReduction);

                        // A null order clears the selection. Otherwise the spend is recorded
                        // locally, a placeholder is drawn, and the sound plays if sounds are
                        // loaded.
                        if (manageOrders.AddOrderBuy(jumpResult.x, jumpResult.y, thingType, general.locallyControlledPlayer, manageMatch.GetWorldCircle()) == null)
                        {
                            Clear();
                        }
                        else
                        {
                            manageUI.IncreaseLocallySpentResourceFromPriceList(thingType.prices);

                            manageUI.CreateThingPlaceHolder(general.locallyControlledPlayer, jumpResult.x, jumpResult.y, thingType, 1, 1);

                            if(general.loadSounds>0)
                                general.manageSound.PlaySoundOnScreen(general.manageSound.createSound, 0);
                        }
                                                
                        // The selection is kept for multi-build types or while either Shift key is
                        // held.
                        if (thingType == null || thingType.multiBuild != 0 || Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                        {
                            //don't clear
                        }
                        else
                        {
                            Clear();
                        }
                        break;
                    default:
                        if (Application.isEditor)
                        {
                            Debug.LogError("Buy location result option not defined: " + result);
                        }
                        break;

                }       
            }           
        }

        // After any click, the selection is dropped if the player cannot afford one more or lacks
        // recruit space.
        if(thingType !=null)
        {
            if (general.locallyControlledPlayer.HasResourcesToBuy(thingType, 1, 1) <= 0)
            {
                Clear();
                return;
            }
            if (general.locallyControlledPlayer.HasRecruitSpaceFor(thingType) <= 0)
            {
                Clear();
            }
        }
    }

    /// <summary>
    /// Returns only the free spot found on the circle's edges; the edge position and distance
    /// outputs are discarded.
    /// </summary>
    V2Int GetPosOfJumpToFreeLocation(V2Int currentPos, Circle circle, 
        int initialMinDist, int minDistReduction)
    {
        V2Int placeToJump;
        V2Int edgePos;
        int distance;
        general.manageMatch.FindFreeSpotOnlyCircleEdges(currentPos, circle, 
            out placeToJump, out edgePos, out distance);

        return placeToJump;
    }

    /// <summary>
    /// Resets the type and sprite and hides the preview. The default cursor is restored only when
    /// cursorType equals 4.
    /// </summary>
    public void Clear()
    {
        thingType = null;
        image.sprite = null;

        visualObject.SetActive(false);

        if(general.manageCursors != null && general.manageCursors.cursorType == 4)
        {
            general.manageCursors.SetCursorDefault();
        }
         

    }
}
