using System.Collections.Generic;

/// <summary>
/// Progress file contents: the keys of unlocked content, and per content key (victoryKeys[i]) its
/// wins[i] and losses[i].
/// </summary>
[System.Serializable]
public class SavedProgress
{
	public List<string> unlockedKeys = new List<string>();
	public List<string> victoryKeys = new List<string>();
	public List<int> wins = new List<int>();
	public List<int> losses = new List<int>();
}
