using UnityEngine;

/// <summary>
/// The coloured cells over the battle map: the grid (when showGrid is on), where the local player
/// may place the thing being bought, and the reach of its selected unit (movement range, or the
/// range of the ability whose button is hovered). tiles holds the kind per cell; each cell is drawn
/// by a sprite renderer of its own.
/// </summary>
public class TileMapManager : MonoBehaviour
{
	const int tileGrid = 1;
	const int tileBuild = 2;
	const int tileMovement = 3;
	const int tileAbility = 4;

	public Sprite tileSprite;
	public Color[] tileColors = { new Color(0f, 0f, 0f, 0f), new Color(1f, 1f, 1f, 0.08f), new Color(0.3f, 1f, 0.3f, 0.35f), new Color(1f, 1f, 1f, 0.25f), new Color(1f, 0.4f, 0.3f, 0.3f) };
	public int[,] tiles;

	SpriteRenderer[,] renderers;
	GameObject tilesGroup;
	ThingType buildThingType;
	Ability overwriteAbility;
	int overwriteAbilitySetThisFrame;
	Thing lastSelectedThing;
	int refreshNextFrame;
	int tilesShown;

	General general;
	ManageMovement manageMovement;
	ManageUI manageUI;
	ManageSelection manageSelection;
	ManagePhases managePhases;

	void Awake()
	{
		general = GetComponent<General>();
		manageMovement = GetComponent<ManageMovement>();
		manageUI = GetComponent<ManageUI>();
		manageSelection = GetComponent<ManageSelection>();
		managePhases = GetComponent<ManagePhases>();
	}

	public void ClearGrid()
	{
		buildThingType = null;
		overwriteAbility = null;
		lastSelectedThing = null;
		if (tiles != null)
		{
			System.Array.Clear(tiles, 0, tiles.Length);
		}
		Draw();
		refreshNextFrame = 1;
	}

	public void RefreshMapToBuild(ThingType thingType)
	{
		buildThingType = thingType;
		Refresh();
	}

	public void RefreshTileMapNextFrame()
	{
		refreshNextFrame = 1;
	}

	/// <summary>
	/// Called every frame while an ability button is hovered; the preview ends the first frame it
	/// is not.
	/// </summary>
	public void SetOverwriteAbility(Ability ability)
	{
		overwriteAbilitySetThisFrame = 1;
		if (ability != overwriteAbility)
		{
			overwriteAbility = ability;
			refreshNextFrame = 1;
		}
	}

	public void ResetLastSelectedThing()
	{
		lastSelectedThing = null;
		refreshNextFrame = 1;
	}

	void LateUpdate()
	{
		if (overwriteAbilitySetThisFrame <= 0 && overwriteAbility != null)
		{
			overwriteAbility = null;
			refreshNextFrame = 1;
		}
		overwriteAbilitySetThisFrame = 0;
		if (general.battleIsOngoing <= 0 || general.viewID != ViewID.battle || manageMovement.reserved == null)
		{
			if (tilesShown > 0)
			{
				ClearGrid();
			}
			return;
		}
		ThingType creating = manageUI.creatingThing != null ? manageUI.creatingThing.thingType : null;
		if (refreshNextFrame > 0 || creating != buildThingType || manageSelection.GetFirstLocallySelectedThing() != lastSelectedThing)
		{
			buildThingType = creating;
			Refresh();
		}
	}

	void Refresh()
	{
		refreshNextFrame = 0;
		if (manageMovement.reserved == null)
		{
			return;
		}
		int n = manageMovement.mapSizeGrids;
		if (tiles == null || tiles.GetLength(0) != n)
		{
			tiles = new int[n, n];
		}
		Player lp = general.locallyControlledPlayer;
		Thing selected = manageSelection.GetFirstLocallySelectedThing();
		lastSelectedThing = selected;
		int showSelected = (buildThingType == null && selected != null && lp != null && selected.player == lp && managePhases.phase == Phase.giveOrders) ? 1 : 0;
		int showBuild = (buildThingType != null && lp != null && manageUI.currentCircle != null) ? 1 : 0;
		if (showBuild > 0)
		{
			// Cells already holding an ordered unit of ours are not offered again.
			foreach (ThingPlaceHolder tp in lp.thingPlaceHoldersBuild)
			{
				V2Int g = tp != null ? general.CalcGridPos(new V2Int(tp.xx, tp.yy)) : null;
				if (manageMovement.GridPosOutsideGrid(g) <= 0)
				{
					manageMovement.thingPlaceHolderMap[g.x, g.y] = tp;
				}
			}
		}
		for (int y = 0; y < n; y++)
		{
			for (int x = 0; x < n; x++)
			{
				V2Int pos = new V2Int(x * general.cellSize, y * general.cellSize);
				int tile = general.showGrid > 0 ? tileGrid : 0;
				if (showBuild > 0)
				{
					if (manageMovement.reserved[x, y] == null && manageMovement.thingPlaceHolderMap[x, y] == null
						&& manageUI.currentCircle.CheckBuyLocation(lp, pos, buildThingType) == BuyLocationResult.ok)
					{
						tile = tileBuild;
					}
				}
				else if (showSelected > 0 && overwriteAbility != null)
				{
					int d = V2Int.Distance(selected.currentPos, pos);
					if (d <= overwriteAbility.range && d >= overwriteAbility.minRange)
					{
						tile = tileAbility;
					}
				}
				tiles[x, y] = tile;
			}
		}
		if (showSelected > 0 && overwriteAbility == null && selected.thingType.isMobile > 0)
		{
			selected.movement.CalcReachableTiles();
			if (selected.movement.reachableTiles != null)
			{
				foreach (V2Int p in selected.movement.reachableTiles.points)
				{
					tiles[p.x, p.y] = tileMovement;
				}
			}
		}
		Draw();
	}

	void Draw()
	{
		if (tiles == null)
		{
			return;
		}
		int n = tiles.GetLength(0);
		if (renderers == null || renderers.GetLength(0) != n)
		{
			if (tilesGroup != null)
			{
				Destroy(tilesGroup);
			}
			tilesGroup = new GameObject("TileMap");
			renderers = new SpriteRenderer[n, n];
			for (int y = 0; y < n; y++)
			{
				for (int x = 0; x < n; x++)
				{
					GameObject go = new GameObject("Tile");
					go.transform.SetParent(tilesGroup.transform);
					// Cell centres are at whole units, with y squashed by angleY like the things.
					go.transform.position = new Vector3(x, y * general.angleY / 1000f, 0);
					renderers[x, y] = go.AddComponent<SpriteRenderer>();
					renderers[x, y].sprite = tileSprite;
				}
			}
		}
		tilesShown = 0;
		for (int y = 0; y < n; y++)
		{
			for (int x = 0; x < n; x++)
			{
				renderers[x, y].enabled = tiles[x, y] > 0;
				renderers[x, y].color = tileColors[tiles[x, y]];
				tilesShown += tiles[x, y] > 0 ? 1 : 0;
			}
		}
	}
}
