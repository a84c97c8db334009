/// <summary>
/// Top-level game modes: world or battle.
/// </summary>
public enum GameModeID
{
	world,
	battle
}
