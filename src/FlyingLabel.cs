/*
 * Shows a text label that drifts upward and destroys itself after a set time. Init sets the text,
 * color, drift speed and optional overrides. Update counts down and, on expiry, destroys the
 * object and removes it from manageUI.flyingLabels.
 */
using System.Collections.Generic;
using System.Resources;
using UnityEngine;
using UnityEngine.UI;

public class FlyingLabel : MonoBehaviour {
    Text textRenderer;
    GameObject textObject;

    GameObject manager;
    General general;
    ManageMatch manageMatch;
    Net net;
    ManageUI manageUI;

    float duration;
    Vector3 moveVector;
    public FlyingLabelType flyingLabelType;

    void Awake() {
        manager = GameObject.FindGameObjectWithTag("Manager");
        general = manager.GetComponent<General>();
        manageMatch = general.manageMatch;
        net = general.net;
        manageUI = manager.GetComponent<ManageUI>();

        textObject = transform.Find("Text").gameObject;
        textRenderer = textObject.GetComponent<Text>();

        Reset();
    }

    public void Reset() {
        duration = 3;
        flyingLabelType = FlyingLabelType.resourceBattle;
    }

    /// <summary>
    /// Duration changes only for a positive override. Font scaling multiplies the current size with
    /// a floor of 4: size 14 at scale 0.2 gives 2.8, which rounds to 3 and is raised to 4.
    /// </summary>
    public void Init(string ttext, Color tcolor, FlyingLabelType flyingLabelType, float overWriteDuration = -1, float fontSizeScale = 1) {
        this.flyingLabelType = flyingLabelType;
        textRenderer.text = ttext;
        textRenderer.color = tcolor;
        if (overWriteDuration > 0) {
            duration = overWriteDuration;
        }
        if (flyingLabelType == FlyingLabelType.resourceBattle) {
            // Resource-battle labels drift at 0.1 units per second, and all other types drift at
            // 0.3.
            moveVector = new Vector3(0, 0.1f, 0);
        } else {
            moveVector = new Vector3(0, 0.3f, 0);
        }
        if (fontSizeScale != 1 && fontSizeScale > 0) {
            textRenderer.fontSize = Mathf.Max(4, Mathf.RoundToInt(textRenderer.fontSize * fontSizeScale));
        }
    }

    // Update is called once per frame
    void Update() {
        // While paused, labels freeze, except in the world view, where they freeze only while a
        // world menu is open.
        if (manageMatch.isPaused != 0 && general.viewID != ViewID.world) {
            return;
        }
        if (general.viewID == ViewID.world) {
            if (general.worldUI.AnyWorldMenuIsOpen() > 0) {
                return;
            }
        }
        duration -= Time.deltaTime;
        if (duration <= 0) {
            Remove();
            manageUI.flyingLabels.Remove(this);
        }
        // This still runs on the expiry frame, because Destroy takes effect only at the end of the
        // frame.
        transform.Translate(moveVector * Time.deltaTime);
    }

    public void Remove() {
        Reset();
        Destroy(gameObject);
    }
}
