/*
 * On every enable, snaps an attached ScrollRect to its bottom; without one, nothing happens.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectDefaultToBottom : MonoBehaviour
{
	private ScrollRect scrollRect;

	private void OnEnable()
	{
		scrollRect = GetComponent<ScrollRect>();
		if (scrollRect)
		{
			scrollRect.ScrollToBottom();
		}
	}
}
