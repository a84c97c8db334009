/*
 * Fills one reward row with a token's type name and sprite, adding a localized level note when the
 * level is above 1. A null token logs an error and destroys the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class CircleRewardLine : MonoBehaviour
{
    public Text text;
    public Image image;

    public void Init(Token t, General general)
    {
        if(t == null)
        {
            Debug.LogError("init circlerewardline: token null");
            Destroy(gameObject);
            return;
        }

        LocalizationManager lm = general.localizationManager;
        string str = t.tokenType.name;
        if(t.level > 1)
        {
            str +=  " (" + lm.RTags1(lm.dictionary["game_end_stats_level"], t.level.ToString()) + ")";
        }

        text.text = str;
        image.sprite = t.tokenType.sprite;
    }
}
