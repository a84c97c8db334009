/*
 * Holds one quest giver type's settings and its list of alternative names. The constructor stores
 * the id, uses its text as the initial technical name and defaults the market grid to 5 rows by 2
 * columns. AddQGName gives each new name the current list count as its id. As a result, name ids
 * match list positions as long as names are only added through AddQGName.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestGiverType{
public int id;
public string technicalName;
public List<PowerType> powerTypes=new List<PowerType>();
public Sprite sprite;
public Sprite spriteLarge;
public Race race;
public ThingType thingType;
public int randomValue;
public TerrainID terrainID;
public int violence;
public int bigArmies;
public int likesCollectingMoney;
public int doesntLikeSpendingMoney;
public List<QGNames> qGNames=new List<QGNames>();
public int marketRows;
public int marketColumns;
public int lastUsedQGNameIndex;
public int spawnedCount;

public QuestGiverType(int id){
    this.id=id;
    this.technicalName=id.ToString() ?? "";
    marketRows=5;
    marketColumns=2;
}

public string GetThreatsString(){
    return "threats here";
}

public void AddQGName(string name,string shortName,string countryName,string description){
    QGNames nameAndDescription=new QGNames(qGNames.Count,name,shortName,countryName,description);
    qGNames.Add(nameAndDescription);
}
}

public class QGNames{
    public int id;
    public string name;
    public string shortName;
    public string countryName;
    public string description;
    public QGNames(int id,string name,string shortName,string countryName,string description){
        this.id=id;
        this.name=name;
        this.shortName=shortName;
        this.countryName=countryName;
        this.description=description;
    }
}
