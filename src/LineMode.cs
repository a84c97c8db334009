/// <summary>
/// Line drawing modes: with a midpoint, without one, or following pathing.
/// </summary>
public enum LineMode
{
	midPoint,
	noMidPoint,
	pathing
}
