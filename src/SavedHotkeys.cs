using System.Collections.Generic;

/// <summary>
/// Hotkey file contents: keyKeys[i] names a hotkey, keyValues[i] is its KeyCode name.
/// </summary>
[System.Serializable]
public class SavedHotkeys
{
	public List<string> keyKeys = new List<string>();
	public List<string> keyValues = new List<string>();
}
