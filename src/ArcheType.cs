using System.Collections.Generic;

/// <summary>
/// A set of token kinds that suit an ability; AI circles pick one set at random and are given
/// tokens from it.
/// </summary>
public class ArcheType
{
	public int id;
	public Ability ability;
	public List<TokenID> tokenIDs;

	public ArcheType(int id, Ability ability, TokenID[] ids)
	{
		this.id = id;
		this.ability = ability;
		tokenIDs = new List<TokenID>(ids);
	}
}
