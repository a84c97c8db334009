/// <summary>
/// Magic text states: wait is 0, started is 1, finished is 2.
/// </summary>
public enum MagicTextPhase
{
	wait,
	started,
	finished
}
