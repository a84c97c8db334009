using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A glowing orb that flies from where it was created to a thing and vanishes on arrival, or when
/// the thing is gone.
/// </summary>
public class Orb : MonoBehaviour
{
	public SpriteRenderer spriteRenderer;
	public List<Sprite> sprites = new List<Sprite>();
	public float speed = 5f;

	Thing targetThing;

	/// <summary>
	/// xx and yy are in thousandths; ttype picks the sprite.
	/// </summary>
	public void Init(int xx, int yy, Thing targetThing, int ttype)
	{
		this.targetThing = targetThing;
		transform.position = new Vector3(xx / 1000f, yy / 1000f, transform.position.z);
		if (spriteRenderer != null && ttype >= 0 && ttype < sprites.Count)
		{
			spriteRenderer.sprite = sprites[ttype];
		}
	}

	void Update()
	{
		if (targetThing == null || targetThing.currentPos == null)
		{
			Destroy(gameObject);
			return;
		}
		Vector3 target = new Vector3(targetThing.currentPos.x / 1000f, targetThing.currentPos.y / 1000f, transform.position.z);
		Vector3 diff = target - transform.position;
		float step = speed * Time.deltaTime;
		if (diff.magnitude <= step)
		{
			Destroy(gameObject);
			return;
		}
		transform.position = transform.position + diff * (step / diff.magnitude);
	}
}
