/*
 * Plays a sprite-frame animation driven by elapsed time instead of an Animator. Awake looks up the
 * Manager object to reach the match, so playback can freeze while the match is paused. Init then
 * supplies the sprites and each frame's end time in milliseconds, counted from the start of the
 * loop. Update accumulates milliseconds, advances frames past their end times, and either wraps
 * around or clears the sprite when the animation is set to play once.
 */
using System.Collections.Generic;
using UnityEngine;

public class ManualAnimation : MonoBehaviour {
    private GameObject manager;
    private General general;
    private ManageMatch manageMatch;
    private Net net;

    public int manualAnimationTime, manualAnimationFrame;
    public string manualAnimation;
    public int lastActivatedFrame;
    public int playOnce;
    public SpriteRenderer spriteRenderer;
    public List <Sprite> sprites;
    public List <int> frameEndTimes = new List<int>();

    void Awake() {
        manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();
        manageMatch = general.manageMatch;
        net = general.net;
        manualAnimationFrame = 0;
        // -1 forces the first Update to assign a sprite, since no frame can equal it.
        lastActivatedFrame = -1;
        sprites = null;
        spriteRenderer = GetComponent<SpriteRenderer>();
    }
		
    public void Init(SpriteRenderer spriteRenderer, List<Sprite> sprites, List <int> frameEndTimes, int randomizeStartFrame = 0, int playOnce = 0) {
        this.spriteRenderer = spriteRenderer;
        this.sprites = sprites;
        this.frameEndTimes = frameEndTimes;
        this.playOnce = playOnce;
        if (sprites == null) {
            Debug.Log ("manual animation sprites null");
        }
        if (randomizeStartFrame > 0) {
            // Random.Range with ints excludes its upper bound, so with 5 sprites the start frame
            // is 0, 1 or 2. With 2 or fewer sprites it is 0.
            manualAnimationFrame = Mathf.FloorToInt (UnityEngine.Random.Range (0, Mathf.Max (0, sprites.Count-2)));
        }
		
    }

    void Update() {
        if (manageMatch != null && manageMatch.isPaused > 0) {
            return;
        }
        // Nothing plays until Init has supplied sprites and at least two end times.
        if (sprites != null && frameEndTimes.Count > 1) {
            manualAnimationTime += Mathf.RoundToInt (Time.deltaTime * 1000);
            // The loop can skip several frames in one update after a long frame. With end times
            // 100, 200 and 300 and a total of 350 while on the last frame, the animation wraps to
            // frame 0 with 50 ms carried over, since the last end time is the loop length.
            while (manualAnimationTime > frameEndTimes[manualAnimationFrame]) {
                if (manualAnimationFrame >= sprites.Count - 1) {
                    if (playOnce > 0) {
                        spriteRenderer.sprite = null;
                        break;
                    } else {
                        manualAnimationFrame = 0;
                        manualAnimationTime = Mathf.Max (0, manualAnimationTime - frameEndTimes[sprites.Count-1]);
                    }
                } else {
                    manualAnimationFrame++;
                }
            }
            // The sprite is assigned only when the frame changes.
            if (manualAnimationFrame != lastActivatedFrame) {
                spriteRenderer.sprite = sprites[manualAnimationFrame];
                lastActivatedFrame = manualAnimationFrame;
            }
        }
    }
}
