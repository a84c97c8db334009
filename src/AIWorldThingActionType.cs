/// <summary>
/// Actions an AI can give a world thing; moving is the only one.
/// </summary>
public enum AIWorldThingActionType
{
	move
}
