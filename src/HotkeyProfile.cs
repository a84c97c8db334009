/// <summary>
/// A named hotkey profile; its prefix goes into the profile's file name and its saved entry keys.
/// </summary>
public class HotkeyProfile
{
	public string prefix;

	public HotkeyProfile(string prefix)
	{
		this.prefix = prefix;
	}
}
