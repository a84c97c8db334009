/*
 * Shows a marker sprite in the local player's color that destroys itself once the game leaves the
 * battle view.
 */
using UnityEngine;

public class BattleTargetFlag : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    private General general;

    public void Init()
    {
        GameObject man = GameObject.Find("Manager");
        general = man.GetComponent<General>();
        spriteRenderer.material = general.locallyControlledPlayer.colorScheme.material;
        // Lower positions draw on top: y = 2.5 gives order -250, y = -1 gives 100.
        spriteRenderer.sortingOrder = Mathf.RoundToInt(100 * -transform.position.y);
    }

    void Update()
    {
        if (general.viewID != ViewID.battle)
        {
            Destroy(gameObject);
        }
    }
}
