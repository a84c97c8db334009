/// <summary>
/// Shared definitions. DurationID values are ability effect durations in turns; untilDead outlasts
/// any battle.
/// </summary>
public static class Base
{
	public enum DurationID
	{
		initialTargetID = 0,
		until2TurnsAfterAttacks = 2,
		untilDead = 1000
	}
}
