/*
 * Draws a connector sprite between a tail thing and a head thing, placed each frame at a fixed
 * blend of their visual positions. Init must run before Update, since it supplies the manager
 * references that Update uses. The object destroys itself once either thing is gone. It hides from
 * players the head's owner is not allied with while either thing is invisible, and it also hides
 * while the hide-units hotkey is held.
 */
using UnityEngine;

public class FollowerConnection : MonoBehaviour {
    Thing tail;
    Thing head;
    public GameObject spriteObject;
    public SpriteRenderer spriteRenderer;
    General general;
    ManageMatch manageMatch;
    int positionRatio;

    public void Init(Thing tail, Thing head, Ability a, int positionRatio) {
        this.tail = tail;
        this.head = head;
        this.positionRatio = positionRatio;
        GameObject manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();
        manageMatch = manager.GetComponent<ManageMatch>();
        spriteRenderer.material = head.player.colorScheme.material;
    }

    void Update() {
        if (manageMatch.ThingIsNull(tail) > 0 || manageMatch.ThingIsNull(head) > 0) {
            Destroy(gameObject);
            UpdateHideHotkey();
            return;
        }
        if (tail.isInvisible > 0 || head.isInvisible > 0) {
            // Diplomacy is indexed by the local player's id, and a value of 0 or less hides the
            // sprite.
            if (general.locallyControlledPlayer != null && head.player != null && head.player.diplomacy[general.locallyControlledPlayer.id] <= 0) {
                spriteObject.SetActive(false);
                UpdateHideHotkey();
                return;
            }
        }
        if (!spriteObject.activeSelf) {
            spriteObject.SetActive(true);
        }
        // positionRatio is the tail's weight per mille: 250 places the sprite at 0.25 of the tail
        // position plus 0.75 of the head position.
        float ratio = positionRatio / 1000f;
        float ratioInv = (1000 - positionRatio) / 1000f;
        transform.position = ratio * tail.visual.transform.position + ratioInv * head.visual.transform.position;
        // Sprites lower on screen draw in front. The -50 shifts the order behind a sprite at the
        // same height ranked by 100 * -y; for example, y = 2 gives -250.
        spriteRenderer.sortingOrder = Mathf.RoundToInt(100 * -transform.position.y) - 50;
        spriteRenderer.flipX = head.spriteRenderer.flipX;

        UpdateHideHotkey();
    }

    void UpdateHideHotkey() {
        // The hotkey is ignored while the player is typing chat, so letters typed there cannot
        // toggle the sprite.
        if(general == null || general.manageChat.IsTypingChat() > 0) {
            return;
        }
        if (Input.GetKey(general.manageHotkeys.GetHotkey(ManageHotkeys.HotkeyCategory.mainMenu, "hide_units"))) {
            if (spriteRenderer.gameObject.activeSelf) {
                spriteRenderer.gameObject.SetActive(false);
            }
            return;
        }
        if (!spriteRenderer.gameObject.activeSelf) {
            spriteRenderer.gameObject.SetActive(true);
        }
    }
}
