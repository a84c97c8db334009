/// <summary>
/// AI difficulty. Factors are in thousandths; ManageContent sets the values per level, the
/// constructor gives the ones a level may leave out.
/// </summary>
public class AIDifficultyLevel
{
	public int id;
	public string name;
	public string description;
	public UnLockable unLockable;
	public VictoryCounts victoryCounts;
	public int bonusResources;
	public int earliestSurrender;
	public int aiWorldProfitFactor;
	public int strengthFloorDivider;
	public int minNumberOfCirclesAtFirstAttack;
	public int attackCooldownMaxStart;
	public int incomeFactors;
	public int battleTurnLimit;

	public AIDifficultyLevel(int id)
	{
		this.id = id;
		name = "";
		description = "";
		victoryCounts = new VictoryCounts(0, 0);
		earliestSurrender = 30;
		minNumberOfCirclesAtFirstAttack = 3;
		attackCooldownMaxStart = 3;
		incomeFactors = 1000;
	}
}
