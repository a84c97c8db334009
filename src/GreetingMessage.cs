/*
 * Greeting message variants: other, zombie and necromancer.
 */
using UnityEngine;

public enum GreetingMessage
{
	other,
	zombie,
	necromancer,
}
