/*
 * A resource type record; the constructor sets the id, the placeholder name "A resource" and a
 * white color.
 */
using UnityEngine;

public class ResourceType
{
	public int id;

	public string name;

	public string technicalName;

	public Sprite icon;

	public Color color;

	public ResourceType(int tid)
	{
		id = tid;
		name = "A resource";
		color = Color.white;
	}
}
