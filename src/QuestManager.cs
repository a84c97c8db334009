/*
 * Builds and tracks the quest givers and quests of a turn-based Unity map game. Init caches
 * sibling components and tuning values and must run first. NewGame resets name rotation and spawn
 * counts, GenerateQuestGivers picks giver types per area, and CreateQuestGiver places each one on
 * a circle. CreateQuest picks a target circle, turns it into a kill or bring-token objective, and
 * derives gold and token rewards from the summed objective values. New quests and givers are
 * constructed with the current count of allQuests or questGivers. QuestObjectiveData flattens an
 * objective to ids for saving, with -1 meaning none.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class QuestManager : MonoBehaviour
{
	private int minQuestValue;
	private int maxQuestValue;
	public int minQuestRepRequirement;
	public int numberOfRegularQuests;
	public int numberOfPermaQuests;
	private int killQuestValueDivider;
	/// <summary>
	/// A circle needs more world things than this (at least 7 with the value 6) before
	/// ChooseObjectiveForQuest considers a kill objective there.
	/// </summary>
	private int minKillXQuestCount;
	public int repLossForAttackingQGPlayersCircle;
	public int maxRepIfBattleVsQGPlayer;
	/// <summary>
	/// Target reputation that CreateQuestGiver forces on givers in the start area; goal-area givers
	/// get ten times this value.
	/// </summary>
	private int angryQGReputation;
	public int repThresholdForQGToHuntPlayer;
	/// <summary>
	/// Upper bound on rewardGold for bring-token quests, applied before the handicap scaling.
	/// </summary>
	private int tokenQuestMaxReward;
	 
	private General general;
	private ManageContent manageContent;
	private ManageTokens manageTokens;
	private QuestUI questUI;
	private WorldManager worldManager;
	private RandomTokenSource randomTokenSource;
	/// <summary>
	/// FindQuestGiverById searches this list by id and skips null entries.
	/// </summary>
	public List<QuestGiver> questGivers = new List<QuestGiver>();
	public List<Quest> allQuests = new List<Quest>();


	/// <summary>
	/// Call before any other method: it resolves the sibling components with GetComponent and sets
	/// the tuning values, overwriting anything assigned to the public fields in the Inspector.
	/// </summary>
	public void Init()
	{
		this.general = GetComponent<General>();
		this.manageContent = GetComponent<ManageContent>();
		this.manageTokens = GetComponent<ManageTokens>();
		this.questUI = GetComponent<QuestUI>();
		this.worldManager = GetComponent<WorldManager>();
		this.randomTokenSource = GetComponent<RandomTokenSource>();
		this.minQuestValue = 500;
		this.maxQuestValue = 20000;
		this.minQuestRepRequirement = 10;
		this.numberOfRegularQuests = 3;
		this.numberOfPermaQuests = 1;
		this.killQuestValueDivider = 2;
		this.minKillXQuestCount = 6;
		this.angryQGReputation = -5;
		this.repThresholdForQGToHuntPlayer = -1;
		this.repLossForAttackingQGPlayersCircle = -2;
		this.maxRepIfBattleVsQGPlayer = -1;
		this.tokenQuestMaxReward = 150;
	}


	
	/// <summary>
	/// Setting lastUsedQGNameIndex to -1 makes the first GetNextQGName call return index 0. Zeroing
	/// spawnedCount gives every type an equal start in the spawn-count ordering of
	/// GenerateQuestGivers.
	/// </summary>
	public void NewGame()
	{
		int i = 0;
		int count = this.manageContent.questGiverTypes.Count;
		while (i < count)
		{
			this.manageContent.questGiverTypes[i].lastUsedQGNameIndex = -1;
			this.manageContent.questGiverTypes[i].spawnedCount = 0;
			i++;
		}
	}


	
	public void GenerateQuestGivers(Area a)
	{
		// Clamped to at least 1 and at most the number of giver types; inserts and removals below
		// change the list length, so the loop also stops at the list's end.
		int num = Mathf.Clamp(this.general.selectedMapSize.questGiversMaxCount, 1, this.manageContent.questGiverTypes.Count);
		// Re-rolls each circle's randomValue, which FindWorldCircleForQuestGiver sorts by for
		// every giver after the first in an area.
		foreach (WorldCircle worldCircle in this.general.worldManager.worldCircles)
		{
			worldCircle.NewRandomValue();
		}
		// A copy, so the inserts, removals and sorts below leave the content list unchanged; the
		// QuestGiverType objects themselves are shared, so randomValue is written onto them.
		List<QuestGiverType> questGiverTypeList = new List<QuestGiverType>(manageContent.questGiverTypes);
		foreach (QuestGiverType questGiverType in questGiverTypeList)
		{
			questGiverType.randomValue = this.general.rnd.Range("GenerateQuestGivers", 0, 10000);
		}
		questGiverTypeList.Sort((QuestGiverType x, QuestGiverType y) => x.randomValue.CompareTo(y.randomValue));
		// Spawn count is applied last, so types spawned fewest times so far come first and giver
		// types spread across areas.
		questGiverTypeList.Sort((QuestGiverType x, QuestGiverType y) => x.spawnedCount.CompareTo(y.spawnedCount));
		if (a == this.general.areaGenerator.startArea)
		{
			// The start area's first slot goes to the local player's race's hostile giver type,
			// with the id clamped into the list's range.
			int index = Mathf.Clamp((int) this.general.locallyControlledPlayer.race.firstHostileQuestGiverTypeID, 0, this.manageContent.questGiverTypes.Count - 1);
			questGiverTypeList.Insert(0, this.manageContent.questGiverTypes[index]);
		}
		// A goal area puts the monster-hunt giver first, ahead even of the start-area insert.
		// Every other area drops that type, so it appears only in goal areas. Example: with num 3
		// and a list [hunt, A, B, C], givers hunt, A and B are created with indexInArea 0, 1 and
		// 2.
		if (a.isGoalArea > 0)
		{
			questGiverTypeList.Insert(0, this.general.selectedMonsterHuntType.questGiverType);
		}
		else if (this.general.selectedMonsterHuntType != null && this.general.selectedMonsterHuntType.questGiverType != null)
		{
			for (int index = questGiverTypeList.Count - 1; index >= 0; --index)
			{
				if (questGiverTypeList[index].id == this.general.selectedMonsterHuntType.questGiverType.id)
					questGiverTypeList.RemoveAt(index);
			}
		}
		for (int index = 0; index < num && index < questGiverTypeList.Count; ++index)
		{
			this.CreateQuestGiver(questGiverTypeList[index], a.worldCircles, index, a);
		}
	}


	/// <summary>
	/// When no usable circle is found, the call only logs and no giver is created. When one is
	/// found, the giver's id is the current questGivers count and the type's spawnedCount rises by
	/// one.
	/// </summary>
	public void CreateQuestGiver(QuestGiverType qt, List<WorldCircle> worldCircles, int indexInArea, Area a)
	{
		WorldCircle wc = this.FindWorldCircleForQuestGiver(worldCircles, indexInArea);
		if (wc != null)
		{
			QGNames qgName = this.GetNextQGName(qt);
			if (a != null && a.isGoalArea > 0 && this.general.selectedMonsterHuntType != null)
			{
				// Goal areas override the rotated name with the hunt type's chosen name; the
				// rotation has still been advanced by GetNextQGName.
				qgName = this.general.selectedMonsterHuntType.questGiverType.qGNames[this.general.selectedMonsterHuntType.qgNameIndex];
			
			}

			QuestGiver questGiver = new QuestGiver(this.questGivers.Count, qt, qgName, wc, a, wc.player, general);
			this.questGivers.Add(questGiver);
			qt.spawnedCount++;
			if (wc.circleInArea.area.id == this.general.areaGenerator.startArea.id)
			{
				// The change passed is the target minus the current value, so reputation lands on
				// angryQGReputation: from 0 the change is -5. The circle's own area is checked
				// here, not the area argument.
				questGiver.ChangePlayerRep(this.angryQGReputation - questGiver.playerReputation, int.MaxValue);
			}
			if(wc.circleInArea.area.isGoalArea>0)
            {
				// Same delta technique with ten times the angry value; from 0 this passes -50.
				questGiver.ChangePlayerRep(10* angryQGReputation - questGiver.playerReputation, int.MaxValue);
			}
		}
		else
		{
			UnityEngine.Debug.LogError("Create questgiver: can't find circle: " + qt.technicalName + " qgs.count: " + this.questGivers.Count);
		}
	}



	/// <summary>
	/// Hands out a type's names round-robin. Example: with 3 names and last index 2, the next index
	/// 3 is at least 3, so it wraps to 0. An empty name list leaves the index untouched and returns
	/// a placeholder of dashes.
	/// </summary>
	private QGNames GetNextQGName(QuestGiverType qt)
	{
		if (qt.qGNames.Count > 0)
		{
			int num = qt.lastUsedQGNameIndex + 1;
			if (num >= qt.qGNames.Count)
			{
				num = 0;
			}
			qt.lastUsedQGNameIndex = num;
			return qt.qGNames[num];
		}
		else
		{
			UnityEngine.Debug.LogError("GetNextQGName: qGNames.Count = " + qt.qGNames.Count);
			return new QGNames(0, "-", "-", "-", "-");
		}
	}
	
	/// <summary>
	/// Makes count attempts; CreateQuest returns null when no circle or objective fits, so fewer
	/// quests may be added.
	/// </summary>
	public void GenerateRegularQuests(QuestGiver qGiver, int count)
	{
		for (int i = 0; i < count; i++)
		{
			CreateQuest(qGiver, qGiver.questList);
		}
	}

	/// <summary>
	/// Returns null, and adds nothing to the quest, when there is no candidate circle. A crowded
	/// circle gets a kill objective when the roll is 5 or lower or it holds no reward tokens. If
	/// that kill attempt fails, the method returns null without trying a token objective. Every
	/// other case tries a bring-token objective.
	/// </summary>
	private QuestObjective ChooseObjectiveForQuest(Quest q, QuestGiver qg)
	{
		QuestObjective qo = new QuestObjective(q);
		
		WorldCircle c = this.GetWorldCircleForQuest(qg);
		if (c == null)
		{
			return null;
		}
		int num = this.general.rnd.Range("ChooseObjectiveForQuest", 0, 10);

		if (c.worldThings.Count > this.minKillXQuestCount)
		{
			if (num <= 5 || c.rewardTokenList.CountNonNulls() <= 0)
			{
				if (this.TryTurnIntoKillXObjective(qo, c) > 0)
				{
					q.AddObjective(qo, c);
					return qo;
				}
				else
				{
					return null;
				}
			}
		}
		if (this.TryTurnIntoBringTokenObjective(qo, c) > 0)
		{
			q.AddObjective(qo, c);
			return qo;
		}
		return null;
	}

	/// <summary>
	/// Candidates have no objective yet and belong to a non-human player other than the giver's.
	/// They are not special, contain things, and hold no human player's things. Excluding circles
	/// with objectives keeps a circle from being targeted twice while registered. The random index
	/// spans the whole list, so sorting strongest-first changes which circle a roll maps to, not
	/// the candidate set.
	/// </summary>
	private WorldCircle GetWorldCircleForQuest(QuestGiver qg)
	{
		List<WorldCircle> list = new List<WorldCircle>();
		int i = 0;
		int count = this.worldManager.worldCircles.Count;

		while (i < count)
		{
			WorldCircle c = this.worldManager.worldCircles[i];
			if(c.questObjectives.Count <= 0)
            {
				if (c.player != qg.player)
				{
					if (c.player.isHumanPlayer <= 0)
					{
						if (c.IsSpecialCircle() <= 0)
						{
							if (c.worldThings.Count > 0)
							{
								if (c.HasHumanPlayerThingsInIt() <= 0)
								{
									list.Add(c);
								}


							}
						}
					}
				}


			}
			i++;
		}
		if (list.Count > 1)
		{
			list.Sort((WorldCircle t1, WorldCircle t2) => t2.circleStrength.CompareTo(t1.circleStrength));
		}
		if (list.Count > 0)
		{
			return list[general.rnd.Range("GetWorldCircleForQuest", 0, list.Count)];
		}
		return null;
	}

	/// <summary>
	/// Tallies the circle's things per thing type, indexing the array by type id, so ids must lie
	/// within the content list's range. The most common type becomes the target with its full
	/// count. Example: 4 of one type and 3 of another gives the first type and a targetAmount of 4.
	/// The category is set even when the method returns 0.
	/// </summary>
	private int TryTurnIntoKillXObjective(QuestObjective qo, WorldCircle c)
	{
		if(c == null)
        {
			if(Application.isEditor==true)
				UnityEngine.Debug.LogError("TurnIntoKillXObjective: circle null");
			return 0;
        }

		qo.questObjectiveCategory = QuestObjectiveCategory.killThingTypes;
		var a = new int[manageContent.thingTypes.Count];
		foreach (WorldThing wt in c.worldThings)
		{
			int x = wt.thing.thingType.id;

			a[x] += 1;
		}
		List<ThingTypeAndCount> list = new List<ThingTypeAndCount>();
		for(int x = 0; x < a.Length; x++)
        {
			if(a[x] > 0)
            {
				var t = new ThingTypeAndCount(manageContent.thingTypes[x], a[x]);
				list.Add(t);
			}
        }

		if (list.Count > 1)
		{
			list.Sort((ThingTypeAndCount t1, ThingTypeAndCount t2) => t2.count.CompareTo(t1.count));
		}
		if (list.Count > 0)
		{
			qo.thingType = list[0].thingType;
			qo.targetAmount = list[0].count;
			qo.value = c.circleStrength;
			qo.worldCircle = c;
			return 1;
		}
		
			
		if (Application.isEditor == true)
			UnityEngine.Debug.LogError("TurnIntoKillXObjective. not found! Cid: " + c.permaID + " tlist.count <= 0");

		return 0;
	}


	/// <summary>
	/// Picks the circle's most expensive non-null reward token by GetPrice(1000, 0), and the
	/// objective asks for that token's type and level. Returns 0 when the circle has no tokens.
	/// </summary>
	private int TryTurnIntoBringTokenObjective(QuestObjective qo, WorldCircle c)
	{
		if (c == null)
		{
			if (Application.isEditor == true)
				UnityEngine.Debug.LogError("TurnIntoBringTOkenObjective: circle null");
			return 0;
		}
		qo.questObjectiveCategory = QuestObjectiveCategory.bringTokenType;
		List<Token> list = new List<Token>();
		foreach (Token t in c.rewardTokenList.tokens)
		{
			if (t != null)
			{
				list.Add(t);
			}
		}
		if (list.Count > 1)
		{
			list.Sort((Token t1, Token t2) => t2.GetPrice(1000, 0).CompareTo(t1.GetPrice(1000, 0)));
		}
		if (list.Count > 0)
		{
			qo.tokenType = list[0].tokenType;
			qo.tokenLevel = list[0].level;
			qo.value = c.circleStrength;
			qo.worldCircle = c;
			return 1;
		}
		
		if (Application.isEditor == true)
			UnityEngine.Debug.LogError("TurnIntoBringTOkenObjective. cid: " + c.permaID + " tlist.count <= 0");

		return 0;
	}

	/// <summary>
	/// A positive isLoadingPlaceHolder skips objective selection, so the quest has no objectives
	/// and its value is 0. A failed objective choice returns null before the quest joins allQuests,
	/// so failed attempts do not advance the count used for quest ids.
	/// </summary>
	public Quest CreateQuest(QuestGiver questGiver, QuestList tquestList, int isLoadingPlaceHolder = 0)
	{
		Quest q = new Quest(allQuests.Count, allQuests.Count+"", questGiver, int.MinValue, 0, 0, -1, 0, 0, null, 0, null, general);
		
		if (isLoadingPlaceHolder <= 0)
		{
			if (ChooseObjectiveForQuest(q, questGiver) == null)
			{
				return null;
			}
		}

		this.allQuests.Add(q);
		if(q.rewardTokens == null)
        {
			q.rewardTokens = new TokenList("reward", 1, general, TokenCategory.any, general.locallyControlledPlayer);
        }
		
		long questValue = 0;
		foreach (QuestObjective qo in q.questObjectives)
		{
			questValue += qo.value;
		}
		int MAX = 2500;
		// Value is the sum of the objectives' circle strengths. The token search gets one eighth:
		// a value of 3000 searches around 375.
		q.rewardTokens = FindRewardTokenForQuest(questGiver, questValue / 8L);
		// Integer division happens before the multiply. A value of 3000 gives 30 * 50 = 1500 gold,
		// 150 gives 50, and 9000 gives 4500, clamped to 2500.
		q.rewardGold = (int)LongMath.Clamp(questValue / 100L * 50L, 50, MAX);
		
		if(q.IsBringTokenQuest() > 0)
        {
			q.rewardGold = Mathf.Min(q.rewardGold, this.tokenQuestMaxReward);
        }
		// handicapFactor is applied per mille: a capped token quest worth 150 gold with factor 800
		// pays 120.
		q.rewardGold = q.rewardGold * this.general.locallyControlledPlayer.handicapFactor / 1000;

		q.reputationGainOnSuccess = 25;
		// Integer halving, so a gain of 25 gives a loss of 12.
		q.reputationLossOnfailure = q.reputationGainOnSuccess / 2;
		// UnityEngine.Random.Range with ints excludes the upper bound, so values 0 and 1 of 0–9
		// give a 20% chance of lending half the reward. These rolls use UnityEngine.Random rather
		// than general.rnd.
		if (UnityEngine.Random.Range(0, 10) < 2)
		{
			q.borrowedGold = q.rewardGold/2;
		}

		q.borrowedTokens = null;

		// A deadline is set on a roll of 0–5 (60%) or whenever gold is lent. Its length is the
		// roll times 5, so a roll of 6 gives 30.
		if (UnityEngine.Random.Range(0, 10) <= 5 || q.borrowedGold > 0 || (q.borrowedTokens != null && q.borrowedTokens.CountNonNulls() > 0))
		{
			q.SetDeadLine(general.rnd.Range("createquest", 4, 8)*5);
		}
		q.RefreshTextsAndSprite(isLoadingPlaceHolder);
		
		if(tquestList != null)
        {
			tquestList.TryAddQuest(q, isLoadingPlaceHolder);
		}
        else
        {
			UnityEngine.Debug.LogError("CreateQuest: questgiver questlist null");
        }
		return q;
	}

	public Quest CreateQuestPlaceHolder(QuestGiver questGiver, QuestList questList)
    {
		return CreateQuest(questGiver, questList, 1);
    }

	/// <summary>
	/// Backwards iteration stays correct if counting down a deadline removes the quest from its
	/// list. Only quests the player had started count as failures worth reporting. Afterwards,
	/// every unlocked giver gets a chance to add quests.
	/// </summary>
	public void EndWorldTurn()
	{
		List<Quest> failedQuestList = new List<Quest>();
		foreach(QuestGiver qGiver in questGivers)
        {
			if(qGiver != null && qGiver.locked <= 0)
            {
				for (int x = qGiver.questList.quests.Count - 1; x >= 0; x--)
				{
					Quest q = qGiver.questList.quests[x];
					if (q.CountDownDeadlineAndCheckFail() > 0)
					{
						if (q.started > 0)
						{
							failedQuestList.Add(q);
						}
					}

				}
			}
        }
		
		if(failedQuestList.Count > 0)
        {
			QuestList ql = new QuestList("failed_this_turn", general);
			ql.quests.AddRange(failedQuestList);
			UnityEngine.Debug.Log("Show failedquests list: " + failedQuestList.Count);
			questUI.ShowMyQuestsAndPassedDeadlineMessage();
        }

		foreach(QuestGiver qGiver in questGivers)
        {
			if(qGiver.locked <= 0)
				qGiver.CheckToCreateMoreQuestsOnNewTurn();
        }
	}

	/// <summary>
	/// Because quest and giver ids come from these lists' counts, clearing them restarts numbering
	/// at 0 for the next game.
	/// </summary>
	public void CleanLastGame()
    {
		this.allQuests.Clear();
		this.questGivers.Clear();
		this.questUI.CleanLastGame();
    }

	/// <summary>
	/// The first giver in an area takes the area's first non-special circle in list order; later
	/// ones use the order of the circles' re-rolled randomValue. Returns null when every circle is
	/// special.
	/// </summary>
	private WorldCircle FindWorldCircleForQuestGiver(List<WorldCircle> worldCircleList, int indexInArea)
	{
		List<WorldCircle> list = new List<WorldCircle>(worldCircleList);
		if (indexInArea != 0)
		{
			list.Sort((WorldCircle x, WorldCircle y) => x.randomValue.CompareTo(y.randomValue));
		}
		
		foreach (WorldCircle c in list)
		{
			if (c.IsSpecialCircle() <= 0)
			{
				return c;
			}
		}
		UnityEngine.Debug.LogError("No available worldcircle for questgiver. perhaps too many questgivers per wordlcircles, e.g. cant be adjecent to startcircle?");
		return null;
	}
	
	/// <summary>
	/// Rejects the quest selected in the UI if the dead giver offered it. It then fails each of the
	/// local player's unfinished quests from that giver, going backwards in case failing removes
	/// them.
	/// </summary>
	public void CheckToRejectQuestBecauseGiverDied(QuestGiver deadQG)
    {
		if (this.questUI.selectedQuest != null)
		{
			if (this.questUI.selectedQuest.questGiver == deadQG)
			{
				this.questUI.RejectSelectedQuest();
			}
		}
		for(int x = this.general.locallyControlledPlayer.questList.quests.Count-1; x>=0; x--)
        {
			Quest q = this.general.locallyControlledPlayer.questList.quests[x];
			if(q.questGiver == deadQG && q.finished <= 0)
            {
				q.FinishFail();
            }
        }
	}
	
	/// <summary>
	/// The value is clamped into the valid token price range first. The token source is then tried
	/// for world, thing-type and ability tokens in that order. The list stays empty when none
	/// matches.
	/// </summary>
	public TokenList FindRewardTokenForQuest(QuestGiver qGiver, long value)
	{
		value = LongMath.Clamp(value, general.minAnyTokenprice, general.tokenMaxPrice);
		TokenList tl = new TokenList(qGiver.technicalName + "_ " + qGiver.id + "_rewards_" + value, 1, general, TokenCategory.any, general.locallyControlledPlayer);
		TokenTypeLevelPrice ttp = null;
		ttp = this.randomTokenSource.GetRandomTokenTypeOfPriceRange(value, TokenCategory.world, null, RaceID.random, 1);
		if (ttp == null)
		{
			ttp = this.randomTokenSource.GetRandomTokenTypeOfPriceRange(value, TokenCategory.thingType, null, RaceID.random, 1);
		}
		if (ttp == null)
		{
			ttp = this.randomTokenSource.GetRandomTokenTypeOfPriceRange(value, TokenCategory.ability, null, RaceID.random, 0);
		}
		if (ttp != null)
		{
			Token t = this.manageTokens.CreateToken(ttp.tokenType, ttp.level, -1);
			tl.AddToken(t, 1);
		}
		return tl;
	}

	/// <summary>
	/// Despite its name, it searches allQuests, not the givers' lists. It returns null when there
	/// are no givers, and an empty allQuests logs and then falls through to not found.
	/// </summary>
	public Quest FindQuestByIdFromQuestGivers(int id)
	{
		if (this.questGivers.Count <= 0)
		{
			UnityEngine.Debug.LogError("FindQuestById: questgivers count 0, can't find");
			return null;
		}
		if(this.allQuests.Count<=0)
        {
			UnityEngine.Debug.LogError("Allquests count 0, cant use findQuest");
        }
		foreach(Quest q in allQuests)
        {
			if(q.id == id)
            {
				return q;
            }
        }
		UnityEngine.Debug.LogError("FindQuestById: not found");
		return null;
	}

	/// <summary>
	/// Negative ids return null at once.
	/// </summary>
	public QuestGiver FindQuestGiverById(int id)
	{
		if (id < 0)
		{
			return null;
		}
		foreach (QuestGiver qg in this.questGivers)
		{
            if (qg != null)
            {
                if (qg.id == id)
                {
                    return qg;
                }
            }
        }
		return null;
	}

	/// <summary>
	/// Sums the non-started quests that unlocked, living givers report as applicable.
	/// </summary>
	public int GetNotificatioCount()
	{
		int num = 0;
		foreach (QuestGiver qg in questGivers)
		{
            if (qg.locked <= 0)
            {
                if (qg.dead <= 0)
                    num += qg.questList.GetApplicableNonStartedQuestCount();
            }
		}
		return num;
	}

	/// <summary>
	/// Started quests are kept. A non-started quest with any objective on the cleared circle is
	/// removed without a reject, and the inner loop breaks because the quest is gone. The outer
	/// loop runs backwards so the removal skips nothing.
	/// </summary>
	public void CheckToCancelNonStartedQuestsThatUseClearedCircle(WorldCircle c)
    {
		foreach(QuestGiver qg in this.questGivers)
        {
			if(qg.dead <= 0)
            {
				for(int x = qg.questList.quests.Count-1; x >= 0; x--)
                {
					Quest q = qg.questList.quests[x];
					if (q.started > 0)
						continue;
						for (int y = q.questObjectives.Count - 1; y >= 0; y--)
						{
							if (q.questObjectives[y].worldCircle == c)
							{
								if (Application.isEditor == true)
									UnityEngine.Debug.Log("Cleared quest: " + q.name + " with cid: " + c.permaID);
								qg.RemoveQuestWithoutReject(q);
								break;
							}
						}
					
                }
            }
        }
    }

	/// <summary>
	/// Reveals the spawn circle of every living giver that has one.
	/// </summary>
	public void DiscoverAllQuestGiverCirclesDebug()
    {
		for(int x = 0; x < this.questGivers.Count; x++)
        {
			QuestGiver qg = this.questGivers[x];
			if (qg != null)
			{
				if (qg.dead <= 0)
				{
					if (qg.spawnCircle != null)
						qg.spawnCircle.Discover(1);
				}
			}
        }
    }
}

/// <summary>
/// Pairs a thing type with how many of it a circle holds, so TryTurnIntoKillXObjective can sort by
/// count.
/// </summary>
public class ThingTypeAndCount
{
	public ThingTypeAndCount(ThingType thingType, int count)
	{
		this.thingType = thingType;
		this.count = count;
	}
	public ThingType thingType;
	public int count;
}


public class QuestObjective
{
	// individual goals of Quests
	public string technicalName;
	public string name;
	public string description;

	public Sprite sprite;

	public QuestObjectiveCategory questObjectiveCategory;

	/// <summary>
	/// Kill objectives store the number to kill here; GetProgressText shows progress only when it
	/// is positive.
	/// </summary>
	public int targetAmount;

	public Thing thingToKill;

	public TokenType tokenType;
	public int tokenLevel;

	public ThingType thingType;

	public Race race;

	public int amountDone;
	/// <summary>
	/// 0 or 1; AddAmountDone sets it to 1.
	/// </summary>
	public int completed;

	public Quest quest;
	/// <summary>
	/// The target circle's strength at creation time; CreateQuest sums these values to size
	/// rewards.
	/// </summary>
	public long value;
	public WorldCircle worldCircle;

	

	/// <summary>
	/// The random technicalName gives each objective a provisional description. name stays empty
	/// until RefreshTexts fills it.
	/// </summary>
	public QuestObjective(Quest quest)
	{
		this.quest = quest;
		this.technicalName = "objective" + UnityEngine.Random.Range(0, 10000);
		this.description = technicalName.Replace("_", " ");
		this.name = "";
	}

	public QuestObjective()
    {

    }

	/// <summary>
	/// Kill objectives with a null thingType keep their old texts. Bring-token objectives need
	/// tokenType set. They prefer the epic name, falling back to the plain name and the "_token"
	/// text key. They never set name, so the closing check copies description into it.
	/// </summary>
	public void RefreshTexts(LocalizationManager localizationManager)
	{
		
		switch (this.questObjectiveCategory)
		{
			case QuestObjectiveCategory.killThingTypes:
				if (this.thingType != null)
				{
					this.description = localizationManager.RTags2(localizationManager.dictionary["quest_objectives_kill_things_of_type"], targetAmount+"", thingType.name);
					this.name = localizationManager.RTags2(localizationManager.dictionary["quest_objectives_name_kill_things_of_type"], targetAmount+"", thingType.name);
					this.sprite = this.thingType.spriteSizeFixedForUI;
				}
				break;
			
			case QuestObjectiveCategory.bringTokenType:
			{
                string tokNam = tokenType.GetEpicName();
                if (tokNam == "")
                {
                    tokNam = tokenType.GetName();
                    this.description = localizationManager.RTags2(localizationManager.dictionary["quest_objectives_bring_token_x_level_y_token"], tokNam, this.tokenLevel + "");
                }
                else
                {
                    this.description = localizationManager.RTags2(localizationManager.dictionary["quest_objectives_bring_token_x_level_y"], tokNam, this.tokenLevel + "");
                }
				
				this.sprite = this.tokenType.sprite;
				break;
			}
			default:
				UnityEngine.Debug.LogError("QuestObject.RefreshTexts: objectiveCategory not handled: " + this.questObjectiveCategory);
				break;
		}
        if(name == "" || name == null)
        {
			name = description;
		}
	}

	/// <summary>
	/// Only logs unmet conditions; it neither throws nor corrects the objective.
	/// </summary>
	public void Validate()
	{
		switch (this.questObjectiveCategory)
		{
			case QuestObjectiveCategory.killThingTypes:
				if (!(this.thingType != null && this.targetAmount > 0))
				{
					UnityEngine.Debug.LogError("QuestObjective validation not met: " + this.ToStringCustom() + " " + this.questObjectiveCategory);
				}
				break;
			case QuestObjectiveCategory.dontKillThingsOfRace:
				if (this.race == null)
				{
					UnityEngine.Debug.LogError("QuestObjective validation not met: " + this.ToStringCustom() + " " + this.questObjectiveCategory);
				}
				break;
			
			case QuestObjectiveCategory.bringTokenType:
				if (this.tokenType == null || this.tokenLevel <= 0)
				{
					UnityEngine.Debug.LogError("QuestObjective validation not met: " + this.ToStringCustom() + " " + this.questObjectiveCategory);
				}
				break;
			case QuestObjectiveCategory.collectMoney:
				break;
			case QuestObjectiveCategory.dontSpendMoney:
				break;
			case QuestObjectiveCategory.killAnyThing:
				break;
			case QuestObjectiveCategory.collectAnyTokens:
				break;
			case QuestObjectiveCategory.spawnAnyThing:
				break;
			default:
				UnityEngine.Debug.LogError("Please add QuestObjective validation for category " + this.questObjectiveCategory);
				break;
		}
	}

	public string ToStringCustom()
	{
		return this.questObjectiveCategory + " " + this.technicalName;
	}

	public string GetProgressText()
	{
		if (this.targetAmount > 0)
		{
			return this.amountDone + " / " + this.targetAmount;
		}
		return "";
	}

	/// <summary>
	/// Completes once the total reaches the target. Example: target 4 and done 3, adding 2 gives 5,
	/// so completed becomes 1. Each later add calls CheckCompletion again, and a target of 0
	/// completes on the first add.
	/// </summary>
	public void AddAmountDone(int add)
	{
		this.amountDone += add;
		if (this.amountDone >= this.targetAmount)
		{
			this.completed = 1;
			this.quest.CheckCompletion();
		}
	}



	/// <summary>
	/// Every id is clamped into its content list, so an out-of-range id maps to the first or last
	/// entry instead of throwing; -1 leaves the field null. The circle is re-registered through
	/// MarkWorldCircle. Name and description are rebuilt by RefreshTexts rather than loaded.
	/// </summary>
	public void LoadData(QuestObjectiveData d, Quest quest, General general)
	{
		ManageContent managecontent = general.manageContent;
		this.technicalName = d.technicalName;
		this.questObjectiveCategory = (QuestObjectiveCategory)d.questObjectiveCategory;
		this.targetAmount = d.targetAmount;
		if (d.thingToKillPermaID >= 0)
		{
			this.thingToKill = general.worldManager.FindThingInWorld(d.thingToKillPermaID);
		}
		if (d.tokenTypeID >= 0)
		{
			this.tokenType = managecontent.tokenTypes[Mathf.Clamp(d.tokenTypeID, 0, managecontent.tokenTypes.Count - 1)];
		}
		if (d.thingTypeID >= 0)
		{
			this.thingType = managecontent.thingTypes[Mathf.Clamp(d.thingTypeID, 0, managecontent.thingTypes.Count - 1)];
		}
		if (d.raceID >= 0)
		{
			this.race = managecontent.races[Mathf.Clamp(d.raceID, 0, managecontent.races.Count - 1)];
		}
		this.amountDone = d.amountDone;
		this.completed = d.completed;
		this.tokenLevel = d.tokenLevel;
		this.quest = quest;
		if (d.worldCirclePermaID != -1)
		{
			if (this.MarkWorldCircle(general.worldManager.FindWorldCircle(d.worldCirclePermaID)) <= 0)
			{
				UnityEngine.Debug.LogError("QuestObjective.LoadData: cant find worldcircle with cid: " + d.worldCirclePermaID);
			}
		}
        else
        {
			UnityEngine.Debug.LogError("NOT MET: (d.worldCirclePermaID != -1)");
        }
		this.RefreshTexts(general.localizationManager);
	}

	/// <summary>
	/// Links objective and circle both ways; GetWorldCircleForQuest relies on the circle's list to
	/// skip circles already targeted.
	/// </summary>
	public int MarkWorldCircle(WorldCircle c)
    {
		if(c != null)
        {
			this.worldCircle = c;
			this.worldCircle.questObjectives.Add(this);
			c.RefreshCircleBadgeContentDontCreateNew();
			return 1;
        }
        else
        {
			UnityEngine.Debug.LogError("QuestObjective.MarkWorldCircle: circle null");
			return 0;
        }
    }

	/// <summary>
	/// Undoes MarkWorldCircle's registration and refreshes the badge. worldCircle itself keeps
	/// pointing at the circle.
	/// </summary>
	public void FreeTheWorldCircle()
    {
		if (worldCircle != null)
		{
			if (worldCircle.questObjectives.Contains(this) == true)
			{
				worldCircle.questObjectives.Remove(this);
				this.worldCircle.RefreshCircleBadgeContentDontCreateNew();
            }
            else
            {
				UnityEngine.Debug.LogError("QuestObjective.FreeTheWorldCircle: c.questobjectives did not contain this");
            }
		}
    }
}

/// <summary>
/// Serializable snapshot of a QuestObjective that stores references as ids, with -1 for null,
/// matching the checks in LoadData.
/// </summary>
[System.Serializable]
public class QuestObjectiveData
{
	// individual goals of Quests
	public string technicalName;
	
	public int questObjectiveCategory;
	
	public int targetAmount;
	
	public int thingToKillPermaID;
	
	public int tokenTypeID;
	
	public int thingTypeID;
	
	public int raceID;
	public int amountDone;
	public int completed;
	public int tokenLevel;
	public int worldCirclePermaID;
	
	public QuestObjectiveData(QuestObjective qo)
	{
		this.technicalName = qo.technicalName;
		this.questObjectiveCategory = (int)qo.questObjectiveCategory;
		this.targetAmount = qo.targetAmount;
		if (qo.thingToKill != null)
		{
			this.thingToKillPermaID = qo.thingToKill.permaId;
		}
		else
		{
			this.thingToKillPermaID = -1;
		}
		if (qo.tokenType != null)
		{
			this.tokenTypeID = qo.tokenType.id;
		}
		else
		{
			this.tokenTypeID = -1;
		}
		if (qo.thingType != null)
		{
			this.thingTypeID = qo.thingType.id;
		}
		else
		{
			this.thingTypeID = -1;
		}
		if (qo.race != null)
		{
			this.raceID = qo.race.id;
		}
		else
		{
			this.raceID = -1;
		}
		this.amountDone = qo.amountDone;
		this.completed = qo.completed;
		this.tokenLevel = qo.tokenLevel;
		if (qo.worldCircle != null)
		{
			this.worldCirclePermaID = qo.worldCircle.permaID;
		}
		else
		{
			this.worldCirclePermaID = -1;
		}
	}
}


/// <summary>
/// Init must run before Update, since Update reads questObjective every frame to refresh the
/// progress text. progressText is optional and is tested with Unity's object truth check.
/// </summary>
public class QuestObjectiveUIItem : MonoBehaviour
{
	public GameObject imageObject;

	public UnityEngine.UI.Image image;

	public UnityEngine.UI.Text text;

	public QuestObjective questObjective;

	public UnityEngine.UI.Text progressText;


	public void Init(QuestObjective questObjective)
	{
		this.questObjective = questObjective;
		this.text.text = questObjective.description;
		if (questObjective.sprite != null)
		{
			imageObject.SetActive(true);
			this.image.sprite = questObjective.sprite;
		}
		else
        {
			imageObject.SetActive(false);
        }
	}


	private void Update()
	{
		if (progressText)
		{
			progressText.text = this.questObjective.GetProgressText();
		}
	}
}
