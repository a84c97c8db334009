/*
 * Identifier kinds stored as bytes with explicit codes, so reordering members leaves every value
 * unchanged.
 */
namespace Solrania
{
	public enum IDType : byte
	{
		Invalid = 0,
		Account = 1,
		Proj = 16,
		Env = 17,
		User = 18,
		Developer = 19,
		Team = 20,
		Session = 32,
		TempFile = 49,
		Lobby = 50,
		MatchMaking = 51,
		Message = 52,
		Inbox = 53,
		ConfigRule = 64
	}
}
