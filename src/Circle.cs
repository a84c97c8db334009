/*
 * Holds one map circle's contents and keeps per-player views of them. Each Thing added or removed
 * updates the shared things list, the owner's ourThings, and each player's fightableThings and
 * hostileThings. Queries read these lists by player id, so player ids must index
 * circlePlayerLists. CheckBuyLocation decides where a player may buy a unit, based on snake ends,
 * nearby own or allied units, or a king within spawn range. Init and the helpers rely on the
 * General and ManageMatch references that Awake resolves.
 */
using System.Collections.Generic;
using UnityEngine;

public class Circle : MonoBehaviour
{
    public int id;
    public Circle thisCircle;
    public List<Thing> things=new List<Thing>();
    public List<DeadThing> deadThings=new List<DeadThing>();
    public List<CirclePlayerList> circlePlayerLists =new List<CirclePlayerList>(); // this is a list because we don't yet have the total amount of players at Awake() 
    public V2Int currentPos;
    public V2Int lowerLeftCornerPos;
    public int shortTimer;
    public int shortTimerDuration;

    public int poisonDurationMultiplier=0;
    public int poisonEffectMultiplier=0;

    public int burnDurationMultiplier=0;
    public int burnEffectMultiplier=0;

    public int freezeDurationMultiplier=0;
    public int freezeEffectMultiplier=0;
    private int lastGameStepofIncreasingDifficultyByTime=0;

    public int tempDist;
    
    GameObject manager;
    General general;
    ManageContent manageContent;
    ManageMatch manageMatch;
    Net net;
    GenerateMap generateMap;
    ManageUI manageUI;
    ManageSound manageSound;

    ///=====TERAINTYPE
    public TerrainType terrainType;

    void Awake()
    {
        manager=GameObject.FindGameObjectWithTag("Manager");
        general=manager.GetComponent<General>();
        manageContent=general.manageContent;

        manageMatch=general.manageMatch;
        net=general.net;
        generateMap=manageMatch.generateMap;
        manageUI=manager.GetComponent<ManageUI>();
        manageSound=general.manageSound;
        
        thisCircle=GetComponent<Circle>();
        // The timer starts halfway: a duration of 2000 gives 1000.
        this.shortTimerDuration=2000;
        this.shortTimer=shortTimerDuration/2;

        // There is one CirclePlayerList for each player present at Awake, indexed by player id;
        // players added later get no entry.
        for(int i=0;i<general.players.Count;i++)
        {
            this.circlePlayerLists.Add(new CirclePlayerList());
        }
    }

    public void Init(int id,int xx,int yy,TerrainType tterrainType,int tdifficulty)
    {
        this.id=id;
        SetCurrentPos(new V2Int(xx,yy));
        this.terrainType=tterrainType;
        // The corner is the centre minus half the circle size and a half connection length on both
        // axes. For example, centre (100,100), size 20 and half connection 5 give (85,85). Integer
        // division drops the remainder, so a size of 21 also subtracts 10.
        lowerLeftCornerPos=new V2Int(currentPos.x-general.circleSizeInNodes/2-general.halfConnectionLength,currentPos.y-general.circleSizeInNodes/2-general.halfConnectionLength);
        RefreshWithTerrainType();
    }

    public void SetCurrentPos(V2Int pos)
    {
        currentPos=pos;
    }

    public void RefreshWithTerrainType()
    {
        // A terrain without a prefab logs an error but still starts the terrain's ambient sound.
        if(terrainType.prefab!=null)
        {
            Instantiate(terrainType.prefab,Vector3.zero,Quaternion.identity,this.transform);
        }
        else{Debug.LogError(terrainType.technicalName+" prefab null");}
        

        general.manageSound.PlayAmbientWithTerrainType(this.terrainType);
    }

    public int PointIsInCircle(int xx,int yy,int paddingCircle,int useNarrowConnection=0)
    {
        return 1;
    }

    public void ShowVisualsOfCirclesAndCircleThings()
    {
        foreach(Thing thing in things)
        {
            // Null things and things that have a transporter are skipped.
            if(manageMatch.ThingNotNull(thing)>0 && manageMatch.ThingIsNull(thing.transportedBy)>0)
            {
                thing.ShowVisual();   
            }
        }
    
        foreach(DeadThing deadThing in deadThings)
        {
            deadThing.ShowVisual();
        }
    }


    V2Int RandomPosInThisCircleDeterministic(int padding)
    {
        // The offset length comes from general.rnd.Range keyed by this object's name, between 500
        // and half the circle size minus padding. It is applied in a deterministic direction from
        // the centre.
        return V2Int.APlusB(currentPos,general.TranslateInRandomDirectionDeterministic(currentPos,general.rnd.Range(this.name, 500, general.circleSizeInNodes/2 -padding)));
    }

    public int ContainsPlayerThings(Player tplayer)
    {
        // Reads the cached ourThings list instead of scanning things.
        if(circlePlayerLists[tplayer.id].ourThings.Count > 0)
        {
            return 1;
        }
        return 0;
    }
    public int ContainsAnyPlayersThingsThatAreVisible()
    {
        // Returns 1 as soon as any visible player (isVisible above 0) has a thing here.
        foreach(Player iteratePlayer in general.players)
        {
            if(iteratePlayer.isVisible>0)
            {
                if(circlePlayerLists[iteratePlayer.id].ourThings.Count > 0)
                {
                    return 1;
                }
            }
        }
        return 0;
    }

    public int ContainsPlayerThingsOfType(Player tplayer, ThingType ttype)
    {
        foreach(Thing t in circlePlayerLists[tplayer.id].ourThings)
        {
            if(t.thingType == ttype)
            {
                return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Counts things of every owner, unlike the per-player queries.
    /// </summary>
    public int ThingsOfTypeCount(ThingType ttype)
    {
        int count=0;
        foreach(Thing t in things)
        {
            if(t.thingType == ttype)
            {
                count++;
            }
        }
        return count;
    }

    public int ContainsHostilesToPlayer(Player tplayer)
    {
        if(circlePlayerLists[tplayer.id].hostileThings.Count > 0)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Keeps every per-player list in step with things. RemoveThing mirrors this and relies on
    /// CanBeFoughtByPlayer and IsHostileForPlayer giving the same answers as when the thing was
    /// added; otherwise stale entries remain.
    /// </summary>
    public void AddThing(Thing tthing)
    {
        things.Add(tthing);
        circlePlayerLists[tthing.player.id].ourThings.Add(tthing);

        foreach(Player p in general.players)
        {
            if(tthing.CanBeFoughtByPlayer(p)>0)
            {
                circlePlayerLists[p.id].fightableThings.Add(tthing);

                // Reshuffling is limited to once per battleThings.Count / 5 game steps for each
                // player. For example, with 50 battle things and a last shuffle at step 100, the
                // next shuffle can happen from step 111. With fewer than 5 battle things, any
                // later step qualifies.
                if(circlePlayerLists[p.id].lastGameStepOfShuffling + manageMatch.battleThings.Count / 5 < net.gameStepId)
                {
                    circlePlayerLists[p.id].lastGameStepOfShuffling=net.gameStepId;
                    circlePlayerLists[p.id].fightableThings=general.ListThingShuffledDeterministic(circlePlayerLists[p.id].fightableThings);
                }
            }
            if(tthing.IsHostileForPlayer(p)>0)
            {
                circlePlayerLists[p.id].hostileThings.Add(tthing);
            }
        }
        
    }
    public void RemoveThing(Thing tthing)
    {
        things.Remove(tthing);
        Player tplayer=tthing.player;
        circlePlayerLists[tplayer.id].ourThings.Remove(tthing);

        foreach(Player p in general.players)
        {
            if(tthing.CanBeFoughtByPlayer(p)>0)
            {
                circlePlayerLists[p.id].fightableThings.Remove(tthing);

                // Uses the same limited deterministic reshuffle as AddThing, so a removal can also
                // reorder fightableThings.
                if(circlePlayerLists[p.id].lastGameStepOfShuffling + manageMatch.battleThings.Count / 5 < net.gameStepId)
                {
                    circlePlayerLists[p.id].lastGameStepOfShuffling=net.gameStepId;
                    circlePlayerLists[p.id].fightableThings=general.ListThingShuffledDeterministic(circlePlayerLists[p.id].fightableThings);
                }
            }
            if(tthing.IsHostileForPlayer(p)>0)
            {
                circlePlayerLists[p.id].hostileThings.Remove(tthing);
            }
        }
    }

    /// <summary>
    /// Returns the first rule that fails for buying buyableThingType at tpos1000, or ok. Snake
    /// bodies only need an adjacent snake end. Types with buildNearAnyOtherUnitType need any
    /// non-null thing of the buyer or an ally within spawnRangeFromKing. All other types need an
    /// alive king of the buyer or an ally within that range.
    /// </summary>
    public BuyLocationResult CheckBuyLocation(Player tplayer, V2Int tpos1000,ThingType buyableThingType)
    {

        if(tplayer==null)
        {
            return BuyLocationResult.playerIsNull;
        }

        if(buyableThingType.isSnakeBody>0)
        {
            if(GetFirstAdjecentSnakeEnd(tplayer,tpos1000,-1,buyableThingType.snakeAbility) != null )
            {
                return BuyLocationResult.ok;
            }
            
            return BuyLocationResult.snakeEnd;
        }
        

        if(buyableThingType.buildNearAnyOtherUnitType>0)
        {
            foreach(Player p in general.players)
            {
                // Allies are players whose diplomacy entry from tplayer is positive; the buyer
                // itself always counts.
                if(p==tplayer || tplayer.diplomacy[p.id]>0)
                    {
                        // Scans the lists of circles[0], not those of this circle.
                        foreach(Thing iterateT in manageMatch.circles[0].circlePlayerLists[p.id].ourThings)
                        {
                            if(manageMatch.ThingNotNull(iterateT)>0)
                            {
                                if(V2Int.Distance(iterateT.currentPos,tpos1000) <= general.spawnRangeFromKing)
                                {
                                    return BuyLocationResult.ok;
                                }
                            }
                            
                        }
                    }
            }

            return BuyLocationResult.anyAlly;
        }

        foreach(Player p in general.players)
        {
            if(p==tplayer || tplayer.diplomacy[p.id]>0)
            {
                Thing king=p.GetFirstAliveKing();
                if(king!=null)
                {
                    if(V2Int.Distance(king.currentPos,tpos1000) <= general.spawnRangeFromKing)
                    {
                        return BuyLocationResult.ok;
                    }
                }                
            }
        }
        
        // Reached only when no own or allied king is alive and within range.
        return BuyLocationResult.king;
    }

    /// <summary>
    /// Returns the first non-null battle thing of p that has the same snake ability, is the last
    /// part of its snake and lies within 1.9 cells. With a cellSize of 100 that means a distance
    /// under 190.
    /// </summary>
    public Thing GetFirstAdjecentSnakeEnd(Player p, V2Int tpos1000, int mySnakeHeadPermaID ,Ability snakeAbility )    // mySnakeHeadPermaID==-1 means we just check all head with the correct ability type
    {
        foreach(Thing thingI in p.thingsBattle)
        {
            if(manageMatch.ThingNotNull(thingI)>0)
            {
                if(mySnakeHeadPermaID==-1 || thingI.snakeThing.snakeHeadID == mySnakeHeadPermaID)
                {
                    if(
                        thingI.thingType.snakeAbility == snakeAbility && V2Int.Distance(thingI.currentPos,tpos1000) < general.cellSize*19/10
                        && thingI.snakeThing.IsLastPartOfSnake()>0
                    )
                    {
                        return thingI;
                    }
                }
            }
            
        }
        return null;
    }

    ///=======CLOSING AREA
    public int IsVisibleToCamera()
    {
        return 1;
    }

    ///=======UtiLS

    public List<Thing> PlayerThingsInCircle(Player tplayer)
    {
        // Builds a fresh list by scanning things and skipping null entries, rather than returning
        // the cached ourThings list.
        List<Thing> playerThings = new List<Thing>();
        foreach(Thing t in things)
        {
            if(manageMatch.ThingNotNull(t)>0 && t.player==tplayer)
            {
                playerThings.Add(t);
            }
        }
        return playerThings;
    }

    /// <summary>
    /// Filters on CanBeFoughtByPlayer, so it matches fightableThings rather than hostileThings, and
    /// it rebuilds the list on every call.
    /// </summary>
    public List<Thing> HostileToPlayerThings(Player tplayer)
    {
        List<Thing> hostileToPlayerThings = new List<Thing>();
        foreach(Thing t in things)
        {
            if(manageMatch.ThingNotNull(t)>0 && t.CanBeFoughtByPlayer(tplayer)>0)
            {
                hostileToPlayerThings.Add(t);
            }
        }
        return hostileToPlayerThings;
    }


    /// <summary>
    /// Debug dump of each player's list sizes and last shuffle step.
    /// </summary>
    void LogCirclePlayerLists()
    {
            string str="---"+terrainType.name;
            foreach(Player p in general.players)
            {
                str=str+"\n"+p.id+"lastGameStepOfShuffling: "+circlePlayerLists[p.id].lastGameStepOfShuffling;
                str=str+"\n"+p.id+"fightableThings: "+circlePlayerLists[p.id].fightableThings.Count;
                str=str+"\n"+p.id+"hostileThings: "+circlePlayerLists[p.id].hostileThings.Count;
                str=str+"\n"+p.id+"ourThings: "+circlePlayerLists[p.id].ourThings.Count;
                str=str+"\n"+p.id+"ourSpawners: "+circlePlayerLists[p.id].ourSpawners.Count;
            }
            Debug.Log(str);
    }
}
