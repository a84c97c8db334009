/*
 * Reveals a token's sprite in a world circle with a staggered grow-in. Init must run before the
 * first Update, because it sets the circle, finds General on the object named Manager and hides
 * the visual. Update then waits until the circle has finished scaling and no world menu is open.
 * It counts down a delay based on the token's index, shows the visual and eases its scale up to
 * the size it had at Init.
 */
using UnityEngine;

public class RewardTokenVisual: MonoBehaviour {
    public Token token;
    public SpriteRenderer spriteRenderer;
    public WorldCircle worldCircle;
    public GameObject visualGroup;
    float timeUntilShow;
    int hasBeenShown;
    float visualScale;
    float visualScaleTarget;
    General general;

    public void Init(Token token, WorldCircle worldCircle, int indexInCircle) {
        this.token = token;
        this.worldCircle = worldCircle;
        spriteRenderer.sprite = token.tokenType.sprite;

        GameObject managerObject = GameObject.Find("Manager");
        general = managerObject.GetComponent<General>(); 

        // This staggers reveals by position: index 2 waits 0.3 seconds.
        timeUntilShow = 0.1f + indexInCircle * 0.1f;
        //scale.
        visualScaleTarget = visualGroup.transform.localScale.x;
       
        visualGroup.SetActive(false);
    }

    // Update is called once per frame
    void Update() {
        UpdateSpawnSlowly();
    }

    void UpdateSpawnSlowly() {
        if (hasBeenShown > 0 && visualScale == visualScaleTarget) { return; }

        if (worldCircle.visualScale == worldCircle.visualScaleTarget && general.worldUI.AnyWorldMenuIsOpen() <= 0) {
            if (hasBeenShown <= 0) {
                timeUntilShow -= Time.deltaTime;
                if (timeUntilShow <= 0) {
                    visualGroup.SetActive(true);
                    hasBeenShown = 1;
                }
            }
            if (hasBeenShown > 0 && visualScale < visualScaleTarget) {
                visualScale += (visualScaleTarget - visualScale) * 0.05f;
                // Each frame closes 5% of the remaining gap, so this snap ends the approach; with
                // a target of 1, the first frame gives 0.05.
                if (Mathf.Abs(visualScale - visualScaleTarget) < 0.05f) { visualScale = visualScaleTarget; }
                visualGroup.transform.localScale = new Vector3(visualScale, visualScale, 1);
            }
        }
    }
}
