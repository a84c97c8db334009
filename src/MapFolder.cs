/*
 * Plain holder for a map folder's numeric id, technical and display names, description and preview
 * sprite.
 */
using UnityEngine;

public class MapFolder
{
    public int id;
    public string name;
    public string techName;
    public string description;
    public Sprite sprite;

    /// <summary>
    /// Note the parameter order: techName comes before name.
    /// </summary>
    public MapFolder(int id, string techName, string name, string description, Sprite sprite)
    {
        this.id = id;
        this.techName = techName;
        this.name =name;
        this.description = description;
        this.sprite = sprite;
    }
}
