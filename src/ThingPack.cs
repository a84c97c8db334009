/// <summary>
/// Pairs a ThingType with countMin and countMax; Race keeps these as start things.
/// </summary>
public class ThingPack
{
	public ThingType thingType;

	public int countMin;

	public int countMax;

	public ThingPack(ThingType thingType, int countMin, int countMax)
	{
		this.thingType = thingType;
		this.countMin = countMin;
		this.countMax = countMax;
	}
}
