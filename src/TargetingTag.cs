/// <summary>
/// Targeting tags, four members numbered 0 to 3 in declaration order.
/// </summary>
public enum TargetingTag
{
	opponent,
	allyOrSelf,
	onlySelf,
	summonThingOrMine
}
