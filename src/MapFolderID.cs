/// <summary>
/// Map folder categories valued 0 to 6, with unknown last at 6.
/// </summary>
public enum MapFolderID
{
	pvpStandard,
	pvpSpecial,
	coop,
	world,
	downloaded,
	editor,
	unknown
}
