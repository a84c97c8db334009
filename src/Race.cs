/*
 * Describes a playable race: display data, price and income factors, the types it can recruit, its
 * start things and start recruit tokens. The constructor looks up ManageContent and General on the
 * scene object tagged Manager, so that object must exist before a Race is built. Recruit and
 * StartRecruitToken look types up by ThingID in ManageContent.thingTypes and add each at most
 * once, Recruit and AddStartThings drop types that fail the DLC check, and GetRecruitsString reads
 * recruitList back as text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Race
{
    public int id;

    public string name;

    public string technicalName;

    public string description;

    public string perkDescription;

    public int selectableByPlayer;

    public int selectableInMultiplayer;

    public Sprite sprite;

    public Sprite spriteSmall;

    public int newCircleThingsDescriptionSpeaksOfWaterOnly;

    public Color32 color;

    public int passiveIncomeProfitFactor;

    public int techPriceFactor;

    public int recommendedForAI;

    public int startTerrainTypeId;

    public UnLockable unLockable;

    public VictoryCounts victoryCounts;

    public int randomValue;

    public QuestGiverTypeID firstHostileQuestGiverTypeID;

    public Sprite chooseRaceBackground;

    public ThingType defaultStartRecruitBaseThingType;

    public List<ThingType> recruitList = new List<ThingType>();

    public List<int> specials = new List<int>();

    public List<int> specialParameters = new List<int>();

    public List<ThingPack> startThings = new List<ThingPack>();

    public List<DLCType> inDLCs = new List<DLCType>();

    public List<ThingType> startRecruitTokenThingTypes = new List<ThingType>();

    public List<ThingType> startRecruitBaseThingTypes = new List<ThingType>();

    private GameObject manager;

    private ManageContent manageContent;

    private General general;

    public Race(int id)
    {
        manager = GameObject.FindGameObjectWithTag("Manager");
        manageContent = manager.GetComponent<ManageContent>();
        general = manager.GetComponent<General>();
        this.id = id;
        // Defaults: a race named GhostRace, selectable alone and in multiplayer, both factors at
        // 1000, white color and both victory counts at zero.
        name = "GhostRace";
        technicalName = "";
        description = "";
        perkDescription = "";
        selectableByPlayer = 1;
        selectableInMultiplayer = 1;
        passiveIncomeProfitFactor = 1000;
        techPriceFactor = 1000;
        newCircleThingsDescriptionSpeaksOfWaterOnly = 0;
        color = Color.white;
        startTerrainTypeId = 0;
        firstHostileQuestGiverTypeID = QuestGiverTypeID.goblinKing;
        victoryCounts = new VictoryCounts(0, 0);
    }

    public void Recruit(ThingID thingID)
    {
        ThingType thingType = manageContent.thingTypes[(int)thingID];
        // The ThingID value indexes thingTypes directly; a type named "A thing" is treated as
        // nonexistent, logged and not added.
        if (thingType.name == "A thing")
        {
            Debug2.LogError(name + " trying to add recruit that doesnt exist with id: " + thingType.id);
        }
        else
        {
            // Types that fail the DLC check are dropped without a log.
            if (manageContent.CheckThingTypeDLCRequirements(thingType) <= 0)
            {
                return;
            }
            // The date window applies only when all four month and day values are above zero; both
            // dates are built in the current year, and the type is skipped if now is before the
            // start or after the end. Example: start 1 December, end 31 December, checked on 15
            // December, passes both tests and is added.
            if (thingType.seasonalReqruitEndDay > 0 && thingType.seasonalReqruitEndMonth > 0 && thingType.seasonalReqruitStartDay > 0 && thingType.seasonalReqruitStartMonth > 0)
            {
                DateTime dateTime = new DateTime(DateTime.Now.Year, thingType.seasonalReqruitStartMonth, thingType.seasonalReqruitStartDay);
                DateTime t = new DateTime(DateTime.Now.Year, thingType.seasonalReqruitEndMonth, thingType.seasonalReqruitEndDay);
                if (DateTime.Compare(DateTime.Now, dateTime) < 0)
                {
                    return;
                }
                if (DateTime.Compare(DateTime.Now, t) > 0)
                {
                    return;
                }
            }
            // Duplicates are ignored, so calling Recruit twice with the same id keeps one entry.
            if (!recruitList.Contains(thingType))
            {
                recruitList.Add(thingType);
            }
        }
    }

    public void RemoveRecruit(ThingType t)
    {
        // Removing a type the race lacks only logs an error.
        if (recruitList.Contains(t))
        {
            recruitList.Remove(t);
        }
        else
        {
            Debug2.LogError("Trying to remove recruit from a race that doesnt have it: " + name + ": " + t.name);
        }
    }

    public void AddStartThings(ThingPack tthingPack)
    {
        if (manageContent.CheckThingTypeDLCRequirements(tthingPack.thingType) > 0)
        {
            startThings.Add(tthingPack);
        }
    }

    public void StartRecruitToken(ThingID tid)
    {
        // Index 0 and anything at or beyond thingTypes.Count are rejected with a log; valid types
        // are added once.
        if ((int)tid > 0 && (int)tid < manageContent.thingTypes.Count)
        {
            ThingType item = manageContent.thingTypes[(int)tid];
            if (!startRecruitTokenThingTypes.Contains(item))
            {
                startRecruitTokenThingTypes.Add(item);
            }
        }
        else
        {
            Debug.LogError((object)("Race.RecruitToken: tid out of range: " + tid));
        }
    }

    /// <summary>
    /// Joins recruit names with ", " in list order, e.g. "A, B"; an empty recruitList returns no
    /// text.
    /// </summary>
    public string GetRecruitsString()
    {
        string text = "";
        foreach (ThingType recruit in recruitList)
        {
            if (text != "")
            {
                text += ", ";
            }
            text += recruit.name;
        }
        return text;
    }
}
