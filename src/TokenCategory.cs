/// <summary>
/// Token categories; Count is 6, one past the last real member, any.
/// </summary>
public enum TokenCategory
{
	none,
	ability,
	thingType,
	world,
	recruit,
	any,
	Count
}
