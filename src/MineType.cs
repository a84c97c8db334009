using System.Linq;
using UnityEngine;

public class MineType
{
    public int id;                       //What internal mine type is this?
    public string technicalName;         //What is our determined name for this mine type?
    public string name;                  //What is our in-game name for this mine type?
    public int production;               //How much money does this mine generate per month?
    public int totalResources;           //How many total resources are available for this mine type?
    public Sprite sprite;                //What is the icon for this mine type from the game?

    /// <summary>
    /// Only the id is set here; the other fields stay zero or null until assigned after
    /// construction.
    /// </summary>
    public MineType(int id)
    {
        this.id = id;
    }
}
