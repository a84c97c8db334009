/// <summary>
/// Ordering modes; none is last at 2, so the default value is movement.
/// </summary>
public enum OrderingMode
{
	movement,
	ability,
	none
}
