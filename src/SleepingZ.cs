/*
 * Animates a floating sprite that grows from a tenth of its scale to full size, fades out, and
 * drifts upward with a small random sideways speed. It destroys itself after a random 5 to 7
 * seconds.
 */
using UnityEngine;

public class SleepingZ : MonoBehaviour
{
    float duration;
    float durationMax;
    float scaleFactor;
    float scaleFactorChange;
    Vector3 initialScale;
    float alpha;
    SpriteRenderer spriteRenderer;
    float hspeed;
    void Awake()
    {
        durationMax = Random.Range(5f, 7f);
        duration = durationMax;
        scaleFactor = 0.1f;
        // Rate that brings the scale to 1 exactly when the duration ends: with durationMax 6 it is
        // 0.15 per second.
        scaleFactorChange = ((1f - scaleFactor) / durationMax);

        initialScale = transform.localScale;
        transform.localScale = initialScale * scaleFactor;

        alpha = 1f;
        spriteRenderer = GetComponent<SpriteRenderer>();
        hspeed = Random.Range((-1f) / 2000, 1f / 2000);
    }
    // Update is called once per frame
    void Update()
    {
        // Alpha falls by 1/durationMax per second and never drops below 0.01, so it nearly reaches
        // zero when the object is destroyed.
        alpha = Mathf.Max(0.01f, alpha - Time.deltaTime * 1f / durationMax);
        spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alpha);
        // The move is a fixed amount per frame and is not scaled by Time.deltaTime.
        transform.Translate(new Vector3(hspeed, 3f / 1000, 0f));
        duration -= Time.deltaTime;
        scaleFactor = Mathf.Clamp(scaleFactor + scaleFactorChange * Time.deltaTime, 0f, 1f);
        transform.localScale = initialScale * scaleFactor;
        if (duration <= 0f)
        {
            Destroy(this.gameObject);
        }
    }
}
