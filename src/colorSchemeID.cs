/// <summary>
/// Color schemes valued 0 to 4; gray is the default value.
/// </summary>
public enum colorSchemeID
{
	gray,
	blue,
	red,
	teal,
	purple
}
