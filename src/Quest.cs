/*
 * Holds one quest's state and settles its outcome against the local player, using ints as flags
 * where any value above zero means true. A quest is built by its giver or rebuilt from saved data,
 * and gets objectives through AddObjective. StartQuest lends the borrowed gold. After that,
 * CountDownDeadlineAndCheckFail and CheckCompletion lead to FinishSuccess or FinishFail. Both of
 * these change the giver's reputation, take the loan back only if the quest was started, and free
 * the objectives' world circles. QuestData is the serializable snapshot that LoadData turns back
 * into a live quest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Quest
{
	public int id;
	public string techName;
	public string name;
	/// <summary>
	/// A value of -1 means the quest has no deadline; CountDownDeadlineAndCheckFail then never
	/// counts it down.
	/// </summary>
	public int deadlineMax;
	public int deadlineRemaining;
	public int started;
	public int finished;
	public QuestResult questResult;
	public int reputationToUnlock;

	public Sprite sprite;

	public int rewardGold;
	public int rewardLives;
	public TokenList rewardTokens;
	public int reputationGainOnSuccess;
	public int reputationLossOnfailure;

	public int borrowedGold;
	public TokenList borrowedTokens;

	public List<QuestObjective> questObjectives = new List<QuestObjective>();

	public QuestGiver questGiver;

	/// <summary>
	/// Set to -1 by the constructor and otherwise only copied to and from save data here.
	/// </summary>
	public int dontCheckForTokenQuestCompletionBeforeDay;

	General general;

	public Quest(int id, string techName, QuestGiver questGiver, int reputationToUnlock, int reputationLossOnfailure, int reputationGainOnSuccess, int deadlineMax,
		int isPermaQuest, int borrowedGold, TokenList borrowedTokens, int rewardGold, TokenList rewardTokens, General general)
	{
		this.id = id;
		this.techName = techName;
		this.questGiver = questGiver;
		this.reputationToUnlock = reputationToUnlock;
		this.reputationLossOnfailure = reputationLossOnfailure;
		this.reputationGainOnSuccess = reputationGainOnSuccess;
		this.deadlineMax = deadlineMax;
		// The countdown starts full, so a new quest has all deadlineMax turns left.
		deadlineRemaining = deadlineMax;
		this.borrowedGold = borrowedGold;
		this.borrowedTokens = borrowedTokens;
		this.rewardGold = rewardGold;
		this.rewardTokens = rewardTokens;
		this.general = general;
		// Until RefreshTextsAndSprite runs, the display name is the technical name.
		name = techName;
		// rewardLives is not a constructor parameter, so it is still 0 here and ends up as 1.
		if (rewardLives <= 0)
		{
			rewardLives = 1;
		}
		if (questGiver == null)
		{
			Debug.LogError(techName + ": questgiver null!");
		}
		dontCheckForTokenQuestCompletionBeforeDay = -1;
	}

	/// <summary>
	/// Resets the remaining turns as well, so calling it midway restarts the countdown.
	/// </summary>
	public void SetDeadLine(int deadlineMax)
	{
		this.deadlineMax = deadlineMax;
		deadlineRemaining = deadlineMax;
	}


	public string ToStringCustom()
	{
		string s = techName;
		return s;
	}

	/// <summary>
	/// Each objective is validated, gets localized texts and marks its world circle before it joins
	/// the list. LoadData goes through this same path.
	/// </summary>
	public void AddObjective(QuestObjective qo, WorldCircle c)
	{
		qo.Validate();
		qo.RefreshTexts(general.localizationManager);
		qo.MarkWorldCircle(c);
		questObjectives.Add(qo);
	}

	public void StartQuest()
	{
		// The early return means calling this again cannot lend the borrowed gold twice.
		if (started > 0)
		{
			return;
		}

		started = 1;

		// resources[0] is the gold that FinishSuccess and FinishFail later reduce by the same
		// borrowedGold.
		general.locallyControlledPlayer.resources[0] += borrowedGold;
		general.locallyControlledPlayer.worldStats.questsStarted++;
		general.achievementManager.CheckOnStartQuest();
	}

	//Returns 1, if it failed
	public int CountDownDeadlineAndCheckFail()
	{
		if (finished > 0 || deadlineMax == -1)
		{
			return 0;
		}

		deadlineRemaining--;
		if (deadlineRemaining <= 0)
		{
			if (started > 0)
			{
				FinishFail();
				return 1;
			}
			else
			{
				questGiver.RemoveQuestWithoutReject(this);
			}
		}
		return 0;
	}

	///Returns 1, if quest completed
	public int CheckCompletion()
	{
		foreach (QuestObjective qo in questObjectives)
		{
			if (qo.completed <= 0)
			{
				return 0;
			}
		}

		FinishSuccess();
		return 1;
	}

	public void FinishSuccess()
	{
		// The guard stops a second call from paying rewards and reputation again.
		if (finished > 0)
		{
			return;
		}

		string s = general.localizationManager.dictionary["quests_completed_message"] + ": " + name;
		general.manageUI.ShowToast(s);

		// started is read before it is forced to 1, so the loan is taken back only if StartQuest
		// actually lent it.
		int wasStarted = started;
		started = 1;
		finished = 1;
		questResult = QuestResult.succeeded;

		if (questGiver != null)
		{
			questGiver.ChangePlayerRep(reputationGainOnSuccess);
		}

		if (wasStarted > 0)
		{
			GiveBackBorrowedThings();
		}

		general.locallyControlledPlayer.resources[0] += rewardGold;
		if (general.oneOverWorldLifeMode <= 0)
		{
			general.locallyControlledPlayer.overworldLives += rewardLives;
		}
		// tokensCollected counts every non-null reward token, including those later refunded as
		// gold.
		if (rewardTokens != null)
		{
			general.locallyControlledPlayer.worldStats.tokensCollected += rewardTokens.CountNonNulls();

			int refunded = 0;
			foreach (Token token in rewardTokens.tokens)
			{
				if (token != null)
				{
					// Tokens go into free inventory slots first. Once the inventory is full, each
					// remaining token is paid out as gold at GetPrice(1000, 0), and the total
					// refunded is reported in one toast.
					if (general.locallyControlledPlayer.availableTokens.HasAnyEmptySlots() > 0)
					{
						general.locallyControlledPlayer.availableTokens.AddToken(token);
					}
					else
					{
						int priceMult = 1000;
						int priceExtra = 0;
						int p = token.GetPrice(priceMult, priceExtra);
						refunded += p;

						general.locallyControlledPlayer.resources[0] += p;
					}
				}
			}
			if (refunded > 0)
			{
				string m = general.localizationManager.dictionary["menus_inventory_full"] + " " + general.localizationManager.RTags1(general.localizationManager.dictionary["menus_reward_tokens_refunded_because_no_space"], refunded.ToString());
				general.manageUI.ShowToast(m);
			}
		}
		else
		{
			Debug.LogError("Rewardtokens null, should be empty list rather");
		}

		general.locallyControlledPlayer.worldStats.questsCompleted++;
		general.locallyControlledPlayer.worldStats.goldFromQuests += rewardGold;
		// This stat adds rewardLives even when oneOverWorldLifeMode blocked the lives themselves
		// above.
		general.locallyControlledPlayer.worldStats.extraLivesFromQuests += rewardLives;
		general.achievementManager.CheckOnQuestComplete();

		FreeAllObjectivesCircles();
	}

	public void FinishFail()
	{
		// Same settlement as FinishSuccess, except that reputation is lowered by
		// reputationLossOnfailure and no reward is paid.
		int wasStarted = started;
		started = 1;
		finished = 1;
		questResult = QuestResult.failed;

		if (questGiver != null)
		{
			questGiver.ChangePlayerRep(-reputationLossOnfailure);
		}

		if (wasStarted > 0)
		{
			GiveBackBorrowedThings();
		}
		FreeAllObjectivesCircles();
	}

	public void FreeAllObjectivesCircles()
	{
		foreach (QuestObjective qo in questObjectives)
		{
			qo.FreeTheWorldCircle();
		}
	}

	private void GiveBackBorrowedThings()
	{
		// Only the gold is taken back; borrowedTokens is not touched here.
		general.locallyControlledPlayer.resources[0] -= borrowedGold;
	}

	///Returns 1, if the player has followed the quest givers, but their reputation is not high enough
	public int PlayerLacksReputationForThis()
	{
		if (questGiver != null && questGiver.playerReputation < reputationToUnlock && started <= 0 && finished <= 0)
		{
			return 1;
		}

		return 0;
	}

	/// <summary>
	/// The name and sprite come from the first objective. A non-zero isLoadingPlaceHolder
	/// suppresses the error for a placeholder that has no objectives yet.
	/// </summary>
	public void RefreshTextsAndSprite(int isLoadingPlaceHolder)
	{
		if (questObjectives.Count > 0)
		{
			sprite = questObjectives[0].sprite;

			if (questObjectives.Count == 1)
			{
				name = questObjectives[0].name;
			}
			else
			{
				Debug.LogError("Quests with multiple objectives not implemented");
				name = questObjectives[0].name;
			}
		}
		else
		{
			if (isLoadingPlaceHolder <= 0)
			{
				Debug.LogError("Quest texts cant refresh if no objectives");
			}
		}
	}

	public void LoadData(QuestData d)
	{
		id = d.id;
		techName = d.techName;
		deadlineMax = d.deadlineMax;
		deadlineRemaining = d.deadlineRemaining;
		started = d.started;
		finished = d.finished;
		questResult = (QuestResult)d.questResult;
		reputationToUnlock = d.reputationToUnlock;
		dontCheckForTokenQuestCompletionBeforeDay = d.dontCheckForTokenQuestCompletionBeforeDay;
		rewardGold = d.rewardGold;
		// A null saved list leaves the current reward list in place; otherwise the current list is
		// passed to LoadTokenList together with the saved data.
		if (d.rewardTokens != null)
		{
			rewardTokens = general.worldSaving.LoadTokenList(d.rewardTokens, rewardTokens);
		}
		reputationGainOnSuccess = d.reputationGainOnSuccess;
		reputationLossOnfailure = d.reputationLossOnfailure;

		// Objectives are rebuilt from scratch, so loading twice does not duplicate them.
		questObjectives.Clear();
		for (int i = 0; i < d.questObjectives.Length; i++)
		{
			QuestObjective qo = new QuestObjective();
			qo.LoadData(d.questObjectives[i], this, general);
			AddObjective(qo, qo.worldCircle);
		}

		borrowedGold = d.borrowedGold;
		if (d.borrowedTokens != null)
		{
			borrowedTokens = general.worldSaving.LoadTokenList(d.borrowedTokens, borrowedTokens);
		}

		// This runs last so that the name and sprite come from the objectives just loaded.
		RefreshTextsAndSprite(0);
	}

	/// <summary>
	/// Returns 1 if any non-null objective has the bringTokenType category.
	/// </summary>
	public int IsBringTokenQuest()
	{
		foreach (QuestObjective qo in questObjectives)
		{
			if (qo != null && qo.questObjectiveCategory == QuestObjectiveCategory.bringTokenType)
			{
				return 1;
			}
		}
		return 0;
	}
}

/// <summary>
/// A flat, serializable copy of a Quest: the enum is stored as an int, objectives as data objects,
/// and token lists as TokenListData. Null token lists stay null.
/// </summary>
[System.Serializable]
public class QuestData
{
	public int id;
	public string techName;
	public int deadlineMax;
	public int deadlineRemaining;
	public int started;
	public int finished;
	public int questResult;
	public int reputationToUnlock;
	public int rewardValue;
	public int rewardGold;
	public TokenListData rewardTokens;
	public int reputationGainOnSuccess;
	public int reputationLossOnfailure;
	public QuestObjectiveData[] questObjectives;

	public int borrowedGold;
	public TokenListData borrowedTokens;

	public int dontCheckForTokenQuestCompletionBeforeDay;

	public QuestData(Quest q)
	{
		id = q.id;
		techName = q.techName;
		deadlineMax = q.deadlineMax;
		deadlineRemaining = q.deadlineRemaining;
		started = q.started;
		finished = q.finished;
		questResult = (int)q.questResult;
		reputationToUnlock = q.reputationToUnlock;
		dontCheckForTokenQuestCompletionBeforeDay = q.dontCheckForTokenQuestCompletionBeforeDay;
		rewardGold = q.rewardGold;
		if (q.rewardTokens != null)
		{
			rewardTokens = new TokenListData(q.rewardTokens);
		}
		reputationGainOnSuccess = q.reputationGainOnSuccess;
		reputationLossOnfailure = q.reputationLossOnfailure;
		questObjectives = new QuestObjectiveData[q.questObjectives.Count];

		for (int i = 0; i < q.questObjectives.Count; i++)
		{
			questObjectives[i] = new QuestObjectiveData(q.questObjectives[i]);
		}

		borrowedGold = q.borrowedGold;
		if (q.borrowedTokens != null)
		{
			borrowedTokens = new TokenListData(q.borrowedTokens);
		}
	}
}
