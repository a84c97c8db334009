using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short message that removes itself after its duration.
/// </summary>
public class Toast : MonoBehaviour
{
	public Text text;
	public float durationSeconds = 3f;

	float timer;

	/// <summary>
	/// A duration of zero or less keeps the default.
	/// </summary>
	public void Init(string str, float overWriteDurationSeconds)
	{
		text.text = str;
		if (overWriteDurationSeconds > 0)
		{
			durationSeconds = overWriteDurationSeconds;
		}
		timer = 0;
	}

	void Update()
	{
		timer += Time.deltaTime;
		if (timer >= durationSeconds)
		{
			Destroy(gameObject);
		}
	}
}
