/*
 * Map preview marker that shows a mine type's sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class MinePreview : MonoBehaviour
{
    public Image image;
    public MineType mineType;

    public void Init(MineType mineType, float scale)
    {
        this.mineType = mineType;
        // Example: 20-unit cells give a scale of 20 / 21, about 0.95.
        var s = scale / 21f;
        transform.localScale = new Vector3(s, s, s);
        image.sprite = mineType.sprite;
    }
}
