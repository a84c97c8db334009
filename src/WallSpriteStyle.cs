/// <summary>
/// Wall sprite styles; none is 0, followed by stone_wall and wood_wall.
/// </summary>
public enum WallSpriteStyle
{
	none,
	stone_wall,
	wood_wall
}
