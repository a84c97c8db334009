/*
 * Animates a flame sprite. Awake caches the renderer and ManualAnimation, and Reset passes the
 * sprites list to ManualAnimation with timings from manageContent.flameFrameEndTimes rather than
 * this component's frameEndTimes.
 */
using System.Collections.Generic;
using UnityEngine;

public class Flame : MonoBehaviour {

    public GameObject manager;
    public General general;
    public ManageContent manageContent;
    public List<Sprite> sprites = new List<Sprite>();
    public List<int> frameEndTimes = new List<int>();

    SpriteRenderer spriteRenderer;
    ManualAnimation manualAnimation;


    void Awake() {
        manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();
        manageContent = general.manageContent;

        spriteRenderer = GetComponent<SpriteRenderer>();
        manualAnimation = GetComponent<ManualAnimation>();
    }

    // Start is called before the first frame update
    void Start() {
        Reset();
    }

    public void Reset() {
        // Without a ManualAnimation component nothing is initialized, and the renderer keeps its
        // current sprite.
        if (manualAnimation != null) {
            manualAnimation.Init(spriteRenderer, sprites, manageContent.flameFrameEndTimes, 1, 0);
        }
    }
}
