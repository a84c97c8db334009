/// <summary>
/// Holds a heal's target thing, amount and ignoreVisuals value, stored unchanged by the
/// constructor.
/// </summary>
public class HealRequest
{
	public Thing targetThing;

	public int amount;

	public int ignoreVisuals;

	public HealRequest(Thing targetThing, int amount, int ignoreVisuals)
	{
		this.targetThing = targetThing;
		this.amount = amount;
		this.ignoreVisuals = ignoreVisuals;
	}
}
