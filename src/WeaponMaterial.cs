/// <summary>
/// Weapon materials, ten members valued 0 through 9.
/// </summary>
public enum WeaponMaterial
{
	flesh,
	wood,
	metal,
	hammer,
	sapling,
	spear,
	wolfRider,
	largeSword,
	snake,
	necromancer
}
