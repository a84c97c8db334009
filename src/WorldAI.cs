using System.Collections.Generic;

/// <summary>
/// A computer player of the overworld. Once circle attacks have started, each of its circles that
/// borders a human circle gets an attack cooldown (shorter for hunters); when the cooldown is at 0,
/// all its units there are ordered into the bordering human circle where it is strongest compared
/// to the defender, one attacking circle per target and turn. The human sees the orders and they
/// are carried out when the human ends the turn.
/// </summary>
public class WorldAI
{
	public Player player;

	public WorldAI(Player player)
	{
		this.player = player;
	}

	public void EndOfTurn(General general)
	{
		foreach (WorldCircle wc in new List<WorldCircle>(player.worldCircles))
		{
			wc.aiCircleActions.Clear();
			if (wc.discovered <= 0 || wc.NumberOfPlayersUnits(player) <= 0 || wc.HasHumanPlayerThingsInIt() > 0)
			{
				continue;
			}
			foreach (WorldCircle adj in wc.adjecentCircles)
			{
				if (adj.discovered > 0 && adj.player != null && adj.player.isHumanPlayer > 0 && adj.bookedByAnotherAICircle <= 0)
				{
					wc.aiCircleActions.Add(new AICircleAction(wc, adj, wc.GetPlayerStrength(player) - adj.GetPlayerStrength(adj.player)));
				}
			}
			if (wc.aiCircleActions.Count <= 0)
			{
				continue;
			}
			if (wc.attackDoolDown < 0)
			{
				if (general.worldManager.CirclesHaveStartedAttackingPlayer() > 0)
				{
					if (wc.HasHunterThingsInit() > 0)
					{
						wc.SetAttackCooldownToHunterValue();
					}
					else
					{
						wc.SetAttackCooldownToMax();
					}
					wc.RefreshCircleBadgeContentDontCreateNew();
				}
			}
			else if (wc.attackDoolDown == 0)
			{
				AICircleAction best = wc.aiCircleActions[0];
				foreach (AICircleAction ca in wc.aiCircleActions)
				{
					if (ca.value > best.value)
					{
						best = ca;
					}
				}
				best.targetCircle.bookedByAnotherAICircle = 1;
				foreach (WorldThing wt in wc.worldThings)
				{
					if (wt != null && wt.player == player)
					{
						AIWorldThingAction action = new AIWorldThingAction(AIWorldThingActionType.move, best.targetCircle, best.value);
						wt.aiWorldActions.Add(action);
						wt.worldThingOrders.AddAndOverwriteNewOrder(general.manageOrders.CreateWorldMovementOrder(wt, action.targetCircle));
						wt.aiOrdersGiven = 1;
					}
				}
			}
		}
	}
}
