/// <summary>
/// Shop categories; NONE is 7 and count is 8, after the seven real categories.
/// </summary>
public enum TokenShopCategoryID
{
	abilityGeneral,
	abilityFriendly,
	abilityHostile,
	recruit,
	thing,
	world,
	other,
    NONE,
	count
}
