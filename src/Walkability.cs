/// <summary>
/// Walkability rules; mustBeEmpty is 0 and therefore the default value.
/// </summary>
public enum Walkability
{
	mustBeEmpty,
	canWalkOnHostiles
}
