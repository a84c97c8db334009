/// <summary>
/// An attack that a computer player's circle can make on a bordering human circle; value is the
/// attacker's strength there minus the defender's.
/// </summary>
public class AICircleAction
{
	public WorldCircle fromCircle;
	public WorldCircle targetCircle;
	public long value;

	public AICircleAction(WorldCircle fromCircle, WorldCircle targetCircle, long value)
	{
		this.fromCircle = fromCircle;
		this.targetCircle = targetCircle;
		this.value = value;
	}
}
