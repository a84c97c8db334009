/// <summary>
/// Holds the arguments for creating an arrow as public fields: the creating, shooting, target,
/// transported and extra things, position, type, circle, player, offsets, tdamage, custom target
/// position and ability.
/// </summary>
public class CreateArrowRequest
{
	public Thing creatingThing;

	public V2Int currentPos;

	public ThingType thingType;

	public Circle circle;

	public Player player;

	public Thing targetThing;

	public int offX;

	public int offY;

	public Thing shootingThing;

	public Thing wasTransportingThing;

	public long tdamage;

	public V2Int customTargetPos;

	public Ability ability;

	public Thing extraThing;

	/// <summary>
	/// Each argument is copied to the field of the same name as given, with no checks or defaults,
	/// so null things pass through unchanged.
	/// </summary>
	public CreateArrowRequest(Thing creatingThing, V2Int currentPos, ThingType thingType, Circle circle, Player player, Thing targetThing, int offX, int offY, Thing shootingThing, Thing wasTransportingThing, long tdamage, V2Int customTargetPos, Ability ability, Thing extraThing)
	{
		this.creatingThing = creatingThing;
		this.currentPos = currentPos;
		this.thingType = thingType;
		this.circle = circle;
		this.player = player;
		this.targetThing = targetThing;
		this.offX = offX;
		this.offY = offY;
		this.shootingThing = shootingThing;
		this.wasTransportingThing = wasTransportingThing;
		this.tdamage = tdamage;
		this.customTargetPos = customTargetPos;
		this.ability = ability;
		this.extraThing = extraThing;
	}
}
