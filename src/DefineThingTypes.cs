/*
 * Builds the table of 44 unit, wall, trap and pickup types that the rest of the game reads from
 * ManageContent.thingTypes, and derives lookup lists from it. Define appends one ThingType per
 * index, gives each resource-sized price, loot, loot-chance and income lists, fills in each
 * entry's stats, sprites, abilities and flags, then calls PostProcess. PostProcess applies
 * cross-type rules and rebuilds the circle-guard lists on ManageContent. The other public methods
 * work on the same shared list afterwards: LinkSprites swaps in sprites by ID,
 * RemoveNonBaseThingTypes prunes it, and RefreshLocalPlayerLockedThingtypes, ResetTempSortValues
 * and UpdateThingTypeTexts reset or refresh per-type state.
 */
using System.Collections.Generic;
using UnityEngine;

public class DefineThingTypes : MonoBehaviour

{
    /// <summary>
    /// General, ManageContent, ManageDLCs and ReferenceHolderManually are all fetched from this
    /// same GameObject in Awake, so every method below assumes those components sit beside this
    /// one.
    /// </summary>
    General general;
    ManageContent mg;
    ManageDLCs manageDLCs;
    ReferenceHolderManually referenceHolderManually;
	/// <summary>
	/// Set to mg.thingTypes in Define, so writes through tt change the shared list that
	/// ManageContent holds, not a copy.
	/// </summary>
	List<ThingType> tt;
	/// <summary>
	/// Number of entries Define creates. It must equal the highest index written below plus one:
	/// entries run from tt[0] to tt[43], so 44.
	/// </summary>
	int thingTypesNr;
	int respawnDelayMultiplier;

	/// <summary>
	/// Public values that Define overwrites each time it runs, so values set on the component
	/// beforehand do not survive a call to Define.
	/// </summary>
	public int baselineHealthRegen;
	public int baseMovementRange;
	/// <summary>
	/// Serialized sprite references that Define copies onto the matching ThingType. LinkSprites can
	/// later replace a type's main sprite with one from referenceHolderManually, while the dead,
	/// rooted and shadow sprites stay as set here.
	/// </summary>
	public Sprite knightSprite;
	public Sprite knightDeadSprite;
	public Sprite guardSprite;
	public Sprite guardDeadSprite;
	public Sprite princeSprite;
	public Sprite princeDeadSprite;
	public Sprite archerSprite;
	public Sprite archerDeadSprite;
	public Sprite healerSprite;
	public Sprite healerDeadSprite;
	public Sprite spearmanSprite;
	public Sprite spearmanDeadSprite;
	public Sprite spiderSprite;
	public Sprite spiderDeadSprite;
	public Sprite wizardScholarSprite;
	public Sprite wizardScholarDeadSprite;
	public Sprite forceFieldSprite;
	public Sprite wallSprite;
	public Sprite spiderWebWallSprite;
	public Sprite fireWallSprite;
	public Sprite warWitchSprite;
	public Sprite warWitchDeadSprite;
	public Sprite ghostSprite;
	public Sprite ghostDeadSprite;
	public Sprite caravanSprite;
	public Sprite caravanDeadSprite;
	public Sprite cactusSprite;
	public Sprite chariotSprite;
	public Sprite chariotHorseSprite;
	public Sprite catapultSprite;
	public Sprite ammoBoxSprite;
    public Sprite stoneWallSprite;
	public Sprite orcWarriorSprite;
	public Sprite orcWarriorDeadSprite;
	public Sprite sandWitchSprite;
	public Sprite sandWitchDeadSprite;
	public Sprite goblinSprite;
	public Sprite goblinDeadSprite;
	public Sprite snakeHeadSprite;
	public Sprite snakeBodySprite;
	public Sprite dragonSprite;
	public Sprite dragonDeadSprite;
	public Sprite wolfRiderSprite;
	public Sprite wolfRiderDeadSprite;
	public Sprite goblinKingSprite;
	public Sprite trapperSprite;
	public Sprite trapperDeadSprite;
	public Sprite spikeTrapSprite;
	public Sprite poisonTrapSprite;
	public Sprite lizardSprite;
	public Sprite lizardDeadSprite;
	public Sprite trollSprite;
	public Sprite trollDeadSprite;
	public Sprite necromancerSprite;
	public Sprite necromancerDeadSprite;
	public Sprite zombieSprite;
	public Sprite healingFairySprite;
	public Sprite seedlingSprite;
	public Sprite seedlingDeadSprite;
	public Sprite alchemistSprite;
	public Sprite alchemistDeadSprite;
	public Sprite golemSprite;
	public Sprite golemDeadSprite;
	public Sprite pumpkinNecromancerSprite;
	public Sprite pumpkinNecromancerDeadSprite;
	public Sprite pumpkinManSprite;
	public Sprite pumpkinManDeadSprite;

	public Sprite seedlingRootedSprite;
	public Sprite seedlingRootedShadowSprite;
	public Sprite treasureSprite;
	public Sprite abilityStickSprite;
	/// <summary>
	/// Drop lists are assigned to ThingType.droppedWeaponSprites by reference. Each type therefore
	/// shares the same List object as this component, and adding to or removing from one changes
	/// what the other sees.
	/// </summary>
	public List<Sprite> princeWeaponsToDrop;
	public List<Sprite> guardWeaponsToDrop;
	public List<Sprite> knightWeaponsToDrop;
	public List<Sprite> spearmanWeaponsToDrop;
	public List<Sprite> healerWeaponsToDrop;
	public List<Sprite> archerWeaponsToDrop;
	public List<Sprite> spiderWeaponsToDrop;
	public List<Sprite> wizardScholarWeaponsToDrop;
	public List<Sprite> hugeGoblin3WeaponsToDrop;
	public List<Sprite> warWitchWeaponsToDrop;
	public List<Sprite> ghostWeaponsToDrop;
	public List<Sprite> caravanWeaponsToDrop;
    public List<Sprite> sandWitchWeaponsToDrop;
    public List<Sprite> goblinDrops;
    public List<Sprite> chariotDrops;
    public List<Sprite> chariotHorseDrops;
    public List<Sprite> catapultDrops;
    public List<Sprite> dragonDrops;
    public List<Sprite> necromancerDrops;
    public List<Sprite> zombieDrops;
    public List<Sprite> healingFairyDrops;
    public List<Sprite> seedlingDrops;
    public List<Sprite> wolfRiderDrops;
    public List<Sprite> trapperDrops;
    public List<Sprite> alchemistDrops;
    public List<Sprite> golemDrops;
    public List<Sprite> lizardDrops;
    public List<Sprite> trollDrops;
    public List<Sprite> pumpkinNecromancerDrops;
    public List<Sprite> pumpkinManDrops;
    public GameObject princeDeathPrefab;


    /// <summary>
    /// Unity calls Awake before any Start, so these references exist before Define is normally
    /// reached. GetComponent returns null when a component is missing, and Define would then fail
    /// at its first use of mg.
    /// </summary>
    void Awake()
	{
        general = GetComponent<General>();
        mg = GetComponent<ManageContent>();
        manageDLCs = GetComponent<ManageDLCs>();
		referenceHolderManually =GetComponent<ReferenceHolderManually>();
	}

    public List<ThingTypeArchetype> thingTypeArchetypes = new List<ThingTypeArchetype>();

	/// <summary>
	/// Preconditions: mg.thingTypes must be empty on entry, mg.resourceTypes must have at least one
	/// entry, and mg.abilities needs at least 30 entries. The list must start empty because entries
	/// are appended but then addressed as tt[0]..tt[43]. If the list already held 3 items, tt[0]
	/// would edit an old entry while the 44 new ones stayed at their defaults.
	/// </summary>
	public void Define()
	{
		tt=mg.thingTypes;
        thingTypesNr =44;
        respawnDelayMultiplier=mg.respawnDelayMultiplier;

        baselineHealthRegen=3000;
        baseMovementRange=5000;
		

	    // Each new type gets one slot per resource type in prices, loots, lootChances and
	    // passiveIncomes, so every later index 0 write targets the first resource. For example,
	    // with 3 resource types each list holds 3 entries, and Define only changes slot 0. The
	    // other slots keep price 0, loot 0, chance 1 and income 0.
	    for (int n = 0; n < thingTypesNr; n++) 
		{			
			tt.Add(new ThingType(n, general));	

			for (int a = 0; a < mg.resourceTypes.Count; a++) 
			{
				tt[n].prices.Add(0);
				tt[n].loots.Add(0);
                tt[n].lootChances.Add(1);
                tt[n].passiveIncomes.Add(0);
			}  
		}

        // The same pattern repeats for every index. tmp is pointed at one entry, and the fields
        // set on it override whatever the ThingType constructor left. Fields an entry never sets
        // keep those constructor values, and PostProcess may still change some of them afterwards.
        ThingType tmp;
        tmp = tt[0];
			tmp.name = "Prince";
            tmp.technicalName = "prince";
            tmp.sprite= princeSprite;
            tmp.spriteDead= princeDeadSprite;
            tmp.droppedWeaponSprites = princeWeaponsToDrop;
            tmp.deathEffectPrefab = princeDeathPrefab;

        // Prince, Necromancer (25) and Goblin King (30) are the three entries flagged
        // isUsedAsKingThingType. All three get price 200, passive income 10, isBuildableInMP 0,
        // orderInIdleList 0 and the same princeDeathPrefab.
        tmp.hp = 400000;
		tmp.damage = 25000;
        tmp.isBuildableInMP = 0;
        tmp.movementRange = 5000;
        tmp.passiveIncomes[0]=10;
            tmp.prices[0]=200;
     
            tmp.isUsedAsKingThingType=1;
            tmp.AddAbility(AbilityID.summonSilverMine);
            tmp.AddAbility(AbilityID.healthPotion);
            tmp.AddAbility(AbilityID.sellHealth);

            tmp.weaponMaterial=WeaponMaterial.largeSword;
            tmp.orderInIdleList=0;

        tmp = tt[1];
			tmp.name = "Guard";
            tmp.technicalName = "guard";
            tmp.sprite= guardSprite;
            tmp.spriteDead= guardDeadSprite;
            tmp.droppedWeaponSprites = guardWeaponsToDrop;
            tmp.hp = 130000;
            tmp.movementRange = 4000;

            tmp.damage = 25000;
			tmp.prices[0]=100;
			tmp.uiOrder = 1f;

            tmp.AddAbility(AbilityID.defend);
            tmp.AddAbility(AbilityID.healthPotion);
            tmp.AddAbility(AbilityID.javelin);

            tmp.recruitCountInOverworld=4;
            // Because the Guard receives an archetype here, its archetype list is no longer empty
            // when PostProcess runs. If AddArcheType fills thingTypeArchetypes, the Guard is
            // therefore skipped by the default-archetype step there.
            tmp.AddArcheType(new TokenID[] { TokenID.healthMultiplier, TokenID.addedMeleeDamage });
            tmp.canBeWorldStartRecruit = 0;
            tmp.cantHaveRecruitToken = 1;
            tmp.orderInIdleList=100;

        tmp = tt[2];
			tmp.name = "Knight";
            tmp.technicalName = "knight";
            tmp.sprite= knightSprite;
            tmp.spriteDead= knightDeadSprite;
            tmp.droppedWeaponSprites = knightWeaponsToDrop;
            tmp.isMounted=1;
			tmp.hp = 150000;
			tmp.speed = 1400;
            tmp.movementRange = 9000;

            tmp.damage = 30000;
			tmp.prices[0]=145;
			tmp.uiOrder = 3f;
			tmp.AddAbility(AbilityID.charge);
            // A recruitTokenPriceMultiplier above 2 makes PostProcess force canBeWorldStartRecruit
            // to 0. The Knight's 2 is not affected, while Healer (3), Spider, Fire witch, Dragon
            // and Pumpkin Necromancer (4) are.
            tmp.recruitTokenPriceMultiplier=2;
            tmp.recruitCountInOverworld=3;

            tmp.canBeMeleeCompanionToRangedGuard=1;
            tmp.orderInIdleList=50;

        tmp = tt[3];
			tmp.name = "Spearman";
		    tmp.technicalName = "spearman";
            tmp.sprite= spearmanSprite;
            tmp.spriteDead= spearmanDeadSprite;
            tmp.droppedWeaponSprites = spearmanWeaponsToDrop;

			tmp.hp = 100000;
			tmp.damage = 15000;
			tmp.damageFactorToMounted=2000;
			
			tmp.prices[0]= 90;
			tmp.uiOrder = 0f;
            tmp.isSimpleMeleeUnit=1;
            tmp.AddAbility(AbilityID.defend);
            tmp.AddAbility(AbilityID.healthPotion);
            tmp.AddAbility(AbilityID.javelin);

            tmp.recruitCountInOverworld=4;
            tmp.canBeMeleeCompanionToRangedGuard=1;
            tmp.weaponMaterial=WeaponMaterial.spear;
            tmp.orderInIdleList=100;

        tmp = tt[4];
			tmp.name = "Healer";
		    tmp.technicalName = "healer";
            tmp.sprite= healerSprite;
            tmp.spriteDead= healerDeadSprite;
            tmp.droppedWeaponSprites = healerWeaponsToDrop;

            tmp.arrowFadeoutDuration=1;
            tmp.weaponMaterial=WeaponMaterial.wood;
			tmp.hp = 80000;
			tmp.damage = 10000;
            tmp.nrOfAttacks=2;
            tmp.prices[0]=110;
			tmp.uiOrder = 4f;
			tmp.AddAbility(AbilityID.blind);
            tmp.AddAbility(AbilityID.heal);

            // A value of 0 here fails the activeAIRecommendedMaxNrOfThis > 0 test in PostProcess,
            // so the Healer can never enter mg.circleGuards. Every other entry that sets 0 is kept
            // out of that list the same way.
            tmp.activeAIRecommendedMaxNrOfThis=0;
            tmp.recruitTokenPriceMultiplier=3;
            tmp.recruitCountInOverworld=2;
            tmp.weaponMaterial=WeaponMaterial.hammer;
            tmp.orderInIdleList=200;

        tmp = tt[5];
			tmp.name = "Archer";
		    tmp.technicalName = "archer";
            tmp.sprite= archerSprite;
            tmp.spriteDead= archerDeadSprite;
            tmp.droppedWeaponSprites = archerWeaponsToDrop;
            tmp.hp = 80000;
			tmp.damage = 15000;
            tmp.nrOfAttacks = 2;
            tmp.prices[0]=100;
			tmp.uiOrder = 5f;
            tmp.movementRange=6000;

            tmp.AddAbility(AbilityID.shootArcher);
            tmp.AddAbility(AbilityID.healthPotion);
            tmp.AddAbility(AbilityID.dodgeArrows);
            tmp.recruitTokenPriceMultiplier=2;
            tmp.recruitCountInOverworld=2;
            tmp.worldGuardNeedsMeleeCompanion=1;
            tmp.canBeRangedFortGuardOverworld=1;
            tmp.AddArcheType(new TokenID[] { TokenID.addedHealth, TokenID.healthMultiplier });
            tmp.weaponMaterial=WeaponMaterial.flesh;
            tmp.orderInIdleList=200;

            tmp = tt[6];
			tmp.name = "Spider";
		    tmp.technicalName = "spider";
            tmp.sprite= spiderSprite;
            tmp.spriteDead= spiderDeadSprite;
            tmp.droppedWeaponSprites = spiderWeaponsToDrop;
            tmp.hp = 110000;
			tmp.damage = 20000;
			tmp.nrOfAttacks = 2;
            tmp.speed = 1400;
            tmp.movementRange = 7000;
            tmp.prices[0]=100;
			tmp.uiOrder = 3f;

            tmp.AddAbility(AbilityID.ensnare);
            tmp.AddAbility(AbilityID.spiderWebWall);
            tmp.AddAbility(AbilityID.jumpOverSpider);
            tmp.AddAbility(AbilityID.poisonSpider);
            tmp.recruitTokenPriceMultiplier=4;
                tmp.recruitCountInOverworld=3;
                tmp.weaponMaterial = WeaponMaterial.spear;
                tmp.orderInIdleList=150;

        tmp = tt[7];
			tmp.name = "Wizard Scholar";
		    tmp.technicalName = "ice_mage";
            tmp.sprite= wizardScholarSprite;
            tmp.spriteDead= wizardScholarDeadSprite;
            tmp.droppedWeaponSprites = wizardScholarWeaponsToDrop;
            tmp.hp = 80000;
			tmp.damage = 10000;
            tmp.nrOfAttacks = 2;

            tmp.prices[0]=100;
			tmp.uiOrder = 1f;

            tmp.AddAbility(AbilityID.shootWizardScholar);
            tmp.AddAbility(AbilityID.freeze);
            tmp.AddAbility(AbilityID.iceWall);
            tmp.aiStartRecruitAllowed=0;
            tmp.canBeRangedFortGuardOverworld=1;
            tmp.AddArcheType(new TokenID[] { TokenID.addedHealth, TokenID.healthMultiplier });
            tmp.recruitCountInOverworld=2;
            tmp.weaponMaterial=WeaponMaterial.flesh;
            tmp.orderInIdleList=150;

        tmp = tt[8];
			tmp.name = "Ice wall";
			tmp.technicalName = "ice_wall";
			// The wall-like entries (Ice wall, Wall, Spider-web wall, Fire wall, Cactus, Treasure,
			// Ammo bag, Spell Vault, both traps and Stone Wall) all set isMobile 0.
			// CalcAllThingTypeAIValues therefore gives them baseAIValue 1. If PostProcess finds
			// despawnAfterBattleInWorld still at -1 for one of them, it sets it to 1.
			tmp.description= "Blocks movement and hostile projectiles. It freezes anyone who attacks it.";
            tmp.sprite = forceFieldSprite;
            tmp.hp = 90000;
			tmp.canAttack = 0;
			tmp.damage = 10000;
			tmp.nrOfAttacks = 3;
            tmp.isBuildableInMP = 0;
            tmp.isMobile = 0;
            tmp.canMine = 0;
            tmp.unSpawnDelay = 5;
            tmp.prices[0]=30;
            // The effect ID given to attackers differs per wall (Ice wall 8, Spider-web wall 1,
            // Fire wall 9). This per-entry number is what makes the three walls react differently
            // to being hit.
            tmp.attackersGainAbilityEffectID=8;
            tmp.oldSoundSet=SoundSet.woodenBuilding;
            tmp.naturalRegen = 0;

            tmp.isWall=1;
            tmp.AddArcheType(new TokenID[] { TokenID.addedHealth});

            tmp = tt[9];
			tmp.name = "Wall";
		    tmp.technicalName = "wall";

            tmp.sprite= wallSprite;
            tmp.hp = 250000;
			tmp.canAttack = 0;
			tmp.damage = 10000;
			tmp.nrOfAttacks = 3;
            tmp.isBuildableInMP = 1;
            tmp.movementRange = 1500;
            tmp.canMine = 0;
            tmp.prices[0]=35;
            tmp.activeAIRecommendedMaxNrOfThis=0;
			tmp.uiOrder = 9f;
            tmp.isMobile = 0;
            tmp.buildNearAnyOtherUnitType=1;
            tmp.unSpawnDelay = 100;
            tmp.oldSoundSet=SoundSet.woodenBuilding;
            tmp.naturalRegen = 0;

            tmp.isWall=1;
            tmp.wallSpriteStyle=WallSpriteStyle.wood_wall;
            tmp.recruitCountInOverworld=10;
            tmp.armorMaterial=ArmorMaterial.wood;

            tmp = tt[10];
			tmp.name = "Orc warrior";
		    tmp.technicalName = "huge_goblin";			
            tmp.sprite= orcWarriorSprite;
            tmp.spriteDead= orcWarriorDeadSprite;
            tmp.droppedWeaponSprites = hugeGoblin3WeaponsToDrop;
            tmp.hp = 180000;
            tmp.movementRange = 5000;
			tmp.damage = 90000;
			tmp.prices[0]=190;
			tmp.nrOfAttacks = 2;

            tmp.AddAbility(AbilityID.destroyMine);
            tmp.aiStartRecruitAllowed=0;
			tmp.uiOrder = 2f;
			tmp.oldSoundSet=SoundSet.kraken;
            tmp.recruitTokenPriceMultiplier=2;
                tmp.recruitCountInOverworld=2;
                tmp.canBeMeleeCompanionToRangedGuard=1;
                tmp.canBeAdjecentToStartCircle=0;
                tmp.weaponMaterial=WeaponMaterial.largeSword;
            tmp.orderInIdleList=50;

        tmp = tt[11];
			tmp.name = "Spider-web wall";
			tmp.technicalName = "spider_wall";

			tmp.description= "Blocks movement and hostile projectiles. It ensnares anyone who attacks it.";

            tmp.sprite= spiderWebWallSprite;
            tmp.hp = 60000;
			tmp.canAttack = 0;
            tmp.damage = 10000;
            tmp.nrOfAttacks = 3;
            tmp.isBuildableInMP = 0;
            tmp.isMobile = 0;
            tmp.canMine=0;
            tmp.attackersGainAbilityEffectID = 1;
            tmp.unSpawnDelay = 6;
            tmp.prices[0]=30;
            tmp.oldSoundSet=SoundSet.woodenBuilding;
            tmp.naturalRegen = 0;
            tmp.isWall=1;

            tmp.AddArcheType(new TokenID[] { TokenID.addedHealth});

            tmp = tt[12];
			tmp.name = "Fire wall";
			tmp.technicalName = "fire_wall";

			tmp.description= "Blocks movement and hostile projectiles. It burns anyone who attacks it.";

            tmp.sprite= fireWallSprite;
            tmp.hp = 70000;
			tmp.canAttack = 0;
            tmp.damage = 10000;
            tmp.nrOfAttacks = 3;
            tmp.isBuildableInMP = 0;
            tmp.isMobile = 0;
            tmp.canMine=0;
            tmp.attackersGainAbilityEffectID = 9;
            tmp.usesSpriteReplacementParticles=1;
            tmp.unSpawnDelay = 4;
            tmp.prices[0]=30;
            tmp.oldSoundSet=SoundSet.woodenBuilding;
            tmp.naturalRegen = 0;
            tmp.isWall=1;

            tmp.AddArcheType(new TokenID[] { TokenID.addedHealth});

            tmp = tt[13];
			tmp.name = "Fire witch";
		    tmp.technicalName = "war_witch";

            tmp.sprite= warWitchSprite;
            tmp.spriteDead= warWitchDeadSprite;
            tmp.droppedWeaponSprites = warWitchWeaponsToDrop;
            tmp.isMounted=1;
			tmp.hp = 100000;
			tmp.speed = 1400;
            tmp.movementRange = 8000;
			tmp.damage = 15000;
			tmp.nrOfAttacks = 1;
			tmp.prices[0]=160;
			tmp.uiOrder = 5f;
            tmp.AddAbility(AbilityID.fireBall);
            tmp.AddAbility(AbilityID.meteor);
            tmp.AddAbility(AbilityID.fireWall);
            tmp.aiStartRecruitAllowed=0;
            tmp.recruitTokenPriceMultiplier=4;
            tmp.recruitCountInOverworld=1;
            tmp.worldGuardNeedsMeleeCompanion=1;
            tmp.canBeRangedFortGuardOverworld=1;
            tmp.AddArcheType(new TokenID[] { TokenID.addedHealth, TokenID.healthMultiplier });

            tmp.canBeAdjecentToStartCircle=0;
            tmp.weaponMaterial=WeaponMaterial.hammer;
            tmp.orderInIdleList=100;

        tmp = tt[14];
			tmp.name = "Ghost";
			tmp.technicalName = "ghost";

            tmp.sprite= ghostSprite;
            tmp.spriteDead= ghostDeadSprite;
            tmp.droppedWeaponSprites = ghostWeaponsToDrop;
            tmp.hp = 90000;
			tmp.damage = 20000;
            tmp.movementRange = 7000;
			tmp.prices[0]=100;
			tmp.uiOrder = 14f;
            tmp.activeAIRecommendedMaxNrOfThis=2;
            tmp.aiMinDifficultyIDToUseThisOutsideCampaign=2;
            tmp.AddAbility(AbilityID.flyGhost);
            tmp.AddAbility(AbilityID.fear);
            tmp.recruitTokenPriceMultiplier=2;
                tmp.recruitCountInOverworld=2;
                tmp.isAdvancedOWRecruit=1;
                tmp.weaponMaterial = WeaponMaterial.flesh;
                tmp.orderInIdleList=100;

        tmp = tt[15];
			tmp.name = "Caravan";
            tmp.technicalName = "caravan";
            tmp.sprite= caravanSprite;
            tmp.spriteDead= caravanDeadSprite;
            tmp.droppedWeaponSprites = caravanWeaponsToDrop;
            tmp.hp = 70000;
			tmp.damage = 10000;
            tmp.nrOfAttacks = 1;
			tmp.prices[0]=100;
            tmp.activeAIRecommendedMaxNrOfThis=0;
            tmp.cantBeWorldGuard=1;

			// Movement range is derived from the grid cell size instead of a fixed number, so it
			// scales if general.cellSize changes. For example, a cellSize of 1000 would give the
			// Caravan 2000. general must therefore already be set when Define runs.
			tmp.movementRange = general.cellSize *2;
            tmp.passiveIncomes[0]=8;
			tmp.uiOrder = 12f;

            tmp.AddAbility(AbilityID.chariotFollow);
            tmp.AddAbility(AbilityID.summonAmmoBag);
            tmp.recruitCountInOverworld=3;
                tmp.isAdvancedOWRecruit=1;
                tmp.weaponMaterial = WeaponMaterial.flesh;
                tmp.orderInIdleList=300;

        tmp = tt[16];
			tmp.name = "Cactus";
			tmp.technicalName = "cactus_wall";

			tmp.description= "Blocks movement and hostile projectiles. It stings anyone who attacks it.";

            tmp.sprite= cactusSprite;
            tmp.hp = 60000;
			// Cactus is the only wall-like entry in this block with canAttack 1, and it also has
			// naturalRegen 10000 and five attacks, where the other walls set canAttack 0 and regen
			// 0.
			tmp.canAttack = 1;
            tmp.damage = 10000;
            tmp.nrOfAttacks = 5;
            tmp.isMobile = 0;
            tmp.movementRange = 1500;
            tmp.canMine=0;
            tmp.prices[0]=40;
            tmp.activeAIRecommendedMaxNrOfThis=0;
			tmp.uiOrder = 9f;
            tmp.isBuildableInMP = 0;
            tmp.unSpawnDelay = 50;
            tmp.oldSoundSet=SoundSet.woodenBuilding;
            tmp.naturalRegen = 10000;
            tmp.isWall=1;
            tmp.weaponMaterial=WeaponMaterial.spear;

            tmp = tt[17];
            tmp.name = "Sand Witch";
            tmp.technicalName = "sand_witch";

            tmp.sprite= sandWitchSprite;
            tmp.spriteDead= sandWitchDeadSprite;
            tmp.droppedWeaponSprites = sandWitchWeaponsToDrop;
			tmp.hp = 100000;

            tmp.damage = 15000;
            tmp.nrOfAttacks = 1;
			tmp.prices[0]= 110;
			// Both lines store the same value, so the Sand Witch's final uiOrder is 1.
			tmp.uiOrder = 1f;
			tmp.uiOrder = 1f;

            tmp.AddAbility(AbilityID.sandBlast);
            tmp.AddAbility(AbilityID.hibernate);
            tmp.AddAbility(AbilityID.lineOfCacti);
            tmp.recruitTokenPriceMultiplier=2;
                tmp.recruitCountInOverworld=2;
                tmp.worldGuardNeedsMeleeCompanion=1;
                tmp.canBeRangedFortGuardOverworld=1;
                tmp.AddArcheType(new TokenID[] { TokenID.addedHealth, TokenID.healthMultiplier });
                tmp.weaponMaterial=WeaponMaterial.flesh;
                tmp.orderInIdleList=100;

        tmp = tt[18];
			tmp.name = "Goblin";
			tmp.technicalName = "goblin";

            tmp.sprite= goblinSprite;
            tmp.spriteDead= goblinDeadSprite;
            tmp.droppedWeaponSprites = goblinDrops;
			tmp.oldSoundSet=SoundSet.goblin;
			tmp.hp = 55000;
			tmp.movementRange = 5000;
			tmp.damage = 15000;
			tmp.nrOfAttacks = 2;
			tmp.prices[0]=50;
			tmp.uiOrder = 0f;
            tmp.isSimpleMeleeUnit=1;
            tmp.AddAbility(AbilityID.sprint);
            tmp.AddAbility(AbilityID.fortify);
            tmp.AddAbility(AbilityID.bloodlust);
            tmp.recruitCountInOverworld=8;
                tmp.orderInIdleList=200;

        tmp = tt[19];
			tmp.name = "Snake head";
			tmp.technicalName = "caterpillar_head";

            tmp.sprite= snakeHeadSprite;
			tmp.hp = 170000;
			tmp.movementRange = 6000;
			tmp.damage = 30000;
			tmp.nrOfAttacks = 3;
			tmp.prices[0]= 140;
			tmp.uiOrder = 30f;
            tmp.naturalRegen = 5000;
			// Snake head and Snake Body form a pair. The head names its body type through
			// snakeBodyThingID, spawns at most 2 bodies, and both share mg.abilities[28] as
			// snakeAbility. The Chariot (21) and Chariot Cart (22) repeat the pattern with
			// ThingID.chariotCart, a maximum of 1 body and mg.abilities[29].
			tmp.isSnakeHead=1;
			tmp.snakeBodiesSpawnMax=2;
			tmp.activeAIRecommendedMaxNrOfThis=1;

			tmp.snakeBodyThingID = ThingID.snakeBody;
            tmp.snakeAbility = mg.abilities[28];
            tmp.snakeHeadIsUnableToMoveWithoutFollowers = 1;
            tmp.snakeHeadCanAttachToHeadlessBody = 1;
            tmp.disabledInOverWorldGameModes = 1;
            tmp.recruitTokenPriceMultiplier=2;
            tmp.AddArcheType(new TokenID[] { TokenID.healthMultiplier, TokenID.damageMultiplier, TokenID.thingMovement });
            tmp.maxNumberOfThingTokens=3;
                tmp.isAdvancedOWRecruit=1;
                tmp.weaponMaterial = WeaponMaterial.snake;
                tmp.oldSoundSet = SoundSet.largeSplorch;
                tmp.noFrameAnimation = 1;
                tmp.orderInIdleList = 50;

        tmp = tt[20];
			tmp.name = "Snake Body";
			tmp.technicalName = "caterpillar_body";
		    tmp.sprite= snakeBodySprite;

			tmp.hp = 140000;
			tmp.movementRange = 4000;
			tmp.canAttack = 0;
			tmp.damage = 1000;
			tmp.nrOfAttacks = 1;
			tmp.prices[0]=40;
			tmp.uiOrder = 31f;
            tmp.naturalRegen = 5000;

            tmp.activeAIRecommendedMaxNrOfThis=0;

			tmp.isSnakeBody=1;
            tmp.snakeAbility = mg.abilities[28];

            // Giving Snake Body a requirement makes RefreshLocalPlayerLockedThingtypes mark it as
            // not unlocked for the local player. PostProcess logs an error if any type has more
            // than one requirement, so the list should hold a single entry.
            tmp.unlockRequirements.Add(tt[19]);
                tmp.AddArcheType(new TokenID[] { TokenID.addedHealth, TokenID.healthMultiplier });
                tmp.disabledInOverWorldGameModes = 1;
                tmp.maxNumberOfThingTokens=3;
                tmp.despawnAfterBattleInWorld = 1;
            tmp.oldSoundSet = SoundSet.largeSplorch;
                tmp.noFrameAnimation = 1;

            tmp = tt[21];
			tmp.name = "Chariot";
			tmp.technicalName = "horse";

            tmp.sprite= chariotHorseSprite;
            tmp.droppedWeaponSprites = chariotHorseDrops;
            tmp.isMounted=1;
			tmp.hp = 130000;
			tmp.speed = 1400;
            tmp.movementRange = 10000;

            tmp.damage = 10000;
            tmp.nrOfAttacks = 2;
			tmp.prices[0]=125;
			tmp.loots[0]= 16;
			tmp.uiOrder = 11f;
            // Define never sets disabledInOverWorldGameModes on the Chariot. PostProcess still
            // forces it to 1, because the Chariot is flagged as a snake head, just as it did
            // explicitly for the Snake head.
            tmp.isSnakeHead=1;
                tmp.snakeBodiesSpawnMax=1;
                tmp.activeAIRecommendedMaxNrOfThis=1;
                tmp.snakeBodyThingID = ThingID.chariotCart;
                tmp.snakeAbility = mg.abilities[29];
            tmp.recruitTokenPriceMultiplier=2;

            tmp.AddArcheType(new TokenID[] { TokenID.healthMultiplier, TokenID.damageMultiplier, TokenID.thingMovement });
            tmp.maxNumberOfThingTokens=3;
                tmp.isAdvancedOWRecruit=1;
                tmp.weaponMaterial = WeaponMaterial.flesh;
                tmp.orderInIdleList=60;

            tmp = tt[22];
			tmp.name = "Chariot Cart";
			tmp.technicalName = "chariot";
            tmp.sprite= chariotSprite;
            tmp.droppedWeaponSprites = chariotDrops;
            tmp.hp = 85000;
			tmp.damage = 10000;
            tmp.nrOfAttacks = 1;
			tmp.prices[0]= 90;
			tmp.loots[0]= 15;
            // The cart's range equals exactly one cell, half of the two cells given to the Caravan
            // and Catapult.
            tmp.movementRange = general.cellSize;
			tmp.uiOrder = 16f;
			tmp.activeAIRecommendedMaxNrOfThis=0;

            tmp.AddAbility(AbilityID.shootChariot);
                tmp.AddAbility(AbilityID.chariotFollow);
                tmp.isSnakeBody=1;
                tmp.snakeAbility = mg.abilities[29];
                tmp.isBuildableInMP = 0;
                tmp.AddArcheType(new TokenID[] { TokenID.healthMultiplier, TokenID.damageMultiplier });
                tmp.despawnAfterBattleInWorld = 1;
                tmp.weaponMaterial = WeaponMaterial.flesh;
                tmp.orderInIdleList=60;

            tmp = tt[23];
			tmp.name = "Catapult";
			tmp.technicalName = "catapult";

            tmp.sprite= catapultSprite;

            tmp.droppedWeaponSprites = catapultDrops;
            tmp.hp = 90000;
			tmp.damage = 10000;
			tmp.nrOfAttacks = 1;
			tmp.prices[0]=100;
			tmp.uiOrder = 10f;

           	tmp.movementRange = general.cellSize *2;

            tmp.arrowOffY = 900;

            tmp.activeAIRecommendedMaxNrOfThis=2;

            tmp.AddAbility(AbilityID.shootCatapult);
            tmp.AddAbility(AbilityID.chariotFollow);
            tmp.recruitTokenPriceMultiplier=2;
                tmp.recruitCountInOverworld=2;
                tmp.worldGuardNeedsMeleeCompanion=1;
                tmp.AddArcheType(new TokenID[] { TokenID.addedHealth, TokenID.healthMultiplier });

            tmp.canBeAdjecentToStartCircle=0;
                tmp.isAdvancedOWRecruit=1;
                tmp.weaponMaterial=WeaponMaterial.hammer;
            tmp.orderInIdleList=250;

        tmp = tt[24];
			tmp.name = "Dragon";
			tmp.technicalName = "dragon";

            tmp.sprite= dragonSprite;
            tmp.spriteDead= dragonDeadSprite;
            tmp.droppedWeaponSprites = dragonDrops;
			tmp.hp = 210000;
			tmp.damage = 30000;
			tmp.nrOfAttacks = 2;
            tmp.movementRange = 6000;
			tmp.prices[0]= 190;
			tmp.uiOrder = 15f;
            tmp.AddAbility(AbilityID.multipleFireBalls);
            tmp.activeAIRecommendedMaxNrOfThis=1;
            tmp.oldSoundSet=SoundSet.kraken;
            tmp.recruitTokenPriceMultiplier=4;
                tmp.recruitCountInOverworld=1;
                tmp.canBeRangedFortGuardOverworld=1;
                tmp.AddArcheType(new TokenID[] { TokenID.addedHealth, TokenID.healthMultiplier });
                tmp.canBeAdjecentToStartCircle=0;
                tmp.isAdvancedOWRecruit=1;
                tmp.orderInIdleList=100;

        tmp = tt[25];
			tmp.name = "Necromancer";
			tmp.technicalName = "necromancer";

            tmp.sprite= necromancerSprite;
            tmp.spriteDead= necromancerDeadSprite;
            tmp.droppedWeaponSprites = necromancerDrops;
            tmp.deathEffectPrefab = princeDeathPrefab;
            tmp.hp = 350000;
			tmp.damage = 15000;

            tmp.isBuildableInMP = 0;

            tmp.movementRange = 5000;
            tmp.passiveIncomes[0]=10;
          	tmp.prices[0]=200;
     
            tmp.isUsedAsKingThingType=1;
            tmp.AddAbility(AbilityID.necromancy);
            tmp.AddAbility(AbilityID.lifeSteal);
            tmp.AddAbility(AbilityID.darkTeleport);
            tmp.weaponMaterial=WeaponMaterial.necromancer;
            tmp.orderInIdleList=0;

        tmp = tt[26];
			tmp.name = "Zombie";
			tmp.technicalName = "zombie";
			tmp.description= "A slow hand-to-hand fighter";
		    tmp.sprite= zombieSprite;
            tmp.droppedWeaponSprites = zombieDrops;
            tmp.hp = 80000;
            tmp.movementRange = 3000;
			tmp.damage = 20000;
			tmp.nrOfAttacks = 2;
			tmp.isBuildableInMP = 0;
			tmp.prices[0]=80;
			tmp.uiOrder = 1f;
            tmp.isSimpleMeleeUnit=1;

            tmp.immuneToLifeSteal = 1;
            tmp.despawnAfterBattleInWorld = 1;
            tmp.weaponMaterial=WeaponMaterial.flesh;
            tmp.orderInIdleList=250;

        tmp = tt[27];
			tmp.name = "Healing Fairy";
			tmp.technicalName = "healing_fairy";

            tmp.sprite= healingFairySprite;
            tmp.droppedWeaponSprites = healingFairyDrops;
                tmp.arrowFadeoutDuration=1;
            tmp.hp = 80000;
			tmp.damage = 10000;
			tmp.nrOfAttacks = 2;
			tmp.prices[0]= 110;
			tmp.movementRange = general.cellSize *7;
			tmp.uiOrder = 2f;
            tmp.AddAbility(AbilityID.lineHeal);
            tmp.AddAbility(AbilityID.bees);
            tmp.AddAbility(AbilityID.flyGhost);
            tmp.activeAIRecommendedMaxNrOfThis=0;
            tmp.recruitTokenPriceMultiplier=2;
                tmp.recruitCountInOverworld=2;
                tmp.weaponMaterial=WeaponMaterial.flesh;
                tmp.orderInIdleList=150;

        tmp = tt[28];
			tmp.name = "Sapling";
			tmp.technicalName = "seedling";
            tmp.sprite= seedlingSprite;
            tmp.spriteDead= seedlingDeadSprite;
            tmp.droppedWeaponSprites = seedlingDrops;
            tmp.movementRange = 6000;
			tmp.hp = 100000;
			tmp.damage = 20000;
			tmp.prices[0]=100;
			tmp.uiOrder = 0f;

            tmp.AddAbility(AbilityID.root);

            tmp.canBeMeleeCompanionToRangedGuard=1;
            tmp.spriteSpecialStanding= seedlingRootedSprite;
            tmp.shadowSpecialStanding=seedlingRootedShadowSprite;
            tmp.oldSoundSet=SoundSet.woodenBuilding;
            tmp.weaponMaterial=WeaponMaterial.sapling;
            tmp.armorMaterial=ArmorMaterial.wood;
            tmp.orderInIdleList=100;

        tmp = tt[29];
			tmp.name = "Wolf rider";
			tmp.technicalName = "wolf_rider";
            tmp.sprite= wolfRiderSprite;
            tmp.spriteDead= wolfRiderDeadSprite;
            tmp.droppedWeaponSprites = wolfRiderDrops;
            tmp.isMounted=1;
			tmp.hp = 120000;
			tmp.speed = 1400;
            tmp.movementRange = 8000;
			tmp.damage = 25000;
			tmp.nrOfAttacks = 2;
			tmp.prices[0]=110;
			tmp.uiOrder = 3.5f;
			tmp.AddAbility(AbilityID.poisonDart);
			tmp.AddAbility(AbilityID.healthPotion);
            tmp.AddAbility(AbilityID.pillage);

            tmp.recruitCountInOverworld=3;

            tmp.canBeMeleeCompanionToRangedGuard=1;
            tmp.weaponMaterial=WeaponMaterial.wolfRider;
            tmp.orderInIdleList=50;

        tmp = tt[30];
			tmp.name = "Goblin King";
			tmp.technicalName = "goblin_king";
            tmp.sprite= goblinKingSprite;

            tmp.deathEffectPrefab = princeDeathPrefab;
            tmp.hp = 550000;
			tmp.damage = 30000;
            tmp.isBuildableInMP = 0;
            tmp.movementRange = 5000;
            tmp.passiveIncomes[0]=10;
          	tmp.prices[0]=200;
     
            tmp.isUsedAsKingThingType=1;
            tmp.AddAbility(AbilityID.breakThrough);
            tmp.AddAbility(AbilityID.healthPotion);
            tmp.AddAbility(AbilityID.pillage);
            tmp.weaponMaterial=WeaponMaterial.largeSword;
            tmp.orderInIdleList=0;

        tmp = tt[31];
			tmp.name = "Trapper";
			tmp.technicalName = "trapper";
		    tmp.sprite= trapperSprite;
            tmp.spriteDead= trapperDeadSprite;
            tmp.droppedWeaponSprites = trapperDrops;
            tmp.hp = 90000;
            tmp.movementRange = 7000;
			tmp.damage = 20000;
			tmp.nrOfAttacks = 2;
			tmp.prices[0]=100;
			tmp.uiOrder = 19f;
            tmp.aiStartRecruitAllowed=0;
            tmp.cantBeWorldGuard=1;
            tmp.AddAbility(AbilityID.summonSpikeTrap);
            tmp.AddAbility(AbilityID.summonPoisonTrap);
            tmp.AddAbility(AbilityID.bloodlust);
            tmp.recruitTokenPriceMultiplier=2;
                tmp.isAdvancedOWRecruit=1;
                tmp.weaponMaterial=WeaponMaterial.spear;
                tmp.orderInIdleList=150;

        tmp = tt[32];
			tmp.name = "Alchemist";
			tmp.technicalName = "alchemist";
		    tmp.sprite= alchemistSprite;
            tmp.spriteDead= alchemistDeadSprite;
            tmp.droppedWeaponSprites = alchemistDrops;
            tmp.hp = 90000;
			tmp.damage = 10000;
			tmp.nrOfAttacks = 2;
			tmp.prices[0]=100;
			tmp.uiOrder = 16f;
            tmp.cantBeWorldGuard=1;
            tmp.AddAbility(AbilityID.invisibility);
            tmp.AddAbility(AbilityID.biggerBounty);
            tmp.AddAbility(AbilityID.upgradeMine);
            tmp.aiStartRecruitAllowed=0;
                tmp.isAdvancedOWRecruit=1;
                tmp.weaponMaterial=WeaponMaterial.flesh;
                tmp.orderInIdleList=200;

        tmp = tt[33];
			tmp.name = "Treasure";
			tmp.technicalName = "treasure";

            tmp.sprite= treasureSprite;
            tmp.hp = 5000;
			tmp.canAttack = 0;
			tmp.damage = 10000;
			tmp.nrOfAttacks = 3;
            tmp.isBuildableInMP = 0;
            tmp.movementRange = 1500;
            tmp.canMine = 0;
			tmp.loots[0]= 25;
            tmp.prices[0]=25;
            tmp.activeAIRecommendedMaxNrOfThis=0;
			tmp.uiOrder = 9f;
            tmp.isMobile = 0;
            tmp.oldSoundSet=SoundSet.woodenBuilding;
            tmp.naturalRegen = 0;
            tmp.isWall=1;
            // Treasure, Ammo bag, Spell Vault and both traps share hp 5000, ignoreProjectiles 1
            // and isWall 1. Only Treasure has a non-zero loot (25). The Ammo bag and Spell Vault
            // differ in what attackers gain: an ability-effect ID for the Ammo bag, a
            // castable-ability value for the Spell Vault.
            tmp.ignoreProjectiles=1;
            tmp.despawnAfterBattleInWorld = 1;

            tmp = tt[34];
			tmp.name = "Ammo bag";
			tmp.technicalName = "ammo_box";

			tmp.description= "Any creature can collect it to get extra casts for abilities.";

            tmp.sprite= ammoBoxSprite;
            tmp.hp = 5000;
			tmp.canAttack = 0;
			tmp.damage = 10000;
			tmp.nrOfAttacks = 3;
            tmp.isBuildableInMP = 0;
            tmp.movementRange = 1500;
            tmp.canMine = 0;
			tmp.loots[0]= 0;
            tmp.prices[0]=25;
            tmp.activeAIRecommendedMaxNrOfThis=0;
			tmp.uiOrder = 9f;
            tmp.isMobile = 0;
            tmp.oldSoundSet=SoundSet.woodenBuilding;
            tmp.naturalRegen = 0;
            tmp.isWall=1;
            tmp.ignoreProjectiles=1;
            tmp.attackersGainAbilityEffectID=50;
            tmp.alwaysForOwner=0;
            tmp.despawnAfterBattleInWorld = 1;

            tmp = tt[35];
            tmp.name = "Spell Vault";
            tmp.technicalName = "ability_stick";

            tmp.sprite= abilityStickSprite;
            tmp.hp = 5000;
			tmp.canAttack = 0;
			tmp.damage = 10000;
			tmp.nrOfAttacks = 3;
            tmp.isBuildableInMP = 0;
            tmp.movementRange = 1500;
            tmp.canMine = 0;
			tmp.loots[0]= 0;
            tmp.prices[0]=25;
            tmp.activeAIRecommendedMaxNrOfThis=0;
			tmp.uiOrder = 9f;
            tmp.isMobile = 0;
            tmp.oldSoundSet=SoundSet.woodenBuilding;
            tmp.naturalRegen = 0;
            tmp.isWall=1;
            tmp.ignoreProjectiles=1;
            tmp.attackersGainCastableAbility=10;
            tmp.alwaysForOwner=0;

            tmp = tt[36];
			tmp.name = "Spike traps";
			tmp.technicalName = "spike_trap";
			tmp.description= "An invisible one-use trap that damages any hostile units that walk into it.";

            tmp.sprite= spikeTrapSprite;
            tmp.hp = 5000;
			tmp.canAttack = 1;
			tmp.damage = 70000;

            tmp.nrOfAttacks = 1;
            tmp.isBuildableInMP = 0;
            tmp.movementRange = 1500;
            tmp.canMine = 0;

			tmp.loots[0]= 0;
            tmp.prices[0]=25;
            tmp.activeAIRecommendedMaxNrOfThis=0;
			tmp.uiOrder = 9f;
            tmp.isMobile = 0;
            tmp.oldSoundSet=SoundSet.woodenBuilding;
            tmp.naturalRegen = 0;
            tmp.isWall=1;
            tmp.ignoreProjectiles=1;
            // Spike traps and Poison trap start with the same effect ID 52. The Poison trap
            // additionally carries the poisonTrapPoison ability and deals 20000 damage instead of
            // 70000.
            tmp.startAbilityEffectID=52;
            tmp.weaponMaterial=WeaponMaterial.spear;

            tmp = tt[37];
			tmp.name = "Poison trap";
			tmp.technicalName = "poison_trap";

			tmp.description= "An invisible one-use trap that poisons any hostile units that walk into it.";

            tmp.sprite= poisonTrapSprite;
            tmp.hp = 5000;
			tmp.canAttack = 1;
			tmp.damage = 20000;

            tmp.nrOfAttacks = 1;
            tmp.isBuildableInMP = 0;
            tmp.movementRange = 1500;
            tmp.canMine = 0;

			tmp.loots[0]= 0;
            tmp.prices[0]=25;
            tmp.activeAIRecommendedMaxNrOfThis=0;
			tmp.uiOrder = 9f;
            tmp.isMobile = 0;
            tmp.oldSoundSet=SoundSet.woodenBuilding;
            tmp.naturalRegen = 0;
            tmp.isWall=1;
            tmp.ignoreProjectiles=1;
            tmp.AddAbility(AbilityID.poisonTrapPoison);
            tmp.startAbilityEffectID=52;
            tmp.weaponMaterial=WeaponMaterial.spear;

            tmp = tt[38];
			tmp.name = "Golem";
			tmp.technicalName = "golem";
		    tmp.sprite= golemSprite;
            tmp.spriteDead= golemDeadSprite;
            tmp.droppedWeaponSprites = golemDrops;
            tmp.hp = 140000;
            tmp.startingHPFactor = 300;
            // Integer arithmetic multiplies before dividing, so fractional cells are truncated,
            // not rounded. For example, cellSize 1000 gives 1600, and cellSize 1005 gives 16080 /
            // 10 = 1608.
            tmp.movementRange = general.cellSize * 16 / 10;
			tmp.damage = 60000;
			tmp.nrOfAttacks = 1;
			tmp.prices[0]=65;
			tmp.uiOrder = 17f;
            tmp.isSimpleMeleeUnit=0;
            tmp.activeAIRecommendedMaxNrOfThis=1;
            tmp.recruitCountInOverworld=6;
                tmp.startAbilityEffectID=65;
                tmp.weaponMaterial=WeaponMaterial.hammer;
                tmp.orderInIdleList=250;

            tmp = tt[39];
			tmp.name = "Lizard Mage";
			tmp.technicalName = "lizard_wizard";
		    tmp.sprite= lizardSprite;
            tmp.spriteDead= lizardDeadSprite;
            tmp.droppedWeaponSprites = lizardDrops;
            tmp.hp = 80000;
			tmp.damage = 10000;
			tmp.nrOfAttacks = 2;
			tmp.prices[0]=110;
			tmp.uiOrder = 17f;
            tmp.cantBeWorldGuard=1;
            tmp.AddAbility(AbilityID.aoeHeal);
            tmp.AddAbility(AbilityID.waterBlast);
            tmp.aiStartRecruitAllowed=0;
            tmp.recruitTokenPriceMultiplier=2;
                tmp.recruitCountInOverworld=2;
                tmp.weaponMaterial=WeaponMaterial.flesh;
                tmp.orderInIdleList=200;

            tmp = tt[40];
			tmp.name = "Troll";
			tmp.technicalName = "rock_troll";
		    tmp.sprite= trollSprite;
            tmp.spriteDead= trollDeadSprite;
            tmp.droppedWeaponSprites = trollDrops;
            tmp.hp = 130000;
            tmp.movementRange = 5000;
			tmp.damage = 50000;
			tmp.nrOfAttacks = 1;
            tmp.naturalRegen = 15000;
			tmp.prices[0]=130;
			tmp.uiOrder = 18f;
            tmp.AddAbility(AbilityID.shootTroll);
            tmp.AddAbility(AbilityID.giveHealth);
            tmp.aiStartRecruitAllowed=1;
            tmp.activeAIRecommendedMaxNrOfThis=2;
            tmp.oldSoundSet=SoundSet.kraken;
            tmp.recruitTokenPriceMultiplier=2;
                tmp.isAdvancedOWRecruit=1;
                tmp.weaponMaterial=WeaponMaterial.hammer;
                tmp.orderInIdleList=100;

            tmp = tt[41];
			tmp.name = "Pumpkin Necromancer";
			tmp.technicalName = "pumpkin_necromancer";
		    tmp.sprite= pumpkinNecromancerSprite;
            tmp.spriteDead= pumpkinNecromancerDeadSprite;
            tmp.droppedWeaponSprites = pumpkinNecromancerDrops;
            tmp.hp = 100000;
			tmp.damage = 10000;
			tmp.nrOfAttacks = 1;
			tmp.prices[0]=200;
			tmp.uiOrder = 31f;
            tmp.AddAbility(AbilityID.summonPumpkinMan);
            tmp.AddAbility(AbilityID.shootPumpkinNecromancer);
            tmp.recruitTokenPriceMultiplier=4;
                tmp.recruitCountInOverworld=1;
                tmp.AddArcheType(new TokenID[] { TokenID.addedHealth, TokenID.healthMultiplier });
                tmp.canBeAdjecentToStartCircle=0;
                tmp.isAdvancedOWRecruit=1;
                tmp.weaponMaterial=WeaponMaterial.hammer;
                tmp.orderInIdleList=150;

            tmp = tt[42];
			tmp.name = "Pumpkin Man";
			tmp.technicalName = "pumpkin_man";
			tmp.description= "A hand-to-hand fighter that can give health to allies.";

            tmp.sprite= pumpkinManSprite;
            tmp.spriteDead= pumpkinManDeadSprite;
            tmp.droppedWeaponSprites = pumpkinManDrops;
            tmp.hp = 90000;
            tmp.movementRange = 4000;
			tmp.damage = 30000;
			tmp.nrOfAttacks = 2;
			tmp.prices[0]=90;
			tmp.uiOrder = 1f;
            tmp.unSpawnDelay = 8;
            tmp.isBuildableInMP = 0;
            tmp.isSimpleMeleeUnit=1;
            tmp.activeAIRecommendedMaxNrOfThis=0;
            tmp.AddAbility(AbilityID.giveHealth);
            tmp.AddArcheType(new TokenID[] { TokenID.despawnSlower, TokenID.addedMeleeDamage});
            tmp.weaponMaterial=WeaponMaterial.hammer;
            tmp.orderInIdleList=100;

            tmp = tt[43];
            tmp.name = "Stone Wall";
            tmp.technicalName = "stone_wall";
            tmp.sprite = stoneWallSprite;
            // The hp of one billion still fits in a C# int, whose maximum is about 2.147 billion.
            // unSpawnDelay -1 keeps the Stone Wall on the unSpawnDelay <= 0 side of the check in
            // PostProcess.
            tmp.hp = 1000000000;
			tmp.canAttack = 0;
			tmp.damage = 10000;
			tmp.nrOfAttacks = 3;
            tmp.isBuildableInMP = 1;
            tmp.movementRange = 1500;
            tmp.canMine = 0;
            tmp.prices[0]=1;
            tmp.activeAIRecommendedMaxNrOfThis=0;
			tmp.uiOrder = 0f;
            tmp.isMobile = 0;
            tmp.unSpawnDelay = -1;
            tmp.oldSoundSet=SoundSet.woodenBuilding;
            tmp.naturalRegen = 0;
            tmp.isWall=1;
            tmp.aiConsidersItIndestructible=1;
            tmp.shadowPivot = new Vector2(0.5f, 0.3f);
            tmp.recruitCountInOverworld=1;
                tmp.cantHaveRecruitToken = 1;
                tmp.isBuildableInMP = 0;
                tmp.despawnAfterBattleInWorld = 1;
                tmp.wallSpriteStyle=WallSpriteStyle.stone_wall;

            // PostProcess must run after every entry is filled, because it reads flags, prices and
            // abilities from all of them together.
            PostProcess();
        
        }

        /// <summary>
        /// The loop variable tt shadows the tt field; both refer to mg.thingTypes, so the loop
        /// visits exactly the list Define just filled. Because the four circle-guard lists are
        /// cleared first, calling PostProcess again rebuilds them without duplicates. The
        /// summonedByBaseThingTypes, archetype and startRecruitUnlockable edits inside the loop are
        /// not reset, so those do accumulate or repeat on a second call.
        /// </summary>
        void PostProcess()
        {
            mg.circleGuards.Clear();
            mg.circleGuardsAdjecentToStartNonBasic.Clear();
            mg.circleGuardsBasicMelee.Clear();
            mg.circleGuardsRanged.Clear();

            foreach (ThingType tt in mg.thingTypes)
            {
                
                if(tt.isSnakeHead>0)
                {
                    tt.disabledInOverWorldGameModes = 1;
                }
                // This catches any type whose first-resource price is still 0, for example one
                // appended to mg.thingTypes outside Define. It raises the price to 1 and logs it,
                // so no type is free.
                if(tt.prices[0]==0)
                {
                    tt.prices[0]=1;
                    Debug.Log(tt.technicalName+" price 0, changed to 1");
                }
                    
                // A type becomes a circle guard only if all eight conditions hold: it can attack,
                // has no positive unSpawnDelay, is mobile, is buildable in MP, is neither snake
                // head nor body, has an AI recommended max above 0, and is not barred as a world
                // guard. The Caravan (cantBeWorldGuard 1) and the Snake head fail, as do all walls
                // (isMobile 0).
                if (tt.canAttack > 0 && tt.unSpawnDelay <= 0 && tt.isMobile > 0 && tt.isBuildableInMP > 0 && tt.isSnakeBody <= 0 && tt.isSnakeHead <= 0 && tt.activeAIRecommendedMaxNrOfThis > 0 && tt.cantBeWorldGuard<=0)
                {
                    mg.circleGuards.Add(tt);
                    // The three sub-lists are filled only from types that already passed the main
                    // test, so each is a subset of mg.circleGuards. A single type can appear in
                    // several of them; a simple melee unit that is also ranged-fort-capable would
                    // be in both.
                    if (tt.canBeAdjecentToStartCircle > 0)
                    {
                        mg.circleGuardsAdjecentToStartNonBasic.Add(tt);
                    }
                    if (tt.isSimpleMeleeUnit > 0)
                    {
                        mg.circleGuardsBasicMelee.Add(tt);
                    }
                    if (tt.canBeRangedFortGuardOverworld > 0)
                    {
                        mg.circleGuardsRanged.Add(tt);
                    }
                }

                foreach (Ability a in tt.abilities)
                {
                    // An ability's summonBaseThingTypeID is cast to int and used directly as a
                    // list index. ID 0 is treated as "no summon", so index 0 (Prince) can never be
                    // registered this way. The index must lie inside mg.thingTypes and match list
                    // position, which holds right after Define fills the list in ID order.
                    if (a.summonBaseThingTypeID != 0)
                    {
                        ThingType refTT = mg.thingTypes[(int)a.summonBaseThingTypeID];
                        if (refTT != null)
                        {
                            refTT.summonedByBaseThingTypes.Add(tt);
                        }

                    }
                }

                if(tt.unlockRequirements.Count>1)
                {
                    Debug.LogError("Multiple unlock requirements had not been implemented");
                }

                // Three default archetype pairs are added only when a type's archetype list is
                // empty after Define. Entries given their own AddArcheType call, such as the Guard
                // or Archer, keep only those. Entries with no call, such as the Knight or Goblin,
                // get these three, if AddArcheType is what fills that list.
                if(tt.thingTypeArchetypes.Count<=0)
                {
                    tt.AddArcheType(new TokenID[] { TokenID.addedHealth, TokenID.addedMeleeDamage});
                    tt.AddArcheType(new TokenID[] { TokenID.addedHealth, TokenID.damageMultiplier});
                    tt.AddArcheType(new TokenID[] { TokenID.healthMultiplier, TokenID.addedMeleeDamage});
                }

                // -1 here means the value was never set. None of the Define entries assign -1;
                // those that set 1 explicitly bypass this step. A type that is still -1 becomes 1
                // if it has a positive unSpawnDelay or is immobile, and otherwise stays at -1.
                if(tt.despawnAfterBattleInWorld==-1)
                {
                    if(tt.unSpawnDelay>0 || tt.isMobile<=0)
                    {
                        tt.despawnAfterBattleInWorld=1;
                    }
                }

                if(tt.recruitTokenPriceMultiplier>2)
                {
                    tt.canBeWorldStartRecruit = 0;
                }

                // startRecruitUnlockable is dereferenced without a null check here, so every type
                // must already have one when PostProcess runs. UpdateThingTypeTexts, by contrast,
                // checks for null first.
                tt.startRecruitUnlockable.technicalName=tt.technicalName;

            }
        }
        /// <summary>
        /// Immobile types get a fixed baseAIValue of 1. Mobile types are passed to the world
        /// manager with no tokens (null), and the shown code does not store that call's result
        /// here. general.worldManager must therefore be set before this runs.
        /// </summary>
        public void CalcAllThingTypeAIValues()
        {
            foreach(ThingType tmp in mg.thingTypes)
            {
                if(tmp.isMobile<=0)
                {
                    tmp.baseAIValue=1;
                }
                else
                {
                    general.worldManager.CalcThingTypeStrengthWithTokens(tmp, null);
                }
            }
        }

        /// <summary>
        /// The sprite list is indexed by each type's id, not by list position, so it stays correct
        /// even after RemoveNonBaseThingTypes shifts entries. For example, with 40 sprites, ids 40
        /// to 43 log "Add sprite" and keep the sprite set in Define. A null slot also keeps the
        /// Define sprite and logs an error.
        /// </summary>
        public void LinkSprites()
        {
            foreach(ThingType tt in mg.thingTypes)
            {
                if(tt.id<referenceHolderManually.thingTypeBaseSprites.Count)
                {
                    if(referenceHolderManually.thingTypeBaseSprites[tt.id] != null)
                    {
                        tt.sprite=referenceHolderManually.thingTypeBaseSprites[tt.id];
                    }
                    else
                    {
                        Debug.LogError(tt.technicalName + " sprite at referenceHolderManually is null at " + tt.id);
                    }
                }
                else
                {
                    Debug.LogError("Add sprite to referenceHolderManually at "+tt.id+" for "+ tt.technicalName);
                }

            }            

        }

        /// <summary>
        /// The loop walks backwards so that RemoveAt only shifts entries already checked. Going
        /// forwards, removing index 5 would move index 6 into slot 5, and the next step (index 6)
        /// would skip it. After this runs, list positions no longer equal type ids for anything
        /// past the first removed entry.
        /// </summary>
        public void RemoveNonBaseThingTypes()
        {
            for (int i = mg.thingTypes.Count - 1; i >= 0; i--)
            {
                if(mg.thingTypes[i].isBaseThingType<=0)
                {
                    mg.thingTypes.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// This resets from scratch on every call: any type with at least one unlock requirement
        /// (among Define's entries, only Snake Body) is marked locked, and all others are marked
        /// unlocked. Progress stored only in localPlayerHasUnlockedThis is therefore overwritten.
        /// </summary>
        public void RefreshLocalPlayerLockedThingtypes()
        {
            foreach (ThingType stt in mg.thingTypes)
            {
                if(stt.unlockRequirements.Count>0)
                {
                    stt.localPlayerHasUnlockedThis=0;
                }
                else
                {
                    stt.localPlayerHasUnlockedThis=1;
                }

            }
        }

        /// <summary>
        /// Returns the first qualifying melee companion, or null when the race's recruit list has
        /// none, so callers must handle null.
        /// </summary>
        public ThingType GetMeleeCompanionForRangedUnit(ThingType rangedUnit)
        {
            // The raceID is clamped into the valid range instead of throwing. For example, with 5
            // races, raceID 9 uses race 4 and -1 uses race 0. The list is copied so the shuffle
            // below does not reorder the race's own recruitList.
            List<ThingType> tmpTTs = new List<ThingType>(mg.races[Mathf.Clamp((int)rangedUnit.raceID, 0, mg.races.Count - 1)].recruitList);
            // The comparer compares two fresh random values, so the order of the copy changes from
            // call to call. That makes the first qualifying unit, and so the returned companion,
            // vary.
            tmpTTs.Sort((s1, s2) => UnityEngine.Random.value.CompareTo(UnityEngine.Random.value));
            foreach (ThingType stt in tmpTTs)
            {
                // A companion must both be allowed as a world guard and be flagged as a melee
                // companion. In Define, the Knight, Spearman, Orc warrior, Sapling and Wolf rider
                // set the companion flag, and none of them sets cantBeWorldGuard.
                if (stt.cantBeWorldGuard <= 0 && stt.canBeMeleeCompanionToRangedGuard > 0)
                {
                    return stt;
                }
            }
            return null;
        }

        /// <summary>
        /// Sets every type's temporary sort key back to 0, so a later sort that fills tempSortValue
        /// starts from a clean state.
        /// </summary>
        public void ResetTempSortValues()
        {
            foreach(ThingType stt in mg.thingTypes)
            {
                stt.tempSortValue=0;
            }
        }
        /// <summary>
        /// Only base types are refreshed, and only when they have a startRecruitUnlockable. This
        /// relies on isBaseThingType being set, the same flag RemoveNonBaseThingTypes uses to
        /// decide what to keep.
        /// </summary>
        public void UpdateThingTypeTexts()
        {
            foreach (ThingType stt in mg.thingTypes)
            {
                if (stt.isBaseThingType > 0)
                {
                    if(stt.startRecruitUnlockable!=null)
                    {
                        stt.startRecruitUnlockable.RefreshUnlockDescription();
                    }
                }
            }
        }
    }
