/*
 * Session kinds; Invalid is -1, so Developer, ApiKey and User are 0 to 2.
 */
namespace Solrania
{
	public enum SessionType
	{
		Invalid = -1,
		Developer,
		ApiKey,
		User
	}
}
