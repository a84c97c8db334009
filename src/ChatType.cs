/*
 * Chat contexts a message belongs to, and who a chat message is addressed to.
 */
using UnityEngine;

public enum ChatType
{
	none,
	matchSetup,
	inGame,
	steamLobbyChat
}

public enum ChatRecipent
{
	all,
	allies,
	chosen
}
