/*
 * Plays a short explosion visual. Init sets the size and lifetime and starts the splash animation.
 * Update grows the explosion circle toward its target scale and counts down the lifetime, removes
 * the circle once it is almost full size, and destroys the object when time runs out. Nothing
 * advances while the match is paused.
 */
using UnityEngine;
using System.Collections.Generic;

public class SplashEffect : MonoBehaviour
{
    private float scale;
    private float targetScale;
    public List<Sprite> sprites = new List<Sprite>();
    public List<int> frameEndTimes = new List<int>();
    private GameObject manager;
    private General general;
    private ManageContent manageContent;
    private ManageMatch manageMatch;
    private Net net;
    private float duration;
    private GameObject explosionSplashObject;
    private SpriteRenderer explosionSplashRenderer;
    private ManualAnimation explosionSplashManualAnimation;
    public SpriteRenderer spriteRenderer;
    private GameObject explosionCircle;

    void Awake ()
    {
        manager = GameObject.FindGameObjectWithTag ("Manager");
        general = manager.GetComponent<General> ();
        manageContent = general.manageContent;
        manageMatch = general.manageMatch;
        net = general.net;
        explosionSplashObject = transform.Find ("ExplosionTop").gameObject;
        explosionSplashRenderer = explosionSplashObject.GetComponent<SpriteRenderer> ();
        explosionSplashManualAnimation = explosionSplashObject.GetComponent<ManualAnimation> ();
        explosionCircle = transform.Find ("ExplosionCircle").gameObject;
        // A large lifetime keeps Update from destroying the object before Init sets the real one.
        duration = 999f;
    }

    public void Init (ThingType tthingType, int radius)
    {
        if (tthingType != null) {
            radius = 0;
        }
        // A non-null type sets the radius to 0, leaving only the base size. For radius 1000 the
        // target is 2000.25 * 2 / 10 / 1000 = 0.40005, and the start scale is a tenth of that.
        targetScale = (radius * 2 + 0.25f) * 2 / 10f / 1000f;
        scale = targetScale / 10;
        
        duration = 1;
        if (general.loadGraphicsDegree > 0) {
            // When graphics loading is on, the lifetime is the last splash frame end time,
            // converted from milliseconds to seconds.
            duration = manageContent.explosionSplashFrameEndTimes [manageContent.explosionSplashFrameEndTimes.Count - 1] / 1000f;
        }
        if (explosionSplashManualAnimation == null) {
            Debug.Log ("explosionSplashManualAnimation null");
        }
        if (manageContent.explosionSplash == null) {
            Debug.Log ("manageContent.explosionSplash null");
        }

        if (manageContent.explosionSplashFrameEndTimes == null) {
            Debug.Log ("manageContent.explosionSplashFrameEndTimes null");
        }
        
        explosionSplashManualAnimation.Init (explosionSplashRenderer, manageContent.explosionSplashSmall, manageContent.explosionSplashSmallFrameEndTimes, 0, 1);

        // Splashes lower on screen get a higher sorting order, so they draw in front.
        explosionSplashRenderer.sortingOrder = -Mathf.RoundToInt (10 * transform.position.y);
    }

    // Update is called once per frame
    void Update ()
    {
        if (manageMatch.isPaused != 0) {
            return;
        }
        if (duration > 0) {
            // Time is scaled by gameSpeed / 1000, so a gameSpeed of 1000 runs at real time.
            duration -= Time.deltaTime * general.gameSpeed / 1000f;
        
            scale += (targetScale - scale) * Time.deltaTime * 20 * general.gameSpeed / 1000f;

            scale = Mathf.Min (scale, targetScale);

            // At 95% of the target the circle is removed, but the lifetime still counts down on
            // later frames until the object is destroyed.
            if (scale >= 0.95 * targetScale) {
                Destroy (explosionCircle);
                return;
            }

            explosionCircle.transform.localScale = new Vector3 (scale, scale, scale);
        } else {
            Destroy (gameObject);
        }
    }
}
