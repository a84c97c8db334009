using System.Collections.Generic;

/// <summary>
/// A set of token kinds that suit a thing type; AI circles pick one set at random and are given
/// tokens from it.
/// </summary>
public class ThingTypeArchetype
{
	public int id;
	public ThingType thingType;
	public List<TokenID> tokenIDs;

	public ThingTypeArchetype(int id, ThingType thingType, TokenID[] ids)
	{
		this.id = id;
		this.thingType = thingType;
		tokenIDs = new List<TokenID>(ids);
	}
}
