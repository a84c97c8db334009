/*
 * Holds a saveable snapshot of one battle Thing. The constructor records only the perma id;
 * RefreshFromBattleThing looks that id up in the match, and RefreshWithThing copies position,
 * health, timers, movement path, status effects, ammo counts and stats into plain fields.
 * References to other things are stored as perma ids or as indexes into manageMatch.battleThings,
 * players as ids, and -1 marks a missing reference. ArrowCountCooldownData and AbilityEffectData
 * are small records for the per-ability arrays.
 */
using System.Collections.Generic;
using UnityEngine;

//holds data between save and load...
[System.Serializable]
public class ThingData
{
    public int permaId;
    public int x;
    public int y;
    public int thingTypeId;

    /// <summary>
    /// X and Y of each path step are kept in two lists paired by index, so they serialize as plain
    /// ints.
    /// </summary>
    public List<int> movementListX = new List<int>();
    public List<int> movementListY = new List<int>();
    public int vspeed;
    public int hspeed;
    public int facingDirection;
    public float visualRotation;
    public float visualScale;
    public float targetVisualScale;
    public long hp;
    public int playerId;
    public int coolDown;
    public int regenCoolDown;
    public int moveAgainToTargetTimer;
    public int lastThingThatAppliedPoisonId;
    public int lastThingThatAppliedBurnId;
    public int isKing;
    public int beingKnockedBack;
    public int knockBackTargetPosX;
    public int knockBackTargetPosY;
    public int[] transportingThingIds;
    public int certainPosX;
    public int certainPosY;
    public int certainPosIsSet;
    public int playerThatAppliedBurnOrPoisonId;
    public int lastLevelDurationWhereWeWereNotIdle;
    public int unSpawnDelay;
    public int spawnLockStep;
    public StatRecorderData statRecorderData;
    public string campaignCharacterTechName;
    public int neutralWillNotJoinOtherCircles;
    public ArrowCountCooldownData[] arrowCountDatas;
    public AbilityEffectData[] abilityEffectDatas;
    public List<int> noTargetSpawnedThingsIds=new List<int>();
    public int followingPermaID;
    public int followingAbilityID;
    /// <summary>
    /// Set to 1 at the end of RefreshWithThing, marking the snapshot as filled.
    /// </summary>
    public int refreshDone = 0;

    public ThingData(int newPermaID)
    {
        permaId = newPermaID;
    }
    public void RefreshFromBattleThing()
    {
        // A non-positive id is logged, but the lookup still proceeds.
        if (permaId <= 0)
        {
            Debug.LogError("RefreshFromBattleThing: permaid <= 0 (" + permaId + ")");
        }
        Thing t = GameObject.FindGameObjectWithTag("Manager").GetComponent<General>().manageMatch.FindThingByPermaId(permaId);
        if (t != null )
        {
            RefreshWithThing(t);
        }
        else
        {
            // A missing thing leaves the fields unchanged; the error is logged only in the editor.
            if (Application.isEditor)
            {
                Debug.LogError("RefreshFromBattleThing: t null. Permaid: " + permaId);
            }
        }
                
    }
    public void RefreshWithThing(Thing t)
    {

        ManageMatch mm = GameObject.FindGameObjectWithTag("Manager").GetComponent<General>().manageMatch;

        x = t.currentPos.x;
        y = t.currentPos.y;
        thingTypeId = t.thingType.id;
        facingDirection = t.facingDirection;
        visualRotation = t.visualRotation;
        visualScale = t.visualScale;
        targetVisualScale = t.targetVisualScale;
        
        hp = t.hp;
        playerId = t.player.id;
        coolDown = t.coolDown;

        // Each step is appended to both lists in path order.
        foreach (V2Int v2 in t.movementList)
        {
            movementListX.Add(v2.x);
            movementListY.Add(v2.y);
        }
        moveAgainToTargetTimer = t.moveAgainToTargetTimer;
        // These ids are positions in battleThings, not perma ids; IndexOf yields -1 when the thing
        // is not in the list.
        lastThingThatAppliedPoisonId = mm.battleThings.IndexOf(t.lastThingThatAppliedPoison);
        lastThingThatAppliedBurnId = mm.battleThings.IndexOf(t.lastThingThatAppliedBurn);
        isKing = t.isKing;
        beingKnockedBack = t.beingKnockedBack;
        // Without a knock-back target the current position is stored, so both fields always hold a
        // position.
        if (t.knockBackTargetPos != null)
        {
            knockBackTargetPosX = t.knockBackTargetPos.x;
            knockBackTargetPosY = t.knockBackTargetPos.y;
        }
        else
        {
            knockBackTargetPosX = t.currentPos.x;
            knockBackTargetPosY = t.currentPos.y;
        }
        // One slot per transported thing, in the same order, each holding that thing's
        // battleThings index.
        transportingThingIds = new int[t.transportingThings.Count];
        for (int i = 0; i < t.transportingThings.Count; i++)
        {
            transportingThingIds[i] = (mm.battleThings.IndexOf(t.transportingThings[i]));
        }
        for (int i =0;i< t.noTargetSpawnedThings.Count; i++)
        {
            // Null entries are skipped, so this list can be shorter than the source list.
            if (t.noTargetSpawnedThings[i] != null)
            {
                noTargetSpawnedThingsIds.Add(mm.battleThings.IndexOf(t.noTargetSpawnedThings[i]));
            }
        }
        certainPosIsSet = t.certainPosIsSet;
        // The certain position is written only when set; otherwise these fields keep their
        // previous values, 0 for a fresh snapshot.
        if (certainPosIsSet > 0)
        {
            certainPosX = t.certainPos.x;
            certainPosY = t.certainPos.y;
        }
        permaId = t.permaId;
        if (t.playerThatAppliedBurnOrPoison != null)
        {
            playerThatAppliedBurnOrPoisonId = t.playerThatAppliedBurnOrPoison.id;
        }
        else
        {
            // -1 stands for no player.
            playerThatAppliedBurnOrPoisonId = -1;
        }
        lastLevelDurationWhereWeWereNotIdle = t.lastLevelDurationWhereWeWereNotIdle;
        unSpawnDelay = t.unSpawnDelay;
        spawnLockStep = t.spawnLockStep;
        campaignCharacterTechName = "";
        // Stats are copied into a fresh record keyed by player id and type id.
        statRecorderData = new StatRecorderData(t.player.id, t.thingType.id);
        statRecorderData.survivedUntilGameEnd = t.statRecorder.survivedUntilGameEnd;
        statRecorderData.kills = t.statRecorder.kills;
        statRecorderData.resourcesEarnedEver = t.statRecorder.resourcesEarnedEver;
        statRecorderData.healedAmount = t.statRecorder.healedAmount;
        statRecorderData.thingsSpawnedCount = t.statRecorder.thingsSpawnedCount;
        statRecorderData.abilitiesCast = t.statRecorder.abilitiesCast;
        neutralWillNotJoinOtherCircles = t.neutralWillNotJoinOtherCircles;
        arrowCountDatas = new ArrowCountCooldownData[t.shooting.abilityArrowsCount.Count];
        abilityEffectDatas = new AbilityEffectData[t.abilityEffects.Count];

        // j walks the preallocated array in step with the dictionary enumeration, so slot i holds
        // the ith ability pair.
        int j = 0;
        foreach(KeyValuePair<Ability,int> kvp in t.shooting.abilityArrowsCount)
        {
            arrowCountDatas[j] = new ArrowCountCooldownData(kvp.Key.id, kvp.Value, t.shooting.GetAbilityCoolDown(kvp.Key));
            ++j;
        }
        j = 0;
        foreach(AbilityEffect ae in t.abilityEffects)
        {
            abilityEffectDatas[j] = new AbilityEffectData(ae);
            j++;
        }
        // Both following ids default to -1 and are filled only when the followed thing still
        // exists according to ThingNotNull.
        followingPermaID = -1;
        followingAbilityID = -1;
        if (t.movement.following != null && mm.ThingNotNull(t.movement.following.thing) > 0)
        {
            followingPermaID = t.movement.following.thing.permaId;
            if(t.movement.followingAbility != null)
            { 
                followingAbilityID = t.movement.followingAbility.id;
            }
            else
            {
                // A follow target without its ability is logged and saved with ability id -1.
                Debug.LogError("Save: thing is following but followingAbility null");
            }
        }
        refreshDone = 1;
    }
}



/// <summary>
/// Records one ability's remaining arrow count together with its current cooldown.
/// </summary>
[System.Serializable]
public class ArrowCountCooldownData
{
    public int abilityID;
    public int count;
    public int coolDown;
    public ArrowCountCooldownData(int abilityID,int count,int coolDown)
    {
        this.abilityID = abilityID;
        this.count = count;
        this.coolDown = coolDown;
    }
}

/// <summary>
/// Records one active ability effect by ability id, remaining duration and who cast it.
/// </summary>
[System.Serializable]
public class AbilityEffectData
{
    public int abilityID;
    public int duration;
    public int castingThingPermaID;
    public int castingPlayerId;
    public AbilityEffectData(AbilityEffect ae)
    {
        abilityID = ae.ability.id;
        duration = ae.duration;
        castingPlayerId = -1;
        castingThingPermaID = -1;
        if (ae.castingThing != null)
        {
            // A destroyed caster is saved as -1, the same as no caster.
            if (ae.castingThing.hasBeenDestroyed <= 0)
            {
                castingThingPermaID = ae.castingThing.permaId;
            }
        }
        if (ae.castingPlayer != null)
        {
            castingPlayerId = ae.castingPlayer.id;
        }
    }
}
