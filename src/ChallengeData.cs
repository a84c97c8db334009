/// <summary>
/// Challenge difficulty levels, and challenge kinds ending in a count member.
/// </summary>
public enum ChallengeDifficulty
{
	easy,
	medium,
	hard
}

public enum ChallengeTypeID
{
	createThing,
	winVsAIWithOnlyUnit,
	useAbility,
	destroyThing,
	count // do not use
}
