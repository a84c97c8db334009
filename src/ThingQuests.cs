using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts a thing's spawn and death towards the local player's started quests. Only things of an
/// overworld battle that the local player fights count, so AI-only battles and world
/// generation do not.
/// </summary>
public class ThingQuests : MonoBehaviour
{
	General general;
	Thing thing;

	public void InitForWorld(General general)
	{
		this.general = general;
		thing = GetComponent<Thing>();
	}

	public void CheckOnSpawn()
	{
		if (CountsInBattle() > 0 && thing.player == general.locallyControlledPlayer)
		{
			Progress(QuestObjectiveCategory.spawnAnyThing);
		}
	}

	public void CheckOnDeath()
	{
		Player lp = general.locallyControlledPlayer;
		if (CountsInBattle() > 0 && thing.player != lp && lp.diplomacy[thing.player.id] <= 0)
		{
			Progress(QuestObjectiveCategory.killAnyThing);
			Progress(QuestObjectiveCategory.killThingTypes);
		}
	}

	int CountsInBattle()
	{
		if (general == null || thing == null || thing.player == null || general.locallyControlledPlayer == null)
		{
			return 0;
		}
		WorldBattle b = general.manageMatch.worldBattle;
		return b != null && b.players.Contains(general.locallyControlledPlayer) ? 1 : 0;
	}

	void Progress(QuestObjectiveCategory category)
	{
		// A copy, because a completed quest may change the list while it pays out.
		foreach (Quest q in new List<Quest>(general.locallyControlledPlayer.questList.quests))
		{
			if (q.started <= 0 || q.finished > 0)
			{
				continue;
			}
			foreach (QuestObjective qo in q.questObjectives)
			{
				if (qo.completed <= 0 && qo.questObjectiveCategory == category
					&& (category != QuestObjectiveCategory.killThingTypes || qo.thingType == thing.thingType))
				{
					qo.AddAmountDone(1);
				}
			}
		}
	}
}
