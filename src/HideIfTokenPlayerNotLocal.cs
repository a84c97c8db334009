/*
 * Shows this object's Image and its children only while the player selected in TokenAssigningUI is
 * the locally controlled player, and hides them otherwise. It rechecks every frame, and hides them
 * when TokenAssigningUI is missing. The managers come from the scene object named Manager when the
 * component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;


public class HideIfTokenPlayerNotLocal : MonoBehaviour
{
    Image image;

    General general;
    TokenAssigningUI tokenAssigningUI;

    private void OnEnable()
    {
        GameObject manager = GameObject.Find("Manager");
        tokenAssigningUI = manager.GetComponent<TokenAssigningUI>();
        general = manager.GetComponent<General>();
        image = GetComponent<Image>();
    }

    private void Update()
    {
        if (tokenAssigningUI != null && tokenAssigningUI.selectedPlayer == general.locallyControlledPlayer)
        {
            //Show        
            if (image && !image.enabled) image.enabled = true;

            foreach (Transform child in transform)
            {
                // Changes only the children whose active state differs from the wanted one.
                if (!child.gameObject.activeSelf) child.gameObject.SetActive(true);
            }
        }
        else
        {
            //Hide        
            if (image && image.enabled) image.enabled = false;

            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf) child.gameObject.SetActive(false);
            }
        }        
    }
}
