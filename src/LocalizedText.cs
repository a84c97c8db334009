/*
 * Replaces a UI Text's content with the dictionary entry stored under technical_name, and can
 * register the Text's current content as a new phrase under that key. Components are looked up in
 * Awake, with the dictionary reached through the object named Manager. Each enable refreshes the
 * text, so the dictionary must be filled before the object is enabled for the lookup to take
 * effect.
 */
using UnityEngine;
using UnityEngine.UI;


public class LocalizationOption {
    public LocalizationOption(string fname, string name) {
        this.name = name;
        this.fname = fname;
    }

    public string name;
    public string fname;
}

public class LocalizedText : MonoBehaviour {

    void Awake() {
        GetAwakeComponents();
    }

    GameObject manager;
    General general;
    Text text;

    void GetAwakeComponents() {
        manager = GameObject.Find("Manager");
        if (manager != null) {
            general = manager.GetComponent<General>();
        }
        text = GetComponent<Text>();
    }

    void OnEnable() {
        UpdateFromDictionary();
    }

    public void UpdateFromDictionary() {
        // Without a Manager or with an empty key, the text keeps whatever it already shows.
        if ( general == null ) return;
        if ( technical_name == "" ) return;

        if ( general != null && general.localizationManager != null && general.localizationManager.dictionary.ContainsKey(technical_name) ) {
            text.text = general.localizationManager.dictionary[technical_name];
        }
    }

    public int dynamicTechnicalName = 0;

    public string technical_name;

    

    public void PushToDictionary() {
        // Any nonzero dynamicTechnicalName skips registration entirely.
        if ( dynamicTechnicalName != 0 ) return;
        if ( technical_name == "" ) {
            if ( text == null ) {
                GetAwakeComponents();
                return;
            }

            return;
        }

        if ( general == null ) {
            GetAwakeComponents();
        }
        if ( general.localizationManager == null ) {
            Debug2.LogError("Locamanager null");

        }
        if ( general.localizationManager.dictionary == null ) {
            Debug2.LogError("Locamagnaer.dictionary null");

        }
        // Only keys not yet in the dictionary are added, so an existing phrase is never
        // overwritten by the current text.
        if ( !general.localizationManager.dictionary.ContainsKey(technical_name) ) {
            string english_text = text.text;
            
            if ( english_text.Contains("\n") || english_text.Contains("\"") ) {
                Debug.LogError("New line or quote in string, not allowed: " + english_text);
                
            }

            general.localizationManager.AddPhrase(technical_name, english_text, -1);
        }
    }
}
