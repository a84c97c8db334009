/*
 * Exposes a public SpriteRenderer field; its Init method does nothing.
 */
using UnityEngine;

public class WorldCircleWorker : MonoBehaviour
{
	public SpriteRenderer spriteRenderer;

	public void Init()
	{
	}
}
