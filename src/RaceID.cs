/// <summary>
/// Races valued 0 to 2, with random added as 3.
/// </summary>
public enum RaceID
{
	human,
	orc,
	wizard,
	random
}
