/*
 * Selects how an AI aims its shots: concentrated or maximum spread.
 */
using UnityEngine;

public enum AIShootMode
{
	concentrated,
	maxSpread
}
