using UnityEngine;

public class ReskinAnimation: MonoBehaviour {

    /*

    This scipt:
    - stores the sprites of a spritesheet
    - maps them to the animated parts by comparing the names

    This is not perfect, bc it will skip animation parts which have no match.
    But that probably is not a dealbreaker for the way it's used.

    Also, the script assumes you might be changing spritesheets,
    and therefore doesn't do any caching. So the LateUpdate will run for
    each frame. If you only want it once at start or when you change, just
    run the script's LateUpdate manually.

    */


    public string spriteSheetName;
    public Sprite[] sprites;
    public SpriteRenderer[] renderers;

    private void Awake() {
        // Loads every sprite from the sheet at Resources/img/<spriteSheetName>; an empty result
        // just leaves all renderers unchanged.
        sprites = Resources.LoadAll<Sprite>("img/" + spriteSheetName);
        // Renderers are collected once, so children added after Awake are never reskinned.
        renderers = GetComponentsInChildren<SpriteRenderer>();
    }

    private void LateUpdate() {
        foreach (SpriteRenderer renderer in renderers) {
            // Matches by sprite name, so both sheets have to use the same sprite names for the
            // swap to happen.
            if (!renderer.sprite) continue;
            Sprite correspondingSprite = System.Array.Find(this.sprites, item => item.name == renderer.sprite.name);
            if (correspondingSprite) {
                renderer.sprite = correspondingSprite;
            }
        }
    }
}
