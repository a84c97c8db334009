using UnityEngine;

/// <summary>
/// Sizes and makeups of guard groups.
/// </summary>
public enum GuardGroupType
{
	boss,			// multiple creatures, 1 creatures maybe bosses and includes creatures
	smallGroup,		// bigger guard group, but no boss creatures
	mass			// super huge crowd of smaller guards
}
