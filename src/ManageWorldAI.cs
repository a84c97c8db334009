using UnityEngine;

/// <summary>
/// Gives every computer player of the overworld a WorldAI and lets them act at the end of each
/// world turn (WorldManager.EndOfActionPhase, before the circles count their cooldowns down).
/// </summary>
public class ManageWorldAI : MonoBehaviour
{
	General general;

	void Awake()
	{
		general = GetComponent<General>();
	}

	public void StartAIs()
	{
		foreach (Player p in general.players)
		{
			p.worldAI = p.isHumanPlayer > 0 ? null : new WorldAI(p);
		}
	}

	public void EndOfTurnForAIs()
	{
		foreach (WorldCircle wc in general.worldManager.worldCircles)
		{
			wc.bookedByAnotherAICircle = 0;
		}
		foreach (Player p in general.players)
		{
			if (p.worldAI == null)
			{
				continue;
			}
			foreach (WorldThing wt in p.worldThings)
			{
				if (wt != null)
				{
					wt.aiWorldActions.Clear();
					wt.aiOrdersGiven = 0;
				}
			}
			p.worldAI.EndOfTurn(general);
		}
	}
}
