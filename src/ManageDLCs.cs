/*
 * Tracks which DLCs are installed locally and decides whether a DLC applies to the current game.
 * Ids are treated as indexes into the dlcsAll catalogue, and GainDLC copies matching catalogue
 * entries into dlcsInstalled once each. Offline or single-human games use local ownership;
 * networked games defer to whoever holds host rights.
 */
using System.Collections.Generic;
using UnityEngine;

public class ManageDLCs : MonoBehaviour
{
	public List<DLCType> dlcsInstalled = new List<DLCType>();

	public List<DLCType> dlcsAll = new List<DLCType>();

	private General general;

	private Net net;

	private void Awake()
	{
		general = GetComponent<General>();
		net = GetComponent<Net>();
		dlcsAll.Add(new DLCType(0, "Terraform", 0u));
	}

	public void GainDLC(int tid)
	{
		foreach (DLCType d in dlcsAll)
		{
			if (d.id == tid && !dlcsInstalled.Contains(d))
			{
				dlcsInstalled.Add(d);
			}
		}
	}

	/// <summary>
	/// Concatenates the dlcsAll index of each installed DLC. With three DLCs and 0 and 2 installed
	/// the result is "02"; with none installed it is an empty string.
	/// </summary>
	public string GetInstalledDLCsString()
	{
		if (dlcsAll.Count > 9 && Application.isEditor)
		{
			Debug.LogError("DLC ownership string assumes 1 digit per dlc and up to 10 DLCs with first one being 0");
		}
		string text = "";
		for (int i = 0; i < dlcsAll.Count; i++)
		{
			if (dlcsInstalled.Contains(dlcsAll[i]))
			{
				text += i;
			}
		}
		return text;
	}

	public int CheckDLCApplicability(DLCType d)
	{
		int id = d.id;
		if (id >= dlcsAll.Count || id < 0)
		{
			return 0;
		}
		// Not in multiplayer, or with at most one human, local installation alone decides the
		// result.
		if (general.isMP <= 0 || general.humanPlayersNr <= 1)
		{
			if (dlcsInstalled.Contains(d))
			{
				return 1;
			}
			return 0;
		}
		// Without a local network player the result is 0. A host uses its own installs; other
		// players follow the first player with host rights, then hostPlayerNet.
		if (net.myPlayerNet != null)
		{
			if (net.LocalPlayerHasHostRightsOrIsServer() > 0)
			{
				if (dlcsInstalled.Contains(d))
				{
					return 1;
				}
				return 0;
			}
			foreach (PlayerNet playerNet in net.playerNets)
			{
				if (playerNet.hasHostRights > 0)
				{
					// This is a substring test on the host's ownership string: id 0 matches "02".
					if (playerNet.ownedDLCs.Contains(id.ToString() ?? ""))
					{
						return 1;
					}
					return 0;
				}
			}
			if (net.hostPlayerNet != null)
			{
				if (net.hostPlayerNet.ownedDLCs.Contains(id.ToString() ?? ""))
				{
					return 1;
				}
				return 0;
			}
		}
		return 0;
	}
}
