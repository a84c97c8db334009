/*
 * Types out a Text's contents one character at a time. It waits until the text becomes non-empty,
 * captures that string, clears back to a growing prefix, and stops once the full length is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextLetterByLetter : MonoBehaviour
{
	public Text theVictimText;

	string fullText;

	float timer = 0;
	int count = 0;

	MagicTextPhase magicTextPhase;

	void Awake()
	{
		theVictimText = GetComponent<Text>();

		if (theVictimText == null)
		{
			Debug.LogError("null text");
			return;
		}

		theVictimText.text = "";
	}

	void Update()
	{
		if (theVictimText.text.Length > 0 && magicTextPhase == MagicTextPhase.wait)
		{
			magicTextPhase = MagicTextPhase.started;
			fullText = theVictimText.text;
		}


		if (magicTextPhase == MagicTextPhase.started)
		{
			if (timer > 0)
			{
				timer -= Time.deltaTime;
				return;
			}

			// Adding rather than assigning lets a long frame leave a negative timer. Example:
			// -0.01 plus 0.0025 is still below zero, so the next frame reveals another character
			// at once, one character per frame, to catch up.
			timer += 0.0025f;

			count++;

			if (count >= fullText.Length)
			{
				magicTextPhase = MagicTextPhase.finished;
			}

			string s = fullText.Substring(0, Mathf.Min(fullText.Length, count));
			theVictimText.text = s;
		}
	}
}
