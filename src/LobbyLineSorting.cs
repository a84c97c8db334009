/// <summary>
/// Sort direction; ascending is 0 and therefore the default value.
/// </summary>
public enum LobbyLineSorting
{
	ascending,
	descending
}
