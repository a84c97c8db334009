/*
 * Shows one info panel per counted player during a battle, ordered by setup team and split by
 * separator prefabs when teams are in use. In modes without an overworld, Update rebuilds the list
 * whenever the parent has no children; in modes with one it clears the list every frame. A player
 * counts if their id is at or above firstPlayerIdThatsHumanOrAI, they have spawned by the current
 * lockstep, and they either have no network object or are on a nonzero team and are not a
 * dedicated server host.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ManageIngamePlayerInfos : MonoBehaviour
{
	public GameObject playerIngameInfoPref;

	public GameObject playerIngameInfoTeamSeparatorPref;

	public Transform playerInGameInfosParent;

	private General general;

	/// <summary>
	/// general is assigned here rather than in Awake, so Init must run before the first Update.
	/// </summary>
	public void Init()
	{
		general = GetComponent<General>();
	}

	private void Update()
	{
		if (general.battleIsOngoing <= 0)
		{
			return;
		}
		if (general.gameMode.hasOverWorld > 0)
		{
			if (playerInGameInfosParent.childCount >= 0)
			{
				Clear();
			}
		}
		else if (playerInGameInfosParent.childCount <= 0)
		{
			CreateInfos();
		}
	}

	public void Clear()
	{
		foreach (Transform item in playerInGameInfosParent)
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}
	}

	public void CreateInfos()
	{
		Clear();
		if (general.players == null || general.players.Count <= 0)
		{
			return;
		}
		List<Player> list = new List<Player>(general.players);
		if (list.Count <= 0)
		{
			return;
		}
		list.Sort((Player t1, Player t2) => t1.teamDuringSetup.CompareTo(t2.teamDuringSetup));
		// Teams count as in use only when two adjacent counted players share a nonzero team.
		int num = -1;
		int num2 = 0;
		foreach (Player item in list)
		{
			if (item == null || item.id < general.firstPlayerIdThatsHumanOrAI || item.spawnTurn > general.net.currentLockStepId)
			{
				continue;
			}
			if (!(item.playerNet != null))
			{
				int num3 = item.teamDuringSetup;
				if (num == num3 && num != 0)
				{
					num2 = 1;
					break;
				}
				num = item.teamDuringSetup;
			}
			else if (item.playerNet.isDedicatedServerHost <= 0 && item.playerNet.selectedTeam != 0)
			{
				int num4 = item.teamDuringSetup;
				if (num == num4 && num != 0)
				{
					num2 = 1;
					break;
				}
				num = item.teamDuringSetup;
			}
		}
		num = -1;
		// For example, sorted teams 0, 1, 1, 2 with teams in use give panel, separator, panel,
		// panel, separator, panel.
		foreach (Player item2 in list)
		{
			if (item2 == null || item2.id < general.firstPlayerIdThatsHumanOrAI || item2.spawnTurn > general.net.currentLockStepId)
			{
				continue;
			}
			if (!(item2.playerNet != null) || (item2.playerNet.isDedicatedServerHost <= 0 && item2.playerNet.selectedTeam != 0))
			{
				if (num2 > 0)
				{
					int num6 = item2.teamDuringSetup;
					if (num != -1 && num != num6)
					{
						UnityEngine.Object.Instantiate(playerIngameInfoTeamSeparatorPref, playerInGameInfosParent);
					}
				}
				UnityEngine.Object.Instantiate(playerIngameInfoPref, playerInGameInfosParent).GetComponent<PlayerInGameInfo>().Init(item2);
				num = item2.teamDuringSetup;
			}
		}
	}
}
