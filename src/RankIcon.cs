/*
 * Init keeps the given sprite and shows it on the image.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankIcon : MonoBehaviour
{
    public Image image;

    private Sprite sprite;

    public void Init(Sprite sprite)
    {
        this.sprite = sprite;
        image.sprite = sprite;
    }
}
