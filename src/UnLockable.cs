/*
 * Describes one unlockable entry: a technical name, a locked state and optional criteria
 * references. The locked state starts from lockedByDefault. RefreshUnlockDescription turns the
 * criteria into localized text. It checks the criteria in a fixed priority order and describes
 * only the first one that is set.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UnLockable
{
    public string technicalName;
    public int locked;
    public int lockedByDefault;

    public AIDifficultyLevel unlockAIDifficultyLevel;
    public MonsterHuntType winMonsterHuntType;
    public ThingType winGameWithStartRecruitBaseThingType;
    public Race winWithRace;

    public string unLockDescription; //Do not send this with the Unlock struct. No need for it, and it uses characters that cause send errors

    /// <summary>
    /// locked starts equal to lockedByDefault; any later change is made outside this class.
    /// </summary>
    public UnLockable(string technicalName, int lockedByDefault)
    {
        this.technicalName = technicalName;
        this.lockedByDefault = lockedByDefault;
        this.locked = lockedByDefault;
    }

    public void RefreshUnlockDescription()
    {
        // The Manager object and its components are looked up again on every call.
        GameObject managerGO;
        managerGO = GameObject.Find("Manager");
        General general = managerGO.GetComponent<General>();
        LocalizationManager localM = managerGO.GetComponent<LocalizationManager>();

        Dictionary<string, string> dictionary = localM.dictionary;
        // Order of precedence: AI difficulty, then starting recruit, then monster hunt, then race.
        // When none is set, the generic single-player win text is used.
        unLockDescription = "";
        
        if (unlockAIDifficultyLevel != null)
        {
            unLockDescription = localM.RTags1(localM.dictionary["unlock_criteria_on_difficulty"], unlockAIDifficultyLevel.name);
        }
        else
        if (winGameWithStartRecruitBaseThingType != null)
        {
            unLockDescription = localM.RTags1(localM.dictionary["unlock_criteria_with_starting_recruit"], winGameWithStartRecruitBaseThingType.name);
        }
        else
        if (winMonsterHuntType != null)
        {
            // qgNameIndex is used without clamping, so it must lie within qGNames or the lookup
            // throws.
            string qgName = winMonsterHuntType.questGiverType.qGNames[winMonsterHuntType.qgNameIndex].name;
            unLockDescription = localM.RTags1(localM.dictionary["unlock_criteria_win_monster_hunt_type"], qgName);
        }
        else
        if (winWithRace != null)
        {
            unLockDescription = localM.RTags1(localM.dictionary["unlock_criteria_with_race"], winWithRace.name);
        }
        else
        {
            unLockDescription = localM.dictionary["unlock_criteria_win_sp_game"];
        }
    }
}
