/*
 * Drives the main orthographic camera for battle and world views. Each Update it applies
 * scroll-wheel zoom or eases toward cameraDistanceTarget, copies general.cameraDistance into
 * Camera.main.orthographicSize, and pans by hotkeys or arrows, screen edges and middle-mouse drag,
 * adding a random jitter while screenShakeDistance decays. In the battle view, LateUpdate clamps
 * this object's position to a map-sized rectangle around (10, 10). Zoom changes also move the
 * AudioListener child to z = -cameraDistance and rebuild visibleRectWorld and
 * visibleRectWorldSmall. Awake fills the references from the "Manager" object and sets the limits
 * that every other method reads.
 */
using System;
using UnityEngine;

public class CameraMoves : MonoBehaviour
{
    public float cameraDistanceMax;
    public float cameraDistanceMin;
    public float scrollSpeed;
    public float defaultScrollSpeed;
    public float zoomSpeed;
    public float defaultZoomSpeed;
    public float defaultCameraDistance;
    public float worldCameraDistanceMax;
    public float worldCameraDistanceMin;
    public float worldDefaultCameraDistance;
    /// <summary>
    /// Applies only in the world view, where it doubles each wheel zoom step.
    /// </summary>
    float worldZoomSpeedMultiplier;
    /// <summary>
    /// Written by SaveCameraPosBeforeBattle and read back by RestorePreBattleCamera.
    /// </summary>
    Vector3 preBattleCameraPos;
    float preBattleCameraSize;

    float skyTransMultiplier;

    GameObject listener;    //only one in the scene is enabled
    public GameObject skyPatternObject;

    Transform skyTrans;

    /// <summary>
    /// Rebuilt by UpdateVisibleRects, in world units times 1000, with y also scaled by 1000 /
    /// general.angleY; it is padded beyond the screen by a margin that depends on zoom.
    /// </summary>
    public RectInt visibleRectWorld;
    /// <summary>
    /// Same conversion as visibleRectWorld but with no margin.
    /// </summary>
    public RectInt visibleRectWorldSmall;

    public Texture debugTexture;

    ManageCursors manageCursors;
    public float cameraDistanceMaxWherePeopleNoticeAttacks;

    /// <summary>
    /// -1 means no eased zoom is pending; any other value makes Update move general.cameraDistance
    /// 5% of the remaining gap toward it each frame.
    /// </summary>
    public float cameraDistanceTarget;

    /// <summary>
    /// Current jitter amplitude: ScreenShake raises it up to maxShake, and Update lowers it by
    /// screenShakeDistanceReduction per second.
    /// </summary>
    public float screenShakeDistance;
    public float screenShakeDistanceReduction;
    public float maxShake;
    public float defaultShake;  // a shot

    public float minShakeTreshold;

    /// <summary>
    /// Sums the magnitudes of the keyboard moves (shake jitter included) and middle-drag moves;
    /// CleanLastBattle sets it back to 0.
    /// </summary>
    public float cameraDistanceMovedTutorial;

    //components
    ManageChat manageChat;

    //cache
    Transform camTrans;

    //scroll
    Vector3 mousePos;

    //references
    GameObject manager;
    General general;
    ManageMatch manageMatch;
    Net net;
    ManageHotkeys manageHotkeys;
    private void Awake()
    {
        // Needs a GameObject named "Manager" that carries these components, and a child of this
        // object named "AudioListener".
        manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();
        manageChat = manager.GetComponent<ManageChat>();
        manageMatch = manager.GetComponent<ManageMatch>();
        net = manager.GetComponent<Net>();
        manageCursors = manager.GetComponent<ManageCursors>();
        manageHotkeys = manager.GetComponent<ManageHotkeys>();

        //cache
        camTrans = Camera.main.transform;

        listener = transform.Find("AudioListener").gameObject;
        cameraDistanceMax = 30;
        cameraDistanceMin = 2.5f;
        // With the max of 30 set just above, this is 15.
        cameraDistanceMaxWherePeopleNoticeAttacks = cameraDistanceMax / 2;
        defaultCameraDistance = 7.5f;
        worldCameraDistanceMax = 300;
        worldCameraDistanceMin = 10;
        worldDefaultCameraDistance = 14;
        worldZoomSpeedMultiplier = 2;

        // Sets the target to 7.5 so Update eases in from whatever general.cameraDistance currently
        // holds.
        ResetCameraDistance();
        defaultScrollSpeed = 4;
        scrollSpeed = defaultScrollSpeed;
        defaultZoomSpeed = 4;
        zoomSpeed = defaultZoomSpeed;

        visibleRectWorld = new RectInt();
        visibleRectWorldSmall = new RectInt();

        screenShakeDistance = 0;

        defaultShake = 0.1f;
        minShakeTreshold = 0.03f;

        // maxShake is 0.5 and the decay is 0.1 per second, so a full shake drops below the 0.03
        // threshold after about (0.5 - 0.03) / 0.1 = 4.7 seconds.
        maxShake = defaultShake * 5;
        screenShakeDistanceReduction = defaultShake;

        // Starting battle map size for LateUpdate's clamp; LateUpdate enlarges these fields when
        // the view is larger than the map.
        mapWidthInitial = 106;
        mapHeightInitial = 100;
    }

    // Update is called once per frame
    void Update()
    {
        // While paused outside the world view, input, zoom easing and shake decay all stop.
        if (manageMatch.isPaused > 0 && general.viewID != ViewID.world)
        {
            return;
        }

        // screen shake
        float realScreenShakeDistance = screenShakeDistance;
        if (screenShakeDistance > 0) {
            screenShakeDistance = Mathf.Max(screenShakeDistance - screenShakeDistanceReduction * Time.deltaTime, 0); //transform
        }
        // Compares the already-decayed value, so once it is under 0.03 this frame has no jitter
        // even though screenShakeDistance may still be above 0.
        if (screenShakeDistance < minShakeTreshold)
        {
            realScreenShakeDistance = 0;
        }


        // user scroll
        if (general.worldUI.AnyWorldMenuIsOpen() <= 0 && !Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightShift) && !Input.GetKey(KeyCode.RightControl))
        {
            // Wheel zoom is ignored while a world menu is open or either Shift or Ctrl is held.
            ChangeZoom(Input.GetAxis("Mouse ScrollWheel"));
        }
        // Any wheel movement, including movement ignored just above, cancels a pending eased zoom.
        if (Input.GetAxis("Mouse ScrollWheel") != 0)
        {
            cameraDistanceTarget = -1; //turn off nice zooming
        }
        //update cameraDistance
        int sophisticatedScroll = 0;
        if (cameraDistanceTarget != -1)
        {
            // Example: distance 30 with target 7.5 gives 30 - 22.5 * 0.05 = 28.875 after one
            // frame; it snaps to the target once within 0.005.
            general.cameraDistance -= (general.cameraDistance - cameraDistanceTarget) * 0.05f;
            if (Mathf.Abs(general.cameraDistance - cameraDistanceTarget) < 0.005)
            {
                general.cameraDistance = cameraDistanceTarget;
                cameraDistanceTarget = -1;
            }
            sophisticatedScroll = 1;
        }
        // Runs every frame, so values written to general.cameraDistance elsewhere take effect
        // here.
        Camera.main.orthographicSize = general.cameraDistance;
        // Easing changes the zoom without going through ChangeZoom, so the listener and rects are
        // refreshed here.
        if (sophisticatedScroll > 0)
        {
            MoveAudioListenerInScene();
            UpdateVisibleRects();
        }
        // keyboarde arrow scroll
        float moveX = 0;
        float moveY = 0;
        // Pan step grows with zoom; with scrollSpeed 4 it is cameraDistance * 5 * deltaTime, e.g.
        // distance 7.5 at 60 fps moves 0.625 units per frame.
        float cameraMult = general.cameraDistance * 5 * Time.deltaTime * scrollSpeed / 4;


        // Keyboard panning, edge scrolling and shake jitter all run only when chat is not being
        // typed and no menu is open.
        if (manageChat.IsTypingChat() <= 0 && general.manageUI.AnyInGameMenuOrWorldMenuIsOpen() <= 0)
        {
            // When opposite keys are both held, the later check wins: right over left, down over
            // up.
            if (Input.GetKey(manageHotkeys.GetHotkey(ManageHotkeys.HotkeyCategory.camera, "camera_left")) || Input.GetKey(KeyCode.LeftArrow))
            {
                moveX = -cameraMult;
            }
            if (Input.GetKey(manageHotkeys.GetHotkey(ManageHotkeys.HotkeyCategory.camera, "camera_right")) || Input.GetKey(KeyCode.RightArrow))
            {
                moveX = cameraMult;
            }
            if (Input.GetKey(manageHotkeys.GetHotkey(ManageHotkeys.HotkeyCategory.camera, "camera_up")) || Input.GetKey(KeyCode.UpArrow))
            {
                moveY = cameraMult;
            }
            if (Input.GetKey(manageHotkeys.GetHotkey(ManageHotkeys.HotkeyCategory.camera, "camera_down")) || Input.GetKey(KeyCode.DownArrow))
            {
                moveY = -cameraMult;
            }
            // Jitter adds independent random offsets in [-a, a] to x and y.
            Vector3 mv3 = new Vector3(moveX + UnityEngine.Random.Range(-realScreenShakeDistance, realScreenShakeDistance), moveY + UnityEngine.Random.Range(-realScreenShakeDistance, realScreenShakeDistance), 0);
            camTrans.Translate(mv3); //transform
            cameraDistanceMovedTutorial += mv3.magnitude;
            //world scroll
            if (moveX != 0 || moveY != 0)
            {
                general.manageUI.ResetAutoQuitTimer();
            }
            // Edge scrolling needs the application focused and the setting on; its step is half
            // the keyboard step.
            if (Application.isFocused && general.edgeScrollSetting > 0)
            {
                // Clears the keyboard move, which has already been applied, so it is not applied a
                // second time.
                moveX = 0;           //no extra movement for edge scroll (?)
                moveY = 0;
                //edge scroll
                float edgeDistance = 5;
                float multiplierTreshold = 0.5f;

                int edgeScrollCursorActive = 0;
                if (Input.mousePosition.x <= edgeDistance)
                {
                    moveX = -cameraMult * multiplierTreshold;
                    edgeScrollCursorActive = 1;
                    if (manageCursors.cursorType == 1) // default
                    {
                        manageCursors.SetCursorScrollLeft();
                    }
                }
                // The right edge is tested against the monitor width and, in windowed mode, also
                // against the window width.
                if (Input.mousePosition.x >= Screen.currentResolution.width - edgeDistance || (Screen.fullScreen == false && Input.mousePosition.x >= Screen.width - edgeDistance))
                {
                    moveX = cameraMult * multiplierTreshold;
                    edgeScrollCursorActive = 1;
                    if (manageCursors.cursorType == 1) // default
                    {
                        manageCursors.SetCursorScrollRight();
                    }
                }
                // Screen y is measured from the bottom, so y <= 5 pans downward.
                if (Input.mousePosition.y <= edgeDistance)
                {
                    moveY = -cameraMult * multiplierTreshold;
                    edgeScrollCursorActive = 1;
                    if (manageCursors.cursorType == 1) // default
                    {
                        manageCursors.SetCursorScrollUp();
                    }
                }
                if (Input.mousePosition.y >= Screen.currentResolution.height - edgeDistance || (Screen.fullScreen == false && Input.mousePosition.y >= Screen.height - edgeDistance))
                {
                    moveY = cameraMult * multiplierTreshold;
                    edgeScrollCursorActive = 1;
                    if (manageCursors.cursorType == 1) // default
                    {
                        manageCursors.SetCursorScrollDown();
                    }
                }


                // Restores the default cursor only when the current cursor is one of the
                // edge-scroll cursors, leaving other cursor types alone.
                if (edgeScrollCursorActive == 0 && manageCursors.edgeScrollCursorTypes.Contains(manageCursors.cursorType))
                {
                    manageCursors.SetCursorDefault();
                }
                Vector3 mv3b = new Vector3(moveX, moveY, 0);
                camTrans.Translate(mv3b); //transform
            }
        }

        // mousePos holds last frame's mouse position, so the difference of the two world points
        // keeps the dragged world point under the cursor.
        if (Input.GetMouseButton(2))
        {
            Vector3 moveAmount = FromMainScreenToWorld(mousePos) - FromMainScreenToWorld(Input.mousePosition);
            camTrans.Translate(moveAmount); //transform
            cameraDistanceMovedTutorial += moveAmount.magnitude;
            general.manageUI.ResetAutoQuitTimer();
        }

        mousePos = Input.mousePosition;
        // Recomputed every frame, after all moves have been applied.
        UpdateVisibleRects();
    }
    void LateUpdate()
    {
        if (general.viewID == ViewID.battle )
        {
            float vertExtent = Camera.main.orthographicSize;
            // Half the visible width in world units; e.g. size 7.5 at 1920x1080 gives 13.33.
            float horzExtent = vertExtent * Screen.width / Screen.height;
            //calculate boarders where Camera will stop
            CalcMinAndMaxCaps(mapWidthInitial, mapHeightInitial, vertExtent, horzExtent);
            // When the view is wider than the map, min exceeds max, so the stored width grows 2%
            // per pass (at most 1000 passes) until it fits; e.g. horzExtent 53.3 needs 106.7, and
            // 106 becomes 108.12 after one pass. The growth stays in the field for later frames.
            int loopsInTheCase = 1000;
            while (loopsInTheCase > 0 && minX > maxX)
            {
                loopsInTheCase--;
                mapWidthInitial *= 1.02f;
                CalcMinAndMaxCaps(mapWidthInitial, mapHeightInitial, vertExtent, horzExtent);
            }
            loopsInTheCase = 1000;
            while (loopsInTheCase > 0 && minY > maxY)
            {
                loopsInTheCase--;
                mapHeightInitial *= 1.02f;
                CalcMinAndMaxCaps(mapWidthInitial, mapHeightInitial, vertExtent, horzExtent);
            }
            // The clamp applies only after the level has run more than 0.5 s.
            if (manageMatch.levelDurationInUnityTimeLocal > 0.5f)
            {
                Vector3 vv = transform.position;
                vv.x = Mathf.Clamp(vv.x, minX, maxX);
                vv.y = Mathf.Clamp(vv.y, minY, maxY);
                transform.position = vv; //transform
            }
        }

    }

    public float mapWidthInitial;
    public float mapHeightInitial;

    float minX, maxX, minY, maxY;
    /// <summary>
    /// Computes the range of centre positions that keeps the view inside a w by h rectangle centred
    /// at (10, 10); e.g. w 106 with horzExtent 13.33 gives minX = -29.67 and maxX = 49.67.
    /// </summary>
    private void CalcMinAndMaxCaps(float w, float h, float vertExtent, float horzExtent)
    {
        //uses first thing and doesn't support migrating camera
        float centerX = 10;
        float centerY = 10;
        //calculate
        minX = (centerX + (horzExtent - w / 2));
        maxX = (centerX + (w / 2 - horzExtent));
        minY = (centerY + (vertExtent - h / 2));
        maxY = (centerY + (h / 2 - vertExtent));

    }
    Vector3 FromMainScreenToWorld(Vector3 v)
    {
        return Camera.main.ScreenToWorldPoint(v);
    }
    public void ResetCameraDistance()
    {
        cameraDistanceTarget = defaultCameraDistance;
        MoveAudioListenerInScene();
    }
    public float DistanceFromV2Point(V2Int v2)
    {
        // V2Int values are in thousandths; unlike ToV2Int, y is not scaled by angleY here.
        return Vector2.Distance(new Vector2(v2.x / 1000f, v2.y / 1000f), new Vector2(camTrans.position.x, camTrans.position.y));
    }
    public void ToV3(Vector3 v3)
    {
        // Moves by the offset that brings x and y to v3 while keeping the current z.
        camTrans.Translate(new Vector3(v3.x, v3.y, transform.position.z) - transform.position); //transform
    }
    public void ToV2Int(V2Int pos)
    {
        // Logs and does nothing when either general or pos is null.
        if (general == null || pos == null)
        {
            UnityEngine.Debug.Log("General: " + general +  " pos: " + pos);
            return;
        }
        // Example: pos.y 5000 with angleY 800 gives y = 5 * 800 / 1000 = 4.
        Vector3 v3 = new Vector3(pos.x / 1000f, (pos.y / 1000f) * general.angleY / 1000, 0);
        camTrans.Translate(new Vector3(v3.x, v3.y, transform.position.z) - transform.position); //transform
    }
    public void ChangeZoom(float scrollDelta)
    {
        float cameraDistanceCap = cameraDistanceMin;
        float cameraDistanceMax2 = cameraDistanceMax;
        if (general.viewID == ViewID.world)
        {
            cameraDistanceCap = worldCameraDistanceMin;
            cameraDistanceMax2 = worldCameraDistanceMax;
        }
        if (general.viewID == ViewID.world)
        {
            // The step scales by (1 + d / max)^3, which ranges from 1 at d = 0 to 8 at d = max.
            // Example in battle: d 7.5 and max 30 give a factor of 1.953, so a wheel delta of 0.1
            // at zoomSpeed 4 reduces the distance by 0.78. A positive delta zooms in.
            general.cameraDistance -= scrollDelta * zoomSpeed * worldZoomSpeedMultiplier * Mathf.Pow(1 + general.cameraDistance / cameraDistanceMax2, 3); //zoomspeed
        } 
        else {
            general.cameraDistance -= scrollDelta * zoomSpeed * Mathf.Pow(1 + general.cameraDistance / cameraDistanceMax2, 3); //zoomspeed
        }
        // Battle view clamps to 2.5 to 30 and world view to 10 to 300.
        general.cameraDistance = Mathf.Clamp(general.cameraDistance, cameraDistanceCap, cameraDistanceMax2);
        MoveAudioListenerInScene();
        UpdateVisibleRects();
    }

    void MoveAudioListenerInScene()
    {
        float moveAmountZ = -general.cameraDistance;
        // Translates by the difference between the wanted z and the current world z.
        listener.transform.Translate(new Vector3(0, 0, moveAmountZ - listener.transform.position.z)); //transform
    }
    void UpdateVisibleRects()
    {
        //calc visible rect extra
        float extraMargin = 1920 * 1.25f / Mathf.Sqrt(Mathf.Sqrt(general.cameraDistance)) * general.manageUI.canvasScaler.scaleFactor;
        Vector2 camStartingPos = camTrans.position; //transform
        Rect rect = new Rect();
        rect.x = camStartingPos.x - extraMargin;
        rect.y = camStartingPos.y - extraMargin;
        rect.width = Screen.currentResolution.width + 2 * extraMargin;
        rect.height = Screen.currentResolution.height + 2 * extraMargin;
        Vector3 leftDown = Camera.main.ScreenToWorldPoint(new Vector3(rect.x, rect.y, 0));
        Vector3 rightUp = Camera.main.ScreenToWorldPoint(new Vector3(rect.xMax, rect.yMax, 0));
        // Width and height are rounded to whole world units before being multiplied by 1000.
        int x = Mathf.Abs(Mathf.RoundToInt(leftDown.x - rightUp.x));
        int y = Mathf.Abs(Mathf.RoundToInt(leftDown.y - rightUp.y));
        // The y origin is the top edge minus the height, and the y values are multiplied by 1000 /
        // angleY, the inverse of the angleY / 1000 factor used in ToV2Int.
        visibleRectWorld.SetByWidthHeight(Mathf.RoundToInt(leftDown.x * 1000), Mathf.RoundToInt((rightUp.y - y) * 1000 * 1000 / general.angleY), 1000 * x, 1000 * y * 1000 / general.angleY);

        //calc visibleRectSmall
        rect = new Rect();
        rect.x = camStartingPos.x;
        rect.y = camStartingPos.y;
        rect.width = Screen.currentResolution.width;
        rect.height = Screen.currentResolution.height;
        leftDown = Camera.main.ScreenToWorldPoint(new Vector3(rect.x, rect.y, 0));
        rightUp = Camera.main.ScreenToWorldPoint(new Vector3(rect.xMax, rect.yMax, 0));
        x = Mathf.Abs(Mathf.RoundToInt(leftDown.x - rightUp.x));
        y = Mathf.Abs(Mathf.RoundToInt(leftDown.y - rightUp.y));
        visibleRectWorldSmall.SetByWidthHeight(Mathf.RoundToInt(leftDown.x * 1000), Mathf.RoundToInt((rightUp.y - y) * 1000 * 1000 / general.angleY), 1000 * x, 1000 * y * 1000 / general.angleY);
    }
    public void ZoomAndPanForGameStart()
    {
        // Jumps fully out and sets a target so Update eases in: 300 to 14 in the world view, 30 to
        // 7.5 otherwise.
        if (general.viewID == ViewID.world)
        {
            cameraDistanceTarget = worldDefaultCameraDistance;
            general.cameraDistance = worldCameraDistanceMax;
        } else
        {
            cameraDistanceTarget = defaultCameraDistance;
            general.cameraDistance = cameraDistanceMax;
        }
        
    }

    public void ScreenShake(float multiplier)
    {
        // Does nothing when the setting is off or the multiplier is not positive; e.g. a
        // multiplier of 2 adds 0.2, capped at 0.5.
        if (general.screenShakeSetting > 0)
        {
            if (multiplier > 0)
            {
                screenShakeDistance = Mathf.Min(maxShake, screenShakeDistance + defaultShake * multiplier); //transform
            }
        }
    }


    public void EnableSky()
    {
        if (skyPatternObject.activeSelf == false)
        {
            skyPatternObject.SetActive(true);
        }
    }

    public void CameraToThing(Thing tthing)
    {
        // ThingNotNull decides whether the thing is usable.
        if (manageMatch.ThingNotNull(tthing) > 0)
        {
            ToV2Int(tthing.currentPos);
        }
    }
    public void CleanLastBattle()
    {
        ResetCameraDistance();
        cameraDistanceMovedTutorial = 0;
    }

    public void SaveCameraPosBeforeBattle()
    {
        // Saves this object's position and the current orthographic size.
        preBattleCameraPos = transform.position;
        preBattleCameraSize = Camera.main.orthographicSize;
    }

    public void RestorePreBattleCamera()
    {
        // Cancels easing so Update does not override the restored size; the size is clamped to the
        // world range of 10 to 300.
        cameraDistanceTarget = -1;
        Vector3 cailbracedTarget = preBattleCameraPos;
        ToV3(cailbracedTarget);
        general.cameraDistance = Mathf.Clamp(preBattleCameraSize, worldCameraDistanceMin, worldCameraDistanceMax);
        Camera.main.orthographicSize = general.cameraDistance;
    }

    public int WorldV3IsInCamera(Vector3 v3World, float buffer = 0.2f)
    {
        Vector3 screenPoint = Camera.main.WorldToViewportPoint(v3World);
        // Viewport coordinates run from 0 to 1, so a buffer of 0.2 accepts points up to 20% of the
        // screen beyond each edge.
        bool onScreen = screenPoint.x >= 0 - buffer && screenPoint.x <= 1 + buffer && screenPoint.y >= 0 - buffer && screenPoint.y <= 1 + buffer;
        if (onScreen)
        {
            return 1;
        }
        return 0;
    }
}
