/*
 * On start, shows a random sprite from the list on this object's SpriteRenderer, logging instead
 * when the list or renderer is missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomSprite : MonoBehaviour
{
    public List<Sprite> sprites = new List<Sprite>();

    private void Start()
    {
        if (sprites.Count > 0)
        {
            SpriteRenderer component = GetComponent<SpriteRenderer>();
            if (component != null)
            {
                // With 3 sprites the draw spans 0 to 2.999 and floors to 0, 1 or 2.
                int num = Mathf.Clamp(Mathf.FloorToInt(Random.Range(0f, (float)sprites.Count - 0.001f)), 0, sprites.Count - 1);
                component.sprite = sprites[num];
            }
            else
            {
                Debug.LogError((object)(base.gameObject.name + " RandomSprite: spriterenderer null"));
            }
        }
        else
        {
            Debug.LogError((object)"Sprites count <= 0");
        }
    }
}
