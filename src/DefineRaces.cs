using System.Collections.Generic;
using UnityEngine;

public class DefineRaces : MonoBehaviour
{
	/// <summary>
	/// Indexed by race id, like RaceID.
	/// </summary>
	public List<Sprite> spritesSmall = new List<Sprite>();
	public List<Sprite> chooseRaceBackgrounds = new List<Sprite>();

	ManageContent mg;

	/// <summary>
	/// One race per playable RaceID, in that order, each led by one of the three king types. Needs
	/// thing types; recruits also get their raceID set, which GetMeleeCompanionForRangedUnit reads.
	/// Each recruitable type is in one list: DefineTokenTypes has one recruit token slot per type.
	/// </summary>
	public void Define()
	{
		mg = GetComponent<ManageContent>();
		Add(RaceID.human, "Human", "Leads knights, archers and siege engines.", ThingID.prince, new ThingID[] {
			ThingID.guard, ThingID.knight, ThingID.spearman, ThingID.healer, ThingID.archer, ThingID.caravan,
			ThingID.chariotHorse, ThingID.catapult, ThingID.trapper, ThingID.alchemist, ThingID.wall });
		Add(RaceID.orc, "Orc", "Leads goblins, beasts and brutes.", ThingID.goblinKing, new ThingID[] {
			ThingID.hugeGoblin3, ThingID.goblin, ThingID.wolfRider, ThingID.spider, ThingID.sandWitch,
			ThingID.troll, ThingID.lizard, ThingID.golem, ThingID.dragon });
		Add(RaceID.wizard, "Wizard", "Leads spellcasters and summoned creatures.", ThingID.necromancer, new ThingID[] {
			ThingID.wizardScholar, ThingID.warWitch, ThingID.ghost, ThingID.healingFairy, ThingID.seedling,
			ThingID.snakeHead, ThingID.pumpkinNecromancer });
	}

	void Add(RaceID id, string name, string description, ThingID king, ThingID[] recruits)
	{
		Race r = new Race((int)id);
		r.name = name;
		r.technicalName = id.ToString();
		r.description = description;
		r.recommendedForAI = 1;
		r.unLockable = new UnLockable(r.technicalName, 0);
		if (r.id < spritesSmall.Count)
		{
			r.spriteSmall = spritesSmall[r.id];
		}
		if (r.id < chooseRaceBackgrounds.Count)
		{
			r.chooseRaceBackground = chooseRaceBackgrounds[r.id];
		}
		ThingType kingType = mg.thingTypes[(int)king];
		kingType.raceID = id;
		r.AddStartThings(new ThingPack(kingType, 1, 1));
		foreach (ThingID t in recruits)
		{
			mg.thingTypes[(int)t].raceID = id;
			r.Recruit(t);
		}
		mg.races.Add(r);
	}

	/// <summary>
	/// Runs once the phrases exist: the perk line names the leader the race starts with.
	/// </summary>
	public void UpdateRaceTexts()
	{
		Dictionary<string, string> dict = GetComponent<LocalizationManager>().dictionary;
		foreach (Race r in mg.races)
		{
			if (r.startThings.Count > 0 && dict.ContainsKey("leaders_general_starts_with"))
			{
				r.perkDescription = dict["leaders_general_starts_with"] + ": " + r.startThings[0].thingType.name;
			}
		}
	}
}
