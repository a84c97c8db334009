/*
 * On start, sets z rotation to a random multiple of 90 degrees.
 */
using UnityEngine;

public class RandomRotation : MonoBehaviour
{
	private void Start()
	{
		int num = Random.Range(0, 5) * 90;
		base.transform.eulerAngles = new Vector3(base.transform.eulerAngles.x, base.transform.eulerAngles.y, num);
	}
}
