/// <summary>
/// Kinds of flying label, with explicit integer values zero through four.
/// </summary>
public enum FlyingLabelType
{
	message = 0,
	resourceBattle = 1,
	resourceWorld = 2,
	battleCreatureTip = 3,
	damage = 4
};
