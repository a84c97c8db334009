/// <summary>
/// Thing categories, three members valued 0 through 2.
/// </summary>
public enum ThingCategory
{
	caster,
	might,
	support
}
