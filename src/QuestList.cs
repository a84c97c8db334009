/*
 * Holds a named list of quests for a giver, either its active list or its rejected list.
 * TryAddQuest refuses null quests, duplicates, and quests without objectives unless they are
 * loading placeholders. Loading happens in one of two ways. LoadDataCreatingNewQuests builds new
 * quests through the quest manager. LoadDataSeekingReferences links quests that already exist on
 * the givers. QuestListData saves the list as an array of QuestData.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestList
{
	public string techName;
	public List<Quest> quests = new List<Quest>();
	General general;

	public QuestList(string techName, General general)
	{
		this.techName = techName;
		this.general = general;
	}

	public void TryAddQuest(Quest q, int isLoadingPlaceHolder)
	{
		if (q == null)
		{
			Debug.LogError("AddQuest: Quest null");
			return;
		}
		if (isLoadingPlaceHolder <= 0)
		{
			if (q.questObjectives.Count <= 0)
			{
				// Only the editor logs the error, but the quest is refused in every build.
				if (Application.isEditor)
				{
					Debug.LogError("AddQuest: Quest.objectivecount <= 0, will not add");
				}
				return;
			}
		}

		if (!quests.Contains(q))
		{
			quests.Add(q);
		}
		else
		{
			Debug.LogError("Quest " + q.ToStringCustom() + " already in questlist: " + techName);
		}
	}

	public void RemoveQuest(Quest q)
	{
		if (quests.Contains(q))
		{
			quests.Remove(q);
		}
		else
		{
			Debug.LogError("RemoQuest: Quest " + q.ToStringCustom() + " not found in questlist: " + techName);
		}
	}

	public void LoadDataCreatingNewQuests(QuestListData d, QuestGiver questGiver)
	{
		techName = d.techName;
		// Each saved quest becomes a placeholder made by the quest manager for this giver and
		// list, then is filled by Quest.LoadData.
		quests.Clear();
		for (int i = 0; i < d.questDatas.Length; i++)
		{
			Quest q = general.questManager.CreateQuestPlaceHolder(questGiver, this);
			q.LoadData(d.questDatas[i]);
		}
	}

	///Seeks the questusing its id from QuestManager > QuestGivers' quests.
	public void LoadDataSeekingReferences(QuestListData d)
	{
		// Quests are found by id rather than created, so the givers' quests must be loaded first.
		// Ids that are not found are logged and skipped.
		quests.Clear();
		for (int i = 0; i < d.questDatas.Length; i++)
		{
			int id = d.questDatas[i].id;
			Quest q = general.questManager.FindQuestByIdFromQuestGivers(id);
			if (q != null)
			{
				quests.Add(q);
			}
			else
			{
				Debug.LogError("LoadDataSeekingReferences: quest not found with id: " + id);
			}
		}
	}

	/// <summary>
	/// Counts quests the player could still take on: not started, not finished, and not blocked by
	/// reputation.
	/// </summary>
	public int GetApplicableNonStartedQuestCount()
	{
		int r = 0;
		foreach (Quest q in quests)
		{
			if (q.started <= 0)
			{
				if (q.finished <= 0)
				{
					if (q.PlayerLacksReputationForThis() <= 0)
					{
						r++;
					}
				}
			}
		}
		return r;
	}

	public string ToStringCustom()
	{
		string s = techName + "(" + quests.Count + ")\n";
		foreach (Quest q in quests)
		{
			s += q.ToStringCustom() + "\n";
		}
		return s;
	}
}

[System.Serializable]
public class QuestListData
{
	public string techName;
	public QuestData[] questDatas;

	public QuestListData(QuestList ql)
	{

		techName = ql.techName;
		questDatas = new QuestData[ql.quests.Count];

		for (int i = 0; i < ql.quests.Count; i++)
		{
			questDatas[i] = new QuestData(ql.quests[i]);
		}
	}
}
