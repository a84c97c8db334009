using UnityEngine;

/// <summary>
/// Ghost image of a thing that is ordered but not created yet (bought or summoned). It goes away
/// once its lockstep has been played, when the real thing exists.
/// </summary>
public class ThingPlaceHolder : MonoBehaviour
{
	public SpriteRenderer spriteRenderer;
	public Player player;
	public int xx;
	public int yy;
	public ThingType thingType;
	public int isBoughtUnit;

	int lockStepId;
	General general;

	/// <summary>
	/// xx and yy are the order's position in thousandths; lockStepId is the step that creates the
	/// thing.
	/// </summary>
	public void Init(Player player, int xx, int yy, ThingType thingType, Circle circle, int lockStepId, General general, int isBoughtUnit)
	{
		this.player = player;
		this.xx = xx;
		this.yy = yy;
		this.thingType = thingType;
		this.lockStepId = lockStepId;
		this.general = general;
		this.isBoughtUnit = isBoughtUnit;
		if (spriteRenderer == null)
		{
			spriteRenderer = GetComponent<SpriteRenderer>();
		}
		spriteRenderer.sprite = thingType.sprite;
		spriteRenderer.color = new Color(1f, 1f, 1f, 0.5f);
	}

	public void NewRound()
	{
		if (general.net.currentLockStepId >= lockStepId)
		{
			Remove();
		}
	}

	public void Remove()
	{
		player.thingPlaceHoldersBuild.Remove(this);
		player.thingPlaceHoldersAbility.Remove(this);
		Destroy(gameObject);
	}
}
