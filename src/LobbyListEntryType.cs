/// <summary>
/// Kinds of lobby list entries, numbered 0 to 3 in declaration order.
/// </summary>
public enum LobbyListEntryType
{
	lobby,
	server,
	history,
	solrania
}
