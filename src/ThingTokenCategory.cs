/// <summary>
/// Thing token categories; Count is 3, the member total including none.
/// </summary>
public enum ThingTokenCategory
{
	none,
	healthBoost,
	melee,
	Count
}
