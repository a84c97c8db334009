/// <summary>
/// Thing kinds, 45 members with implicit values 0 to 44, from prince at 0 to donator at 44. Adding
/// a member anywhere but the end shifts every later value.
/// </summary>
public enum ThingID
{
	prince,
	guard,
	knight,
	spearman,
	healer,
	archer,
	spider,
	wizardScholar,
	iceWall,
	wall,
	hugeGoblin3,
	spiderWebWall,
	fireWall,
	warWitch,
	ghost,
	caravan,
	cactus,
	sandWitch,
	goblin,
	snakeHead,
	snakeBody,
	chariotHorse,
	chariotCart,
	catapult,
	dragon,
	necromancer,
	zombie,
	healingFairy,
	seedling,
	wolfRider,
	goblinKing,
	trapper,
	alchemist,
	treasure,
	ammoBox,
	abilityStick,
	spikeTrap,
	poisonTrap,
	golem,
	lizard,
	troll,
	pumpkinNecromancer,
	pumpkinMan,
	stoneWall,
	donator
}
