/// <summary>
/// Holds one thing, its player and the addToSelection and refreshButtonsGroup values for a
/// selection change; the constructor stores them unchanged.
/// </summary>
public class SelectionModifyByOneRequest
{
	public Thing thing;

	public int addToSelection;

	public int refreshButtonsGroup;

	public Player player;

	public SelectionModifyByOneRequest(Thing thing, int addToSelection, int refreshButtonsGroup, Player player)
	{
		this.thing = thing;
		this.addToSelection = addToSelection;
		this.refreshButtonsGroup = refreshButtonsGroup;
		this.player = player;
	}
}
