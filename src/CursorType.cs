/// <summary>
/// Indices into ManageCursors.cursorsS beyond the seven that ManageCursors sets itself (0 to 6).
/// </summary>
public enum CursorType
{
	stop = 7,
	wrongTarget = 8
}
