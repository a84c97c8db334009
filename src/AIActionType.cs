/*
 * Kinds of action an AI can take: buy, move, shoot, ability.
 */
using Priority_Queue;
using UnityEngine;

public enum AIActionType
{
	buy,
	move,
	shoot,
	ability
}
