/// <summary>
/// Circle selection modes; none is 0 and therefore the default value.
/// </summary>
public enum SelectCircleMode
{
	none,
	askHelp,
	teleport
}
