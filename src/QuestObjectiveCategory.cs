/// <summary>
/// Quest objective kinds, 35 members valued 0 to 34, with none at 0 as the default. The members
/// cover gold, kills, tokens, abilities, circles, buying and spawning, many in do and don't pairs.
/// Inserting a member shifts every later value.
/// </summary>
public enum QuestObjectiveCategory
{
	none,
	bringGold,
	borrowMeGold,
	dontLetGoldFallBelow,
	spendTotalGold,
	haveGold,
	collectMoney,
	dontSpendMoney,
	killASpecificThing,
	killThingTypes,
	killThingsOfRace,
	killAnyThing,
	dontKillThingTypes,
	dontKillThingsOfRace,
	dontKillThingsOfRaceIncludingYourOwnUnits,
	dontKillAnyThing,
	dontLoseMoreThanXNonWalls,
	bringTokenType,
	giveMeYourExistingTokenType,
	borrowMeTokenOfType,
	collectAnyTokens,
	dontCollectAnyTokens,
	collectTokenCategory,
	avoidTokenCategory,
	useAnyAbilities,
	dontUseAnyAbilities,
	useAbility,
	dontUseAbility,
	useAbilityCategory,
	dontUseAbilityCategory,
	gainNewCircleEveryXTurns,
	dontLoseCircles,
	haveNoMoreThanXCircles,
	buyAtLeastXOfUnit,
	spawnAnyThing
}
