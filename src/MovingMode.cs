/// <summary>
/// Movement styles; angled is 0 and therefore the default value.
/// </summary>
public enum MovingMode
{
	angled,
	straight
}
