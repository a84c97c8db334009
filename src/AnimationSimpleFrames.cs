/*
 * Cycles a list of sprites on the SpriteRenderer or, if there is none, on the UI Image, moving on
 * one frame each time frameDuration seconds pass. The inspector value of frameDuration is captured
 * on the first enable and restored on each later enable, so the random extra doesn't pile up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AnimationSimpleFrames : MonoBehaviour
{
    public List<Sprite> sprites;
    private SpriteRenderer spriteRenderer;
    private Image image;
    public float frameDuration;
    private float timer;
    private int spriteIndex;
    public float randomize;
    public AnimationSimpleFrames copyFrameDurationFrom;
    private float baseFrameDuration;
    private bool baseFrameDurationSet;

    void OnEnable()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer == null) {
            image = GetComponent<Image>();
            if (image == null) {
                Debug.LogError("Animation: Spriterenderer and image are both null");
            }
        }

        // Captured once, because frameDuration itself is overwritten below on every enable.
        if (!baseFrameDurationSet) {
            baseFrameDuration = frameDuration;
            baseFrameDurationSet = true;
        }
        frameDuration = baseFrameDuration;
        if (frameDuration <= 0)
            frameDuration = 0.08f;
        // For example, an inspector value of 0 becomes 0.08 plus a random extra between 0 and
        // randomize.
        frameDuration += Random.Range(0, randomize);
        if (copyFrameDurationFrom != null) {
            // Takes the other component's current value, which is its raw inspector value if it
            // hasn't been enabled yet.
            frameDuration = copyFrameDurationFrom.frameDuration;
        }
    }

    void Update()
    {
        if (sprites.Count <= 0)
            return;
        timer -= Time.deltaTime;
        if (timer <= 0) {
            // Adding to the timer keeps the leftover time, but each Update moves on at most one
            // frame even after a long delta.
            timer += frameDuration;
            // The timer starts at 0, so the first Update moves straight to index 1 rather than
            // showing index 0.
            spriteIndex += 1;
            if (spriteIndex >= sprites.Count)
                spriteIndex = 0;
            if (spriteRenderer != null) {
                spriteRenderer.sprite = sprites[spriteIndex];
            } else if (image != null) {
                image.sprite = sprites[spriteIndex];
            }
        }
    }
}
