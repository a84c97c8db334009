/// <summary>
/// Views; none is 0 and therefore the default value.
/// </summary>
public enum ViewID
{
	none,
	battle,
	world
}
