/*
 * Manages one quest giver: its reputation with the player, its lock and dead flags, its active and
 * rejected quest lists, the world circle and area it spawns in, and its remaining power uses. The
 * constructor claims the spawn circle and fills powerUsesRemaining in the order of the content's
 * power types. Turn and unlock hooks ask the quest manager to top the quest list up to
 * numberOfRegularQuests. QuestGiverData stores the giver by ids, with -1 meaning none. LoadData
 * resolves those ids again and rebuilds the quest lists with new quests.
 */
using UnityEngine;

public class QuestGiver
{
	public int id;
	public string technicalName;
	public QuestGiverType questGiverType;
	public QGNames qGNames;
	public int playerReputation;
	public int locked;
	public QuestList questList;
	public QuestList rejectedQuests;
	public WorldCircle spawnCircle;
	public Area spawnArea;
	public int dead;

	/// <summary>
	/// Holds one entry per content power type, in the order of manageContent.powerTypes. Types this
	/// giver does not have get 0, and the others get their maxUses.
	/// </summary>
	public System.Collections.Generic.List<int> powerUsesRemaining = new System.Collections.Generic.List<int>();

	public Player player;

	public TokenMarket tokenMarket;

	General general;

	public QuestGiver
	(int id, QuestGiverType questGiverType, QGNames qGNames, WorldCircle spawnCircle, Area spawnArea, Player player,
		General general
	)
	{
		this.id = id;
		this.questGiverType = questGiverType;
		this.qGNames = qGNames;
		this.spawnCircle = spawnCircle;
		this.spawnArea = spawnArea;
		this.player = player;
		this.general = general;
		if (this.player == null && general.saving.loadingIsInProgress <= 0)
		{
			Debug.LogError(technicalName + " " + id + " create questgiver: player null");
		}

		technicalName = questGiverType.technicalName + "_" + id;
		// A new giver starts locked with reputation 1; UnLock is what first fills its quest list.
		playerReputation = 1;
		locked = 1;
		questList = new QuestList(technicalName, general);
		rejectedQuests = new QuestList(technicalName + "_rej", general);


		if (spawnCircle != null)
		{
			// A circle already held by another giver keeps that giver; only an error is logged.
			if (spawnCircle.spawnQuestGiver == null)
			{
				spawnCircle.SetQuestGiver(this);
			}
			else
			{
				Debug.LogError(technicalName + ": spawncircle already taken by another questgiver " + spawnCircle.spawnQuestGiver.technicalName);
			}
		}
		else
		{
			Debug.LogError("Questgiver spawncircle null!");
		}

		foreach(PowerType pwTy in general.manageContent.powerTypes)
		{
			if (questGiverType.powerTypes.Contains(pwTy))
			{
				powerUsesRemaining.Add(pwTy.maxUses);
			}
			else
			{
				powerUsesRemaining.Add(0);
			}
		}
	}

	/// <summary>
	/// Entries are looked up by pw.id, so this relies on power type ids matching their position in
	/// powerTypes. A null power type or an id past the end gives 0.
	/// </summary>
	public int GetRemainingPowerUsesFor(PowerType pw)
	{
		if (pw != null && pw.id < powerUsesRemaining.Count)
		{
			return powerUsesRemaining[pw.id];
		}
		return 0;
	}

	public void TrySpendPowerUses(PowerType pw)
	{
		// maxUses -1 leaves the count unchanged, so unlimited powers are never spent.
		if (pw != null && pw.maxUses != -1 && pw.id < powerUsesRemaining.Count)
		{
			powerUsesRemaining[pw.id]--;
		}
	}

	public void RejectQuest(Quest q)
	{
		// Only quests in the active list are moved. TryAddQuest is called with 0, so a quest
		// without objectives is dropped rather than kept as rejected.
		if (questList.quests.Contains(q))
		{
			questList.quests.Remove(q);
			rejectedQuests.TryAddQuest(q, 0);
			q.FreeAllObjectivesCircles();
		}		
	}

	public void UnLock()
	{
		locked = 0;

		// Asks for the shortfall only. Example: with numberOfRegularQuests 3 and one quest held,
		// it asks for 2 more.
		general.questManager.GenerateRegularQuests(this, general.questManager.numberOfRegularQuests - questList.quests.Count);
	}

	public void CheckToCreateMoreQuestsOnNewTurn()
	{
		if (dead > 0)
		{
			return;
		}
		// New quests are not generated for givers whose spawn area is a goal area. A null spawn
		// area still gets them.
		if (spawnArea == null || spawnArea.isGoalArea <= 0)
		{
			general.questManager.GenerateRegularQuests(this, general.questManager.numberOfRegularQuests - questList.quests.Count);
		}
	}

	public void MarkDead()
	{
		dead = 1;
		string s = general.localizationManager.RTags1(general.localizationManager.dictionary["quests_killed_questgiver"], qGNames.name);
		general.manageUI.ShowToast(s, new Vector3(0, -200f));
		general.questManager.CheckToRejectQuestBecauseGiverDied(this);
		general.locallyControlledPlayer.worldStats.questgiversSlain++;

		// The giver's own quests keep their list entries, but their objectives release their world
		// circles.
		foreach (Quest q in questList.quests)
		{
			q.FreeAllObjectivesCircles();
		}
	}

	public void LoadData(QuestGiverData d)
	{
		id = d.id;
		technicalName = d.technicalName;
		// A saved type id past the end is clamped. Example: id 7 with five types loads type index
		// 4.
		questGiverType = general.manageContent.questGiverTypes[Mathf.Clamp(d.questGiverTypeId, 0, general.manageContent.questGiverTypes.Count - 1)];
		playerReputation = d.playerReputation;
		locked = d.locked;
		dead = d.dead;

		// If the saved name id is -1 or out of range, the name given by the constructor stays.
		if (d.qGNameID > -1 && d.qGNameID < questGiverType.qGNames.Count)
		{
			qGNames = questGiverType.qGNames[d.qGNameID];
		}

		questList.LoadDataCreatingNewQuests(d.questList, this);
		rejectedQuests.LoadDataCreatingNewQuests(d.rejectedQuestList, this);

		spawnCircle = general.worldManager.GetCircleWithId(d.spawnCircleID);
		if (spawnCircle != null)
		{
			spawnCircle.SetQuestGiver(this);
			spawnCircle.RefreshCircleBadgeContentDontCreateNew();
		}
		else
		{
			Debug.LogError(technicalName + " load: spawncircle not found with CircleId: " + d.spawnCircleID);
		}

		spawnArea = general.worldManager.GetAreaWithId(d.spawnAreaID);
		if (spawnArea == null)
		{
			Debug.LogError(technicalName + " load: spawnareanot found with : " + d.spawnAreaID);
		}

		if (d.playerID >= 0 && d.playerID < general.players.Count)
		{
			player = general.players[d.playerID];
		}
		else
		{
			Debug.LogError("Load questgiver: playerid out of range: " + d.playerID);
		}

		// A saved id of -1 or one out of range leaves tokenMarket unchanged without logging.
		if (d.tokenMarketID >= 0 && d.tokenMarketID < general.manageTokenMarket.tokenMarkets.Count)
		{
			TokenMarket tm = general.manageTokenMarket.tokenMarkets[d.tokenMarketID];
			if (tm != null)
			{
				tokenMarket = tm;
			}
			else
			{
				Debug.LogError(id + " " + technicalName + ": Load questgiver: tokenMarket null! d.tokenmarketid = " + d.tokenMarketID);
			}
		}

		if (d.powerUsesRemaining != null)
		{
			// Only the overlapping part is copied. Example: four saved values with six power types
			// now overwrite the first four, and the last two keep their constructor values.
			for (int i = 0; i < Mathf.Min(d.powerUsesRemaining.Count, powerUsesRemaining.Count); i++)
			{
				powerUsesRemaining[i] = d.powerUsesRemaining[i];
			}
		}

	}

	/// <summary>
	/// Unlike RejectQuest, the quest is dropped entirely, cleared from the quest UI's selection,
	/// and replaced by one newly generated quest.
	/// </summary>
	public void RemoveQuestWithoutReject(Quest q)
	{
		q.FreeAllObjectivesCircles();
		questList.RemoveQuest(q);
		if (general.questUI.selectedQuest == q)
		{
			general.questUI.selectedQuest = null;
		}
		general.questManager.GenerateRegularQuests(this, 1);
	}

	/// <summary>
	/// Reputation is clamped only from above by higherCap, which defaults to int.MaxValue.
	/// </summary>
	public void ChangePlayerRep(int change, int higherCap = 2147483647)
	{
		playerReputation = Mathf.Clamp(playerReputation + change, int.MinValue, higherCap);
	}
}

[System.Serializable]
public class QuestGiverData
{
	public int id;
	public string technicalName;
	public int qGNameID;
	public int questGiverTypeId;
	public int playerReputation;
	public int locked;
	public QuestListData questList;
	public QuestListData rejectedQuestList;
	public int spawnCircleID;
	public int spawnAreaID;
	public int playerID;
	public int tokenMarketID;
	public int dead;
	public System.Collections.Generic.List<int> powerUsesRemaining = new System.Collections.Generic.List<int>();

	public QuestGiverData(QuestGiver qg)
	{
		id = qg.id;
		technicalName = qg.technicalName;

		// -1 marks a missing name, as it does for missing circle, area, player and market ids
		// below.
		qGNameID = -1;
		if (qg.qGNames != null)
		{
			qGNameID = qg.qGNames.id;
		}

		questGiverTypeId = qg.questGiverType.id;
		playerReputation = qg.playerReputation;
		locked = qg.locked;
		dead = qg.dead;
		questList = new QuestListData(qg.questList);
		rejectedQuestList = new QuestListData(qg.rejectedQuests);
		if (qg.spawnCircle != null)
		{
			spawnCircleID = qg.spawnCircle.permaID;
		}
		else
		{
			spawnCircleID = -1;
		}
		if (qg.spawnArea != null)
		{
			spawnAreaID = qg.spawnArea.id;
		}
		else
		{
			spawnAreaID = -1;
		}

		if (qg.player != null)
		{
			playerID = qg.player.id;
		}
		else
		{
			playerID = -1;
		}
		if (qg.tokenMarket != null)
		{
			tokenMarketID = qg.tokenMarket.id;
		}
		else
		{
			tokenMarketID = -1;
		}
		powerUsesRemaining.AddRange(qg.powerUsesRemaining);
	}
}
