/// <summary>
/// Quest giver types, ten members valued 0 through 9.
/// </summary>
public enum QuestGiverTypeID
{
	pumpkinNecro,
	goblinKing,
	healer,
	necromancer,
	iceMage,
	dragon,
	fireWitch,
	archer,
	sandWitch,
	snake
}
