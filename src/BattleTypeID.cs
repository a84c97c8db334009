/*
 * Battle kinds: a regular battle, several objective variants, and the final battle.
 */
using UnityEngine;

public enum BattleTypeID
{
	regularBattle,
	rangeFort,
	ambush,
	surviveXTurns,
	escapeToPointX,
	assassinateThingY,
	mineAllMines,
	tunnel,
	finalBattle
}
