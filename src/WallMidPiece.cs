using UnityEngine;

/// <summary>
/// Connector drawn between two wood wall pieces.
/// </summary>
public class WallMidPiece : MonoBehaviour
{
	public SpriteRenderer spriteRenderer;

	/// <summary>
	/// Sorts like the wall pieces: the lower on screen, the further in front.
	/// </summary>
	public void Init()
	{
		if (spriteRenderer == null)
		{
			spriteRenderer = GetComponent<SpriteRenderer>();
		}
		spriteRenderer.sortingOrder = -Mathf.FloorToInt(transform.position.y);
	}
}
