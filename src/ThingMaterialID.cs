/// <summary>
/// Thing material kinds; notSet is 0 and therefore the default value.
/// </summary>
public enum ThingMaterialID
{
	notSet,
	playerDefault,
	transparent,
	heal,
	damage,
}
