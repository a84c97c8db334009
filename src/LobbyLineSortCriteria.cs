/// <summary>
/// Columns to sort lobby lines by; none is 0 and so is the default value.
/// </summary>
public enum LobbyLineSortCriteria
{
	none,
	players,
	ping,
	mode,
	region
}
