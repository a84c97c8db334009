/*
 * Serializable record of one challenge: progress count toward countMax, a type with one integer
 * argument, a multiplayer flag, difficulty, XP reward and deadline. The deadline is kept as a
 * round-trip string and is parsed back to local time. IncreaseCount advances progress, grants the
 * XP once through challengeManager when countMax is reached, and saves every time it is called.
 * ToStringBeautiful and GetDeadlineText build localized text; ToStringCustom builds a plain debug
 * string.
 */
using System;
using UnityEngine;
using System.Globalization;

[Serializable]
public class Challenge
{
    public int count;
    public int countMax;
    public ChallengeTypeID challengeType;
    public int argument0;
    public int isMP;
    public ChallengeDifficulty challengeDifficulty;
    public int xpReward;
    public string deadlineForSaving;

    /// <summary>
    /// Stays at 0 until countMax is reached; then it is set to 1, which ensures the reward is
    /// granted only once.
    /// </summary>
    public int completed;

    public Challenge(int count, int countMax, ChallengeTypeID challengeType, int argument0, int isMP, ChallengeDifficulty challengeDifficulty, int xpReward, DateTime deadLine)
    {
        this.count = count;
        this.countMax = countMax;
        this.challengeType = challengeType;
        this.argument0 = argument0;
        this.isMP = isMP;
        this.challengeDifficulty = challengeDifficulty;
        this.xpReward = xpReward;

        // The "O" format keeps the DateTimeKind and offset, which GetDeadLine restores through
        // RoundtripKind.
        deadlineForSaving = deadLine.ToString("O"); //save as string
    }
    public DateTime GetDeadLine()
    {
        if (deadlineForSaving == null || deadlineForSaving == "")
        {
            Debug.LogError("deadlineForSaving null or empty");
            return DateTime.Now;
        }
        return DateTime.Parse(deadlineForSaving, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind).ToLocalTime();
    }
    public int DateHasPassed()
    {
        if (GetDeadLine().CompareTo(DateTime.Now) < 0)
        {
            return 1;   //yes it has passed
        }
        return 0;
    }
    public void IncreaseCount(int add, General general)
    {
        count += add;
        if (count >= countMax)
        {
            // Caps overshoot; e.g. count 9 of 10 plus 3 becomes 10.
            count = countMax;   //just in case
            if (completed <= 0)
            {
                completed = 1;
                string description = general.localizationManager.dictionary["challenge_completed"] + ": " + ToStringBeautiful(general);
                general.challengeManager.RewardXP(xpReward, description);
            }
        }
        general.challengeManager.SaveChallenges();
    }
    public string ToStringBeautiful(General general)
    {
        LocalizationManager lm = general.localizationManager;
        string result = "";
        // Only createThing produces text; every other type returns an empty string.
        if (challengeType == ChallengeTypeID.createThing)
        {
            ThingType tt = general.manageContent.TryGetThingType(argument0);
            if (tt != null)
            {
                result += lm.RTags1(lm.dictionary["challenge_create_thing"], tt.name);
            }
            else
            {
                if (Application.isEditor)
                {
                    Debug.LogError("Challenge thingtype null: " + argument0);
                }
            }
        } else
        {
            if (Application.isEditor)
            {
                Debug.LogError("ToStringBeautiful not handled for: " + challengeType);
            }
        }
        return result;
    }
    public string GetDeadlineText(General general)
    {
        LocalizationManager lm = general.localizationManager;
        TimeSpan difference = GetDeadLine() - DateTime.Now;
        double days = difference.TotalDays;
        // Hours is the 0 to 23 component, not a total; e.g. 1 day 5 h 30 m shows 1 day and 5
        // hours, and 0.5 days shows 12 hours.
        double hours = difference.Hours;
        string result = "";
        if (days >= 1)
        {
            result += lm.RTags1(lm.dictionary["challenge_deadline_days"], Mathf.FloorToInt((float)days) + "") + ", ";
            result += lm.RTags1(lm.dictionary["challenge_deadline_hours_short"], Mathf.FloorToInt((float)hours) + "");
        } else
        {
            result += lm.RTags1(lm.dictionary["challenge_deadline_hours"], Mathf.FloorToInt((float)hours) + "");
        }
        return result;
    }

    public string ToStringCustom(General optionalGeneral)
    {
        string result = "";
        result += challengeType.ToString();
        switch (challengeType)
        {
            case ChallengeTypeID.createThing:
                // argument0 is read as a ThingID or an AbilityID depending on the type.
                result += " " + ((ThingID)argument0).ToString();
                break;
            case ChallengeTypeID.destroyThing:
                result += " " + ((ThingID)argument0).ToString();
                break;
            case ChallengeTypeID.useAbility:
                result += " " + ((AbilityID)argument0).ToString();
                break;
        }
        result += " " + count + " / " + countMax;
        if (isMP > 0)
        {
            result += " multiplayer only";
        }
        else
        {
            result += " multiplayer or single player";
        }
        result += " " + challengeDifficulty.ToString();
        result += " " + xpReward.ToString();
        result += " (deadline " + GetDeadLine().ToString() + ")";
        if (optionalGeneral != null)
        {
            result += " PRETTY: " + ToStringBeautiful(optionalGeneral);
        }
        return result;
    }
}
