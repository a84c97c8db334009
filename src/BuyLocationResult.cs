/*
 * Result of checking a buy location: ok, or one of four other outcomes.
 */
using UnityEngine;

public enum BuyLocationResult
{
	ok,
	king,
	anyAlly,
	snakeEnd,
	playerIsNull
}
