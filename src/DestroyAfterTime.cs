/*
 * Destroys its GameObject once duration, reduced by frame time each Update, reaches zero. A start
 * value of zero or less destroys it on the first frame.
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour
{
    public float duration;

    private void Update()
    {
        duration -= Time.deltaTime;

        if (duration <= 0)
        {
            Destroy(gameObject);
        }
    }
}
