/*
 * Counts duration down by the frame time and destroys its GameObject once it reaches zero.
 */
using UnityEngine;

public class AutoDestroyAfter : MonoBehaviour
{
    public float duration;

    void Update()
    {
        duration -= Time.deltaTime;
        if (duration <= 0)
        {
            Destroy(gameObject);
        }
    }
}
