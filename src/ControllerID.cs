/*
 * Who may control something: either side, only a human, or only an AI.
 */
using UnityEngine;

public enum ControllerID
{
	humanOrAI,
	onlyHuman,
	onlyAI
}
