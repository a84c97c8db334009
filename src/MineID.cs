/// <summary>
/// Mine kinds: gold is 0 and silver is 1.
/// </summary>
public enum MineID
{
	gold,
	silver
}
