/*
 * Keeps an on/off deity flag that EnableDeitys sets and DisableDeitys clears, and caches sibling
 * components in Awake.
 */
using UnityEngine;

public class ManageDeitys : MonoBehaviour
{
	private General general;

	private ManageContent manageContent;

	private GenerateMap generateMap;

	private ManageUI manageUI;

	private ManageSound manageSound;

	/// <summary>
	/// An int flag: 0 means off and 1 means on; Awake starts it at 0.
	/// </summary>
	private int deitysEnabled;

	private void Awake()
	{
		general = GetComponent<General>();
		manageContent = GetComponent<ManageContent>();
		generateMap = GetComponent<GenerateMap>();
		manageUI = GetComponent<ManageUI>();
		manageSound = GetComponent<ManageSound>();
		deitysEnabled = 0;
	}

	private void Update()
	{
		_ = deitysEnabled;
	}

	public void EnableDeitys()
	{
		deitysEnabled = 1;
	}

	public void DisableDeitys()
	{
		deitysEnabled = 0;
	}
}
