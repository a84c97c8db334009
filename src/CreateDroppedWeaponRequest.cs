/// <summary>
/// Holds the shooting thing, position, type, droppedWeaponIndex, player and offsets for a dropped
/// weapon; the constructor stores each argument unchanged in the field of the same name.
/// </summary>
public class CreateDroppedWeaponRequest
{
	public Thing shootingThing;

	public V2Int currentPos;

	public ThingType thingType;

	public int droppedWeaponIndex;

	public Player player;

	public int offX;

	public int offY;

	public CreateDroppedWeaponRequest(Thing shootingThing, V2Int currentPos, ThingType thingType, int droppedWeaponIndex, Player player, int offX, int offY)
	{
		this.shootingThing = shootingThing;
		this.currentPos = currentPos;
		this.thingType = thingType;
		this.droppedWeaponIndex = droppedWeaponIndex;
		this.player = player;
		this.offX = offX;
		this.offY = offY;
	}
}
