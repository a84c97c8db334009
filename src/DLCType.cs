/// <summary>
/// Record of one DLC: a numeric id, a display name and an unsigned app id.
/// </summary>
public class DLCType
{
	public int id;

	public string name;

	public uint appIDUInt;

	public DLCType(int id, string name, uint appIDUInt)
	{
		this.id = id;
		this.name = name;
		this.appIDUInt = appIDUInt;
	}
}
