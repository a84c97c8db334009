/*
 * Builds the credits screen as one rich-text string of localized role labels and fixed names.
 * Awake finds the manager references and the Text, and each OnEnable rebuilds the text.
 * UpdateFromDictionary does nothing until localization exists and content initialization is done;
 * then it joins yellow role headings with names and assigns the result once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CreditsContent : MonoBehaviour
{
    GameObject manager;
    General general;
    ManageUI manageUI;

    public Text text;

    private void Awake()
    {
        GetReferences();      
    }

    void GetReferences()
    {
        manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();
        manageUI = manager.GetComponent<ManageUI>();
        // This replaces whatever Text was assigned in the inspector with the one on this object.
        text = GetComponent<Text>();
    }

    /// <summary>
    /// Rebuilding on every enable means a language change shows up the next time the panel opens.
    /// </summary>
    private void OnEnable()
    {
        UpdateFromDictionary();
    }

    /// <summary>
    /// If either guard fails, the text keeps its previous value.
    /// </summary>
    public void UpdateFromDictionary()
    {
        if(general == null || general.localizationManager == null)
        {
            return;
        }
        if(general.manageContent == null || general.manageContent.appInitializationDone <= 0)
        {
            return;
        }
        string str = "";
        
        // Labels are read through the indexer, so a missing key throws KeyNotFoundException.
        Dictionary<string, string> dic = general.localizationManager.dictionary;

        // Each entry is a role label in a yellow color tag, then its names; this first block
        // separates entries with blank lines.
        str += "<color=#" + manageUI.colorYellowUIHex + ">" + dic["credits_development_concept_game_design"] + "</color> - Alex Sample\n\n";
        str += "<color=#" + manageUI.colorYellowUIHex + ">" + dic["credits_graphics"] + "</color> - Jordan Placeholder\n\n";
        str += "<color=#" + manageUI.colorYellowUIHex + ">" + dic["credits_sound_design"] + "</color> - Sam Doe, Robin Roe, Casey Poe\n\n";
        str += "<color=#" + manageUI.colorYellowUIHex + ">" + dic["credits_music_design"] + "</color> - Robin Roe\n\n";
        str += "<color=#" + manageUI.colorYellowUIHex + ">" + dic["credits_special_thanks"] + "</color> - Morgan Lee, Tester Alpha, Tester Beta, Tester Gamma, Drew Fox, Quinn Hale, Reese Lane, Avery Stone\n\n";
        str += "<color=#" + manageUI.colorYellowUIHex + ">" + dic["credits_credits_jaldario_and_if"] + "</color> - Harbor Promo Co(Pat Quill), Kestrel Studio (Lee Moss, Kim Vale)\n\n";
        
        str += "\n" + "\n";

        // The second block lists one role per line under a section heading.
        str += "- Northwind Publishing -" + "\n\n";
        
        str += "<color=#" + manageUI.colorYellowUIHex + ">" + dic["credits_ceo"] + "</color> - Dana Reed" + "\n";
        str += "<color=#" + manageUI.colorYellowUIHex + ">" + dic["credits_sales_director"] + "</color> - Evan Brook" + "\n";
        str += "<color=#" + manageUI.colorYellowUIHex + ">" + dic["credits_business_development_director"] + "</color> - Frank Dale" + "\n";
        str += "<color=#" + manageUI.colorYellowUIHex + ">" + dic["credits_art_director"] + "</color> - Gale Ford" + "\n";
        str += "<color=#" + manageUI.colorYellowUIHex + ">" + dic["credits_head_of_marketing"] + "</color> - Harper Cole, Ivan Lark" + "\n";
        str += "<color=#" + manageUI.colorYellowUIHex + ">" + dic["credits_marketing_manager"] + "</color> - Jamie Wren" + "\n";
        str += "<color=#" + manageUI.colorYellowUIHex + ">" + dic["credits_publicity_and_influencer_manager"] + "</color> - Kai Marsh" + "\n";
        str += "<color=#" + manageUI.colorYellowUIHex + ">" + dic["credits_community_manager"] + "</color> - Lou Pike" + "\n";
        str += "<color=#" + manageUI.colorYellowUIHex + ">" + dic["credits_producer"] + "</color> - Max Gray" + "\n";
        str += "<color=#" + manageUI.colorYellowUIHex + ">" + dic["credits_associate_producer"] + "</color> - Noa Field" + "\n";
        str += "<color=#" + manageUI.colorYellowUIHex + ">" + dic["credits_junior_product_manager"] + "</color> - Oli Hart" + "\n";
        str += "<color=#" + manageUI.colorYellowUIHex + ">" + dic["credits_production_assistants"] + "</color> - Pia Moor, Rex Hill" + "\n";
        str += "<color=#" + manageUI.colorYellowUIHex + ">" + dic["credits_marketing_assistants"] + "</color> - Sky Dunn, Tam Rowe" + "\n";
        str += "<color=#" + manageUI.colorYellowUIHex + ">" + dic["credits_financial_assistant"] + "</color> - Uma Lowe" + "\n";

        str += "\n" + "\n";

        // These last sections have a heading and a role label but no names.
        str += "- Lingo Works -" + "\n";
        str += "<color=#" + manageUI.colorYellowUIHex + ">" + dic["credits_localization"] + "</color>\n";
        str += "\n" + "\n";

        str += "- Checkpoint Labs -" + "\n";
        str += "<color=#" + manageUI.colorYellowUIHex + ">" + dic["credits_quality_assurance"] + "</color>\n";

        str += "\n" + "\n";

        text.text = str;
    }
}
