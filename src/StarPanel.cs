/*
 * Shows one star of a rating row. Init sets the label, the tooltip and whether the star is earned.
 * Earned stars fill in after a delay staggered by index, and each plays its own sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarPanel : MonoBehaviour
{
    public Text text;
    public Color colorActive;
    public GameObject fillObject;
    public ToolTipShower toolTipShower;
    private float timer;
    private int index;
    private General general;

    public void Init (int filled, string str, string toolTipStr, int index, General general)
    {
        this.index = index;
        this.general = general;
        text.text = str;
        // A timer of -999 marks the panel as idle, so Update does nothing for an unearned star.
        timer = -999;
        if (filled > 0) {
            text.color = colorActive;
            // Index 0 fills after 0.3 s, index 1 after 0.55 s and index 2 after 0.8 s. Higher
            // indices fill without a sound.
            timer = .3f + index * .25f;
        } else {
            fillObject.SetActive (false);
        }
        toolTipShower.tipText = toolTipStr;
    }

    void Update ()
    {
        if (timer <= -999) {
            return;
        }
        if (timer > 0) {
            timer -= Time.deltaTime;
        } else {
            timer = -999;
            fillObject.SetActive (true);
            switch (index) {
            case 0:
                general.manageSound.PlaySoundOnScreen (general.manageSound.starAppearSound1, 0);
                break;
            case 1:
                general.manageSound.PlaySoundOnScreen (general.manageSound.starAppearSound2, 0);
                break;
            case 2:
                general.manageSound.PlaySoundOnScreen (general.manageSound.starAppearSound3, 0);
                break;
            }
        }
    }
}
