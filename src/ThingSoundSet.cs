/*
 * Groups sounds by purpose under one tech name; every list starts empty.
 */
using System.Collections.Generic;

public class ThingSoundSet
{
    public string techName;

	public List<Sound> ready = new List<Sound>();
	public List<Sound> selected = new List<Sound>();
	public List<Sound> confirm = new List<Sound>();
	/// <summary>
	/// Ability sounds are keyed by string, so each key holds at most one Sound.
	/// </summary>
	public Dictionary<string, Sound> abilitySelected = new Dictionary<string, Sound>();
	public List<Sound> death = new List<Sound>();
	public List<Sound> misc = new List<Sound>();

    public ThingSoundSet(string techName)
    {
        this.techName = techName;
    }
}
