/*
 * Map preview marker for a start location, scaled to the cell size divided by 21.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartLocationPreview : MonoBehaviour
{
    public Image image;

    public void Init(float scale)
    {
        var s = scale / 21.0f;
        transform.localScale = new Vector3(s, s, s);
    }
}
