using System.Collections.Generic;
using UnityEngine;

public class DefineRanks : MonoBehaviour
{
	/// <summary>
	/// Indexed by rank id.
	/// </summary>
	public List<Sprite> sprites = new List<Sprite>();

	ManageContent mg;

	/// <summary>
	/// Ranks from weak to strong, 200 rating points apart from the default rating of 1000. Runs
	/// after localization, since names come from the "ranks_" phrases.
	/// </summary>
	public void Define()
	{
		mg = GetComponent<ManageContent>();
		mg.ranks.Clear();
		string[] names = { "pumpkin", "silver", "gold", "diamond", "sun" };
		int[] minScores = { 0, 1000, 1200, 1400, 1600 };
		Dictionary<string, string> dict = GetComponent<LocalizationManager>().dictionary;
		for (int i = 0; i < names.Length; i++)
		{
			Rank r = new Rank(i, names[i], minScores[i]);
			if (dict.ContainsKey("ranks_" + r.technicalName))
			{
				r.name = dict["ranks_" + r.technicalName];
			}
			if (i < sprites.Count)
			{
				r.sprite = sprites[i];
			}
			mg.ranks.Add(r);
		}
	}

	/// <summary>
	/// Null when no rank is reached (a negative score, or before Define).
	/// </summary>
	public Rank GetRank(int score)
	{
		Rank rank = null;
		if (mg == null)
		{
			return null;
		}
		foreach (Rank r in mg.ranks)
		{
			if (score >= r.minScore)
			{
				rank = r;
			}
		}
		return rank;
	}
}
