/*
 * Shows or hides a marker for an area effect at a target point, scaling it with the radius
 * relative to the original scale captured in Awake.
 */
using UnityEngine;

public class SplashRangeShower : MonoBehaviour
{
    public GameObject spriteObject;
    private Vector3 initialScale;
    public Transform particlesTransform;

    void Awake ()
    {
        initialScale = transform.localScale;
    }

    /// <summary>
    /// A null target hides the marker. Positions are in thousandths of a world unit, and a radius
    /// of 1000 gives 1.5 times the original scale.
    /// </summary>
    public void UpdateWithTargetPoint (V2Int targetPos, int radius)
    {
        if (targetPos != null) {
            spriteObject.SetActive (true);
            transform.position = new Vector3 (targetPos.x / 1000f, targetPos.y / 1000f);
            float scale = radius / 1000f + 0.5f;//determines size
            transform.localScale = new Vector3 (scale * initialScale.x, scale * initialScale.y);
            particlesTransform.localScale = new Vector3 (scale, scale, particlesTransform.localScale.z);
        } else {
            spriteObject.SetActive (false);
        }
    }
}
