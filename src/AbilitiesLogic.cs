using UnityEngine;

/// <summary>
/// Material kinds of armour.
/// </summary>
public enum ArmorMaterial
{
	flesh,
	wood,
	metal,
	none
}

public enum AbilityCategory
{
	spell,
	movement
}

/// <summary>
/// Values may be sent as ints, so append new abilities at the end; inserting one renumbers every
/// later ability.
/// </summary>
public enum AbilityID
{
	heal,
	ensnare,
	haste,
	iceWall,
	defend,
	healthPotion,
	javelin,
	charge,
	freeze,
	fireBall,
	meteor,
	spiderWebWall,
	fireWall,
	shootArcher,
	shootWizardScholar,
	summonSilverMine,
	destroyMine,
	sellHealth,
	dodgeArrows,
	jumpOverSpider,
	flyGhost,
	fear,
	lineOfIce,
	lineHeal,
	lineOfCacti,
	multipleFireBalls,
	hibernate,
	sandBlast,
	snakeFollow,
	chariotFollow,
	shootChariot,
	shootCatapult,
	sprint,
	fortify,
	bloodlust,
	lifeSteal,
	necromancy,
	darkTeleport,
	root,
	unroot,
	bees,
	pillage,
	poisonDart,
	blind,
	/// <summary>
	/// Placeholder kept so the numbering of later entries does not shift.
	/// </summary>
	notUsed2,
	breakThrough,
	summonSpikeTrap,
	summonPoisonTrap,
	poisonTrapPoison,
	summonAmmoBag,
	giveAmmoToKiller,
	invisibility,
	invisibleUntilCancelled,
	upgradeMine,
	biggerBounty,
	aoeHeal,
	waterBlast,
	shootTroll,
	throwOthers,
	giveHealth,
	shootSuperArcher,
	summonPumpkinMan,	
	shootPumpkinNecromancer,
	immuneToStunAndFear,
	poisonSpider,
	immuneToNegativeAbilities
}

/// <summary>
/// Stat keys; append new ones, because the values are positional.
/// </summary>
public enum AbilityStats
{
	range,
	durationOnTarget,
	isTargetedAbility,
	/// <summary>
	/// A negative value is read as a real cooldown, not as a per-round autocast.
	/// </summary>
	autoCastEachRound, // if negative this is real cooldown
	applyToMeleeAttackTargets,
	arrowsCount,
	separateArrowsCountForOverworld,
	arrowsCountMaxWithTokens,
	lineAttackRadius,
	arrowSpeed,
	autoClearTargeting,
	movingMode,
	coolDown,
	isLinePattern,
	numberOfCastsPerRound,
	chooseNumberOfCastsPerRound,
	multipleCastsDelay,
	catapultTypeProjectile,
	minRange,
	castIfNearbyAllyDeathRange,
	shootAngledArrows,
	removeWhenTargetTakesDamage,
	tempSortValue, // this is temporary behaviour to sort abilites in an order cross browser because double.CompareTo is not working for us on HTML5

	/// <summary>
	/// The entries from here down describe targeting rules.
	/// </summary>
	targetOurThingsAndAllies, 
	targetHostileThings, 
	targetAlwaysSelf, 
	cantBeModdedToTargetOthers,
	targetPositionBesidesSelf,
	targetMustHaveNotFullHp,
	targetsMustHaveNegativeBuffs,
	targetsMustHavePositiveBuffs,
	targetingSplashRadius,
	targetMayBeSelf,
	targetsMayBeUnhealable, // much like for damaging abilities there are targets that can not be damaged, some positive effects can not be applied for positive effects too, alien mage another example, any effect can not be applied to it
	targetsMayBeWalls,
	targetsMayBeSnakeBody,
	targetMayBeKing,
	targetMayBeZombie,
	effectIsNegative,
	effectIsPositive,
	targetDamageTakeFactor, // removable
	targetDamageDealFactor, // removable
	targetMovementSpeedAndRangeFactor, // removable
	targetHPGainInstant,
	targetDamageInstant,
	targetDamagePerTurn,
	targetHpGainPerTurn,
	removeNegativeBuffsFromTarget,
	removePositiveBuffsFromTarget,

	/// <summary>
	/// The entries from here down describe effects on the caster, the position or the mine.
	/// </summary>
	summonBaseThingTypeID,
	moveTowardsTargetPos,
	summonMineTypeID,
	destroyMineAtTargetLocation,
	casterGainsGold,
	dodgeArrowsChance,
	jumpOver,
	fly,
	targetSkipTurn,
	stunTarget,
	followTarget,
	casterGainsHealth,
	casterLosesHealth, // negative effect
	teleportCasterToTargetPos,
	isRooted,
	removeAbilityEffectID,
	targetHpMaxFactor,
	targetAmmoGain,
	makeTargetInvisible,
	upgradeMineAtTargetLocation,
	targetLootFactor,
	targetExtraLootCap,
	ammoGainPerBox,
	targetImmuneToStunAndFear,
}
