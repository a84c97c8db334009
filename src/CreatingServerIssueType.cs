/*
 * Issues when creating a server: none, servers full, or a wrong build number.
 */
using UnityEngine;
using UnityEngine.UI;

public enum CreatingServerIssueType
{
	none,
	serversFull,
	wrongBuildNumber
}
