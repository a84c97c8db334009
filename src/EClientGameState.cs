// Steam: defines the public game state
// !! Note that game state isn't tied to a person's lobby state
//    eg: "Looking for match" is a lobby concept, but would report to other
//        friends as C_EClientGameActive
public enum EClientGameState
{
	/// <summary>
	/// Explicit values keep these stable.
	/// </summary>
	k_EClientGameActive = 0,
	k_EClientGameWinner = 1,
	k_EClientGameLoser = 2,
};
