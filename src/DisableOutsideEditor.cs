/*
 * In built players, makes the assigned Selectable non-interactive each time this component is
 * enabled. In the editor it is left as it is.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisableOutsideEditor : MonoBehaviour
{
    public Selectable selectable;

	void OnEnable()
    {
        if (Application.isEditor == false && selectable != null)
        {
            selectable.interactable = false;
        }
	}
}
