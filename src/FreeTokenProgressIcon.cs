/*
 * Fills one progress icon. Indices below starsCollected are filled, and the last recentStars of
 * them use the recent fill: with 5 collected and 2 recent, indices 0-2 are filled and 3-4 are
 * recent.
 */
using UnityEngine;

public class FreeTokenProgressIcon : MonoBehaviour {
    public GameObject fillObject;
    public GameObject recentFillObject;

    public void Init(int index, int starsCollected, int recentStars, General general) {
        if (index < starsCollected) {
            if (index >= (starsCollected - recentStars)) {
                recentFillObject.SetActive(true);
            } else {
                fillObject.SetActive(true);
            }
        } else {
            fillObject.SetActive(false);
        }
    }
}
