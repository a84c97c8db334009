/*
 * Sets the linked UI Text to the string given to Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeTitle : MonoBehaviour
{
    public Text text;
    public void Init(string str)
    {
        text.text = str;
    }
}
