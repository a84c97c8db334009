/*
 * Builds the overworld's list of areas and their prefab objects. It first tries a JSON area map
 * through AreaMapSaving and falls back to a ring layout around a centre when loading yields no
 * valid map. Owners are cycled round-robin through the non-human players, and start and goal areas
 * are recorded in shared fields. Once the areas exist, all pairs are linked as neighbours by
 * distance, and the goal area gets its first circle discovered. Init must run before
 * GenerateOrLoadAreas, because it caches the sibling components and the base unit w.
 */
using UnityEngine;
using System.Collections.Generic;

public class AreaGenerator : MonoBehaviour
{
	public GameObject worldCirclePrefab;
	public Transform worldContent;
	public List<Area> areas = new List<Area>();
	public int roundMax = 0;
	public int areaRoundMax;
	public float worldRotation;
	public float w;
	public Area startArea = null;
	public Area goalArea = null;
	General general;
	ManageContent manageContent;
	WorldManager worldManager;
	AreaMapSaving areaMapSaving;
	public GameObject areaPrefab;

	public void Init()
	{
		general = GetComponent<General>();
		manageContent = GetComponent<ManageContent>();
		worldManager = GetComponent<WorldManager>();
		areaMapSaving = GetComponent<AreaMapSaving>();
		w = 1f * worldManager.worldVisualScale;
		worldRotation = 90;
		areaRoundMax = 4;
	}

	public void GenerateOrLoadAreas()
	{
		CleanLastGame();
		// The map size can ask for zero rounds, but every area is treated as at least one round
		// wide.
		roundMax = Mathf.Max(general.selectedMapSize.areaRounds, 1); 
		areaRoundMax = Mathf.Max(areaRoundMax, 0);
		// Only non-human players whose id is at or above firstPlayerIdThatsHumanOrAI become area
		// owners.
		List<Player> tplayers = new List<Player>();
		foreach(Player p in general.players)
		{
			if(p.id >= general.firstPlayerIdThatsHumanOrAI)
			{
				if (p.isHumanPlayer<=0)
				{
					tplayers.Add(p);
				}
			}
		}
		string areaMapFname = "";
		if(general.selectedMonsterHuntType != null)
		{
			areaMapFname = general.selectedMonsterHuntType.areaMapFname;
		}
		AreaMapSave ars = areaMapSaving.Load(areaMapFname);
		// Stays -1 when no map was read or it had fewer than two entries;
		// CreateAreasFromAreaMapSave returns 0 when start or goal is missing and 1 on success.
		int result = -1;
		if(ars != null)
		{
			if(ars.areaMapDatas.Length >= 2)
			{
				result = CreateAreasFromAreaMapSave(ars, tplayers);
			}
		}
		if(result <= 0)
		{
			Debug.LogError("Area map invalid (" + result + ")" + areaMapFname + " generating default");
			// Drops any areas a failed load already created, so the ring layout starts from an
			// empty list.
			CleanLastGame();
			GenerateAreasInsteadOfLoading(tplayers);
		}

		if(general.overWorldGamesStarted <= 1)
		{
			startArea.terrainType = manageContent.terrainTypes[0];
		}

		startArea.GenerateAreaCircles();//ensure start area is generated
		foreach(Area a in areas)
		{
			Vector2 pos = new Vector2(a.xx, a.yy);
			foreach(Area a2 in areas)
			{
				if(a.id != a2.id)
				{
					Vector2 pos2 = new Vector2(a2.xx, a2.yy);
					float width = CalcAreaWidth(a.roundMax, a2.roundMax, w);
					// With w = 1 and both areas at roundMax 3, width is 7, so areas closer than 8
					// become neighbours; the Contains checks keep each link single and symmetric.
					if(Vector2.Distance(pos, pos2) < width + w
						&& !a.adjecentAreas.Contains(a2) && !a2.adjecentAreas.Contains(a))
					{
						a.adjecentAreas.Add(a2);
						a2.adjecentAreas.Add(a);
					}
				}
			}
		}
		foreach(Area a in areas)
		{
			// The goal area's circles are created on demand, so only the first one can be revealed
			// here.
			if(a.isGoalArea>0)
			{
				if(a.generated<=0)
					a.GenerateAreaCircles();
				a.worldCircles[0].Discover(1);
			}
			a.ReCreateBadge();
		}
	}

	void GenerateAreasInsteadOfLoading(List<Player> tplayers)
	{
		float xx = 0;
		float yy = 0;
		int playerIndex = 0;
		// Flooring a value from 0 to 2.99 gives 0, 1 or 2, so at least three terrain types must
		// exist; this also needs at least one entry in tplayers.
		int terrainId = Mathf.Clamp(Mathf.FloorToInt(UnityEngine.Random.Range(0, 2.99f)), 0, manageContent.terrainTypes.Count);
		CreateArea(xx, yy, 0, 0, tplayers[playerIndex], general.manageContent.terrainTypes[terrainId], null);
		playerIndex++;
		for(int r = 1; r <= areaRoundMax; r++)
		{
			// Ring r holds round(2πr) areas: 6, 13, 19 and 25 for rings 1 to 4, giving 64 areas
			// with the centre.
			int c = Mathf.RoundToInt(Mathf.PI * 2 * r);
			float width = CalcAreaWidth(roundMax, roundMax, w);
			// Rings are spaced one full area width apart, e.g. roundMax 2 and w 1 give (2+2+1)*1 =
			// 5 units per ring.
			float distanceToCenter = r * width;
			for(int i = 0; i < c; i++)
			{
				float rotation = worldRotation + (360f / c) * i;
				float cx = distanceToCenter * Mathf.Sin(rotation * Mathf.Deg2Rad);
				float cy = distanceToCenter * Mathf.Cos(rotation * Mathf.Deg2Rad);
				TerrainType tt = general.manageContent.terrainTypes[0];
				terrainId = Mathf.Clamp(Mathf.FloorToInt(UnityEngine.Random.Range(0, 2.99f)), 0, manageContent.terrainTypes.Count);
				if(playerIndex >= tplayers.Count)
				{
					Debug.LogError("aiplayerindex (" + playerIndex + ") out of range: tplayers.count: " + tplayers.Count);
				}
				else if(terrainId >= manageContent.terrainTypes.Count)
				{
					Debug.LogError("Terrainid (" + terrainId + ") out of range: " + terrainId);
				}
				else
				{
					// The sine and cosine are swapped into x and y, so with worldRotation 90 the
					// first area of each ring sits straight above the centre.
					CreateArea(xx + cy, yy + cx, r, i, tplayers[playerIndex], manageContent.terrainTypes[terrainId], null);
					playerIndex++;
					if(playerIndex >= tplayers.Count)
					{
						playerIndex = 0;
					}
				}
			}
		}

		goalArea = areas[0];
		// The goal is the centre area; the start is index 7 (the first area of ring 2) when it
		// exists, otherwise the last area.
		startArea = areas[Mathf.Max(areas.Count - 1, 1)];
		if(areas.Count > 7)
		{
			startArea = areas[7];
		}

		// Because the offset is 0, the hostile and treasure pattern depends on idInRound alone;
		// argument 1 is the value the loader uses for legendary entries.
		int offsetTreasuryPattern = 0;
		foreach(Area a in areas)
		{
			if(a.id != startArea.id && a.id != goalArea.id)
			{
				if(a.round == 1)
				{
					if((a.idInRound + offsetTreasuryPattern) % 2 == 1)
						a.BecomeHostileArea();
					else 
						a.BecomeTreasureArea(1);
				}
				else if(a.round == 2)
				{
					// In ring 2, only every third area (idInRound 1, 4, 7, …) becomes a plain
					// treasure; the rest stay empty.
					if((a.idInRound + offsetTreasuryPattern) % 3 == 1)
						a.BecomeTreasureArea(0);
				}
				else if(a.round == 3)
				{
					if((a.idInRound + offsetTreasuryPattern) % 4 == 1)
						a.BecomeTreasureArea(1);
					else if((a.idInRound + offsetTreasuryPattern) % 4 == 2)
						a.BecomeHostileArea();
				}
				else
				{
					if((a.idInRound + offsetTreasuryPattern) % 2 == 1)
						a.BecomeHostileArea();
					else 
						a.BecomeTreasureArea(1);
				}
			}
		}
	}

	public float CalcAreaWidth(int roundMax1, int roundMax2, float w)
	{
		// Equals (roundMax1 + roundMax2 + 1) * w, e.g. roundMax 3 and 2 with w 1 give 6.
		return roundMax1 * w + roundMax2 * w + w;
	}

	/// <summary>
	/// Null entries are skipped, and saved positions are scaled by worldVisualScale. If several
	/// entries carry the start flag, the last one wins, and an entry flagged as both start and goal
	/// only becomes the start.
	/// </summary>
	int CreateAreasFromAreaMapSave(AreaMapSave ars, List<Player> tplayers)
	{
		int playerIndex = 0;
		foreach(AreaMapData ar in ars.areaMapDatas)
		{
			if(ar != null)
			{
				int terrainId = Mathf.Clamp(Mathf.FloorToInt(UnityEngine.Random.Range(0, 2.99f)), 0, manageContent.terrainTypes.Count);
				if(playerIndex >= tplayers.Count)
				{
					playerIndex = 0;
				}
				Player p = tplayers[playerIndex];
				Area area = CreateArea(ar.xx * worldManager.worldVisualScale, ar.yy * worldManager.worldVisualScale, 0, 0, p, general.manageContent.terrainTypes[terrainId], ar);
				playerIndex++;
				if(ar.roundMax > 0)
				{
					area.roundMax = ar.roundMax;
				}
				if(ar.isStartArea > 0)
				{
					startArea = area;
					area.isStartArea = 1;
				}
				else if(ar.isGoalArea > 0)
				{
					goalArea = area;
					area.isGoalArea = 1;
				}
				// Plain treasure takes priority over legendary, which takes priority over hostile.
				if(ar.isTreasureArea > 0)
				{
					area.BecomeTreasureArea(0);
				}
				else if(ar.isLegendaryTreasureArea > 0)
				{
					area.BecomeTreasureArea(1);
				}
				else if(ar.isHostileArea > 0)
				{
					area.BecomeHostileArea();
				}
			}
		}
		if(startArea == null)
		{
			Debug.LogError("Startarea null");
			return 0;
		}
		if(goalArea == null)
		{
			Debug.LogError("Goalarea null");
			return 0;
		}
		return 1;
	}

	public void CleanLastGame()
	{
		startArea = null;
		goalArea = null;
		worldManager.worldCircles.Clear();
		areas.Clear();
		foreach(Transform t in worldContent)
		{
			// Unity's Destroy takes effect at the end of the frame, so the children are still
			// present during the rest of this call.
			Destroy(t.gameObject);
		}
	}

	Area CreateArea(float xx, float yy, int round, int idInRound, Player p, TerrainType tt, AreaMapData areaMapData)
	{
		// Ids begin at 1 and equal the area's index in the list plus one.
		Area a = new Area(areas.Count + 1, xx, yy, round, idInRound, p, tt, general, areaMapData);
		areas.Add(a);
		GameObject co = Instantiate(areaPrefab, new Vector3(xx, yy), Quaternion.identity, general.worldManager.worldCirclesParent.transform);
		a.areaObject = co.GetComponent<AreaObject>();
		return a;
	}

	/// <summary>
	/// Unlike the start-up pass, this reveals every circle of the goal area, creating them first if
	/// needed.
	/// </summary>
	public void DiscoverGoalArea()
	{
		if(goalArea != null)
		{
			if(goalArea.generated <= 0)
				goalArea.GenerateAreaCircles();
			foreach(WorldCircle wc in goalArea.worldCircles)
			{
				wc.Discover(1);
			}
		}
	}
}
