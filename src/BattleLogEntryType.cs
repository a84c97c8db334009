/// <summary>
/// Kinds of battle log entry, from new rounds to kills, plus none.
/// </summary>
public enum BattleLogEntryType {
	newRound,
	meleeAttack,
	abilityFromXHitY,
	thingCreate,
	thingWasKilled,
	damageOverTime,
	none
}
