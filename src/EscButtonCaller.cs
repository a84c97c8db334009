/*
 * Lets the Escape key click the Button on the same object. Presses are ignored until ManageContent
 * reports initialization done, and that check is skipped when no Manager object exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class EscButtonCaller : MonoBehaviour {
    GameObject manager;
    ManageContent manageContent;

    void Awake() {
        manager = GameObject.FindGameObjectWithTag("Manager");
        if (manager != null) {
            manageContent = manager.GetComponent<ManageContent>();
        }
    }

    void Update() {
        if (manageContent != null) {
            if (manageContent.appInitializationDone <= 0) {
                return;
            }
        }
        if (Input.GetKeyDown(KeyCode.Escape)) {
            GetComponent<Button>().onClick.Invoke();
        }
    }
}
