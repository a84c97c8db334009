using System;

[System.Serializable] 
public class Speaker
{
    public string technicalName;//Usually not what the player sees

    /// <summary>
    /// playerID is accepted but not stored.
    /// </summary>
    public Speaker(string technicalName, int playerID)
    {
        this.technicalName = technicalName;
    }


}
