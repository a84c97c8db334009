/// <summary>
/// Full-screen tip identifiers, seven members valued 0 through 6.
/// </summary>
public enum WorldFullScreenTipID
{
	introWithQG,
	tokens,
	farmers,
	tooStrongCirclePerhaps,
	circleAttacksAreStarting,
	smithIntro,
	dontGoDownTo0Gold
}
