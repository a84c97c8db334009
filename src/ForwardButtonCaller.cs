/*
 * Clicks the Button on the same object when Space, Return or keypad Enter is pressed, once
 * initialization is done. Setting ignoreSpace above 0 leaves Space out.
 */
using UnityEngine;
using UnityEngine.UI;

public class ForwardButtonCaller : MonoBehaviour {
    GameObject manager;
    ManageContent manageContent;
    public int ignoreSpace;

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
        if ((ignoreSpace <= 0 && Input.GetKeyDown(KeyCode.Space)) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return)) {
            GetComponent<Button>().onClick.Invoke();
        }
    }
}
