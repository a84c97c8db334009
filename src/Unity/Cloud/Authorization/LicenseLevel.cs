/*
 * License tiers with the explicit values 0, 10, 20 and 30.
 */
namespace Unity.Cloud.Authorization
{
	public enum LicenseLevel
	{
		None = 0,
		Personal = 10,
		Plus = 20,
		Pro = 30
	}
}
