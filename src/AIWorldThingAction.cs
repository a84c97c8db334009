/// <summary>
/// What the world AI has a unit of the overworld do this turn: move to targetCircle.
/// </summary>
public class AIWorldThingAction
{
	public AIWorldThingActionType aIWorldThingActionType;
	public WorldCircle targetCircle;
	public long value;

	public AIWorldThingAction(AIWorldThingActionType aIWorldThingActionType, WorldCircle targetCircle, long value)
	{
		this.aIWorldThingActionType = aIWorldThingActionType;
		this.targetCircle = targetCircle;
		this.value = value;
	}
}
