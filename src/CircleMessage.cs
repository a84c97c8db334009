using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;

public class CircleMessage : MonoBehaviour
{
    public Text text;
    public WorldCircle worldCircle;
    General general;

    /// <summary>
    /// general is set only after the null check.
    /// </summary>
    public void Init(WorldCircle worldCircle, string str, Color color, General general)
    {
        //note: for some reason, on the first turn of a save load of the 2nd part, the worldcircle can be null
        //so we destroy the message
        if(worldCircle == null)
        {
            Destroy(gameObject);
            return;
        }
        this.general = general;
        this.worldCircle = worldCircle;
        text.text = str;
        text.color = color;
        
    }

    /// <summary>
    /// Unregisters from worldUI.circleMessages before destroying, so the list holds no destroyed
    /// entries.
    /// </summary>
    public void Remove()
    {
        general.worldUI.circleMessages.Remove(this);
        Destroy(gameObject);
    }
}
