/*
 * Builds and tears down the battle map's scene objects. Things, circles, arrows, dropped weapons,
 * mines, corpses, orbs and flags are instantiated from prefabs under thingsGroup and most are
 * registered in ManageMatch's lists. GenerationProcess loads the map through MapImporter, then
 * spawns the starting units of players due at the current lock step, either from the overworld
 * circle's world things or from the race's start list. Positions are integers in thousandths of a
 * grid unit, and the screen y is scaled by general.angleY / 1000. CreateThing is the shared entry
 * for units: it checks population and map-fill limits, updates statistics and links overworld
 * world things. CleanLastBattle and CleanLastGame destroy or unload what battles left behind, and
 * arrows are recycled through arrowPool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GenerateMap : MonoBehaviour
{
	public GameObject thingsGroup;
	public GameObject prefThing;
	public GameObject prefCircle;
	public GameObject prefArrow;
	public GameObject prefSplashEffect;
	public GameObject prefDead;
	public GameObject prefDeadArrow;
	public GameObject prefParticlesSparkles;
	public GameObject prefParticlesDust;
	public GameObject prefParticlesBlood;
	public GameObject prefParticlesFireWorks;
	public GameObject prefParticlesResurrect;
	public GameObject prefOrb;
	public GameObject prefProp;
	public GameObject prefMine;
	public GameObject prefDamageParticles;
	public GameObject prefDroppedWeapon;
	/// <summary>
	/// Set in GenerationProcess to one circle's size plus both half connections plus one node.
	/// </summary>
	public int maxDistanceBetweenConnectedCircles;
	/// <summary>
	/// Set by FindMapCentrePos to the middle grid cell of the map, in thousandths.
	/// </summary>
	public V2Int mapCentrePos1000;
	/// <summary>
	/// Holds deactivated arrow GameObjects. ReturnArrowToPool adds to the end, and
	/// InstantiateOrGetArrowGameobjectFromPool takes from the end.
	/// </summary>
	public List<GameObject> arrowPool = new List<GameObject>();
	public GameObject battleTargetFlagPrefab;
	private List<Circle> assignedStartCircles = new List<Circle>();
	/// <summary>
	/// Running sum of the type ids of created things, wrapped to stay at or below 1000000 and reset
	/// to 0 by CleanLastGame.
	/// </summary>
	public int lastCreatedThingIdsSum;
	private General general;
	private ManageContent manageContent;
	private Net net;
	private ManageMatch manageMatch;
	private ManageUI manageUI;
	private CameraMoves cameraMoves;
	private ManageSelection manageSelection;
	private ManageMovement manageMovement;
	private MapImporter mapImporter;
	private TileMapManager tileMapManager;
	private WorldManager worldManager;
	private int gamestepsBeforeThingCanReturnFromPool;
	private int initialThingPoolSize = 0;

	/// <summary>
	/// Caches components from the same GameObject, plus CameraMoves from the main camera. Every
	/// later method relies on these references being set.
	/// </summary>
	private void Awake()
	{
		general = GetComponent<General>();
		manageMatch = GetComponent<ManageMatch>();
		manageContent = GetComponent<ManageContent>();
		net = GetComponent<Net>();
		manageUI = GetComponent<ManageUI>();
		manageSelection = GetComponent<ManageSelection>();
		manageMovement = GetComponent<ManageMovement>();
		mapImporter = GetComponent<MapImporter>();
		tileMapManager = GetComponent<TileMapManager>();
		worldManager = GetComponent<WorldManager>();
		cameraMoves = Camera.main.GetComponent<CameraMoves>();
		gamestepsBeforeThingCanReturnFromPool = 300;
	}

	/// <summary>
	/// Returns the loader's result unchanged when it is 0 or less, and otherwise returns 1 after
	/// spawning, king checks, camera placement and grid cleanup.
	/// </summary>
	public int GenerationProcess()
	{
		int loadResult;

		// For example, circleSizeInNodes 5 and halfConnectionLength 2 give 5 + 4 + 1 = 10.
		maxDistanceBetweenConnectedCircles = general.circleSizeInNodes + (2 * general.halfConnectionLength) + 1;

		loadResult = mapImporter.LoadMapPart3();

		// A failed load stops here, before any player units are spawned.
		if (loadResult <= 0)
		{
			return loadResult;
		}

		CheckCreateActivePlayerStuffForTurn();

		// In overworld mode, AssignNewKingFromThingsBattleInOverworld(null) is called for each
		// player whose GetFirstAliveKing result fails ThingNotNull.
		if (general.gameMode.hasOverWorld > 0)
		{
			if (manageMatch.worldBattle != null)
			{
				foreach (Player player in general.players)
				{
					Thing thing = player.GetFirstAliveKing();

					if (manageMatch.ThingNotNull(thing) <= 0)
					{
						player.AssignNewKingFromThingsBattleInOverworld(null);
					}
				}
			}
			else
			{
				Debug.LogError("Generationprocess: worldbattle null in overworld mode");
			}
		}

		// Centres the camera on the local player's first living king, if that player and king
		// exist.
		if (general.locallyControlledPlayer != null)
		{
			Thing king = general.locallyControlledPlayer.GetFirstAliveKing();

			if (king != null)
			{
				cameraMoves.CameraToThing(king);
			}
		}

		// Wall connection visuals are updated last, so they match the layout left after
		// overlapping things are deleted.
		tileMapManager.ClearGrid();
		mapImporter.DeleteThingsWithOverlappingPositions(); //allow building modifications to existing worlds before battle: block cliff, add wall,...
		manageMatch.UpdateWallConnectionVisuals();

		return 1;
	}

	/// <summary>
	/// Handles only players whose id is at least firstPlayerIdThatsHumanOrAI and whose spawnTurn
	/// equals the current lock step. Players with any other spawnTurn are skipped by this call.
	/// </summary>
	public void CheckCreateActivePlayerStuffForTurn()
	{
		int tcounter = 0;

		foreach (Player player in general.players)
		{
			if (player.id >= general.firstPlayerIdThatsHumanOrAI && player.spawnTurn == net.currentLockStepId)
			{
				if (general.gameMode.hasOverWorld > 0)
				{
					EnableWorldThingsForPlayer(player);
					if (player.isHumanPlayer > 0)
					{
						RecruitTokensGiveFreeRecruits(player);
					}
				}
				else
				{
					CreateNonOverworldBattleStartThings(player, manageMatch.circles[0]);
					tcounter++;
				}
			}
		}

		// tcounter counts only non-overworld spawns, so overworld spawning never rebuilds the
		// player infos here. It is also skipped at lock step 0.
		if (tcounter > 0 && general.net.currentLockStepId > 0)
		{
			manageUI.manageIngamePlayerInfos.CreateInfos();
		}
	}

	/// <summary>
	/// Clamps both coordinates to the last grid cell. With mapSizeGrids 20 the upper limit is
	/// 19000, so -500 becomes 0 and 25000 becomes 19000.
	/// </summary>
	public V2Int ClampToMap(int x1000, int y1000)
	{
		x1000 = Mathf.Clamp(x1000, 0, (manageMovement.mapSizeGrids - 1) * 1000);
		y1000 = Mathf.Clamp(y1000, 0, (manageMovement.mapSizeGrids - 1) * 1000);

		return new V2Int(x1000, y1000);
	}

	/// <summary>
	/// Acts only during a battle. It fills the pool when it is empty and fewer than 5 arrow
	/// requests are queued, because availableArrowCount is 0 and the test reduces to Count &lt;= 0.
	/// </summary>
	public void IncreaseArrowPoolIfNecessary()
	{
		if (general.battleIsOngoing <= 0)
		{
			return;
		}

		int availableArrowCount = 0;

		if (arrowPool.Count <= availableArrowCount && (manageMatch.createArrowRequests.Count < 5))
		{
			PopulateArrowPool(2, 0);
		}
	}

	/// <summary>
	/// The stored centre comes from the map size with integer division. mapSizeGrids 21 gives 21 /
	/// 2 = 10, so the centre is (10000, 10000).
	/// </summary>
	public void FindMapCentrePos()
	{
		int xtot = 0;
		int ytot = 0;

		foreach (Circle tcircle in manageMatch.circles)
		{
			xtot += tcircle.currentPos.x;
			ytot += tcircle.currentPos.y;
		}

		mapCentrePos1000 = new V2Int(manageMovement.mapSizeGrids / 2 * 1000, manageMovement.mapSizeGrids / 2 * 1000);
	}

	/// <summary>
	/// For each race start entry, draws a count, maps the race's base type to the player's own
	/// variant with FindThingTypeByBaseThingType, and creates that many things at the start
	/// location. Each created thing is made a king. Observers get nothing.
	/// </summary>
	private void CreateNonOverworldBattleStartThings(Player p, Circle c)
	{
		if (p == null)
		{
			Debug2.LogError("Create active palyers start things player null!!!");
			return;
		}
		if (p.isObserver > 0)
		{
			Debug.Log("Not creating starting things for player " + p.id.ToString() + " because they are observer, team = " + p.teamDuringSetup.ToString());
			return;
		}
		{
			int thingTypeCount = 0;

			for (int i = 0; i < p.race.startThings.Count; i++)
			{
				// countMax + 1 is passed as the upper bound, and the draw is labelled with this
				// GameObject's name.
				thingTypeCount = general.rnd.Range(name, p.race.startThings[i].countMin, p.race.startThings[i].countMax + 1); //add some randomness

				Player commander = p;
				if (p.startLocation != null)
				{
					if (p.race != null)
					{
						ThingType baseThingType = p.race.startThings[i].thingType;
						if (baseThingType != null)
						{
							ThingType trainingThingType = p.FindThingTypeByBaseThingType(baseThingType);
							if (trainingThingType != null)
							{
								for (int j = 0; j < thingTypeCount; j++)
								{
									Thing tthing = CreateThing(
									p.startLocation.x,
									p.startLocation.y,
									trainingThingType,
									commander,
									manageMatch.GetWorldCircle(),
									0, 0, 0, 0, 0, 0, -1, 0);

									tthing.MakeKing();

								}
							}
						}
						else
						{
							Debug.LogError("CreateNonCampaignStartThings.p.FindThingType null for thingtype: " + p.race.startThings[i].thingType.technicalName + " id: " + p.race.startThings[i].thingType.id);
						}
					}
					else
					{
						Debug.LogError(p.id + " race null");
					}
				}
				else
				{
					Debug.Log(p.id + " startlocation null");
				}
			}
		}
	}

	/// <summary>
	/// Places the player's overworld units for battle by calling InitForBattle on each of the
	/// player's world things in the battle's world circle.
	/// </summary>
	private void EnableWorldThingsForPlayer(Player p)
	{
		if (manageMatch.worldBattle == null)
		{
			Debug.LogError("Gamemode has overworld but worldBattle is null!");
			return;
		}
		// Iterating a copy keeps the loop valid even if InitForBattle alters the circle's own
		// list.
		List<WorldThing> worldThings = new List<WorldThing>(manageMatch.worldBattle.worldCircle.worldThings);
		int distanceFromMiddle = 0;
		int usedMaxSpreadDistance = 1;

		// When the draw is at most 3, the spread is drawn between 1 and maxPlacementSpread;
		// otherwise it stays 1. The spread only affects AI players.
		if (general.rnd.Range("enableworldthingsforplayer", 0, 10) <= 3 && manageMatch.worldBattle != null)
		{
			usedMaxSpreadDistance = general.rnd.Range("enableworldthingsforplayer", 1, manageMatch.worldBattle.worldCircle.battleType.maxPlacementSpread + 1);
		}
		foreach (WorldThing worldThing in worldThings)
		{
			if (worldThing.player.id == p.id)
			{
				if (worldThing.thing != null)
				{
					// Things flagged prePlacedOnMap are not initialised here and keep the
					// placement they already have.
					if (worldThing.thing.prePlacedOnMap <= 0)
					{
						V2Int tstartPos = p.startLocation;

						// For an AI with spread 1 and no joined help circle, this counter cycles
						// through aiStartLocationListForSpread. With 3 locations, the first thing
						// gets index 1, the second 2 and the third 0.
						distanceFromMiddle++;

						if (p.isHumanPlayer <= 0)
						{
							if (usedMaxSpreadDistance <= 1 && manageMatch.worldBattle.helpCircleJoined <= 0)
							{
								if (p.aiStartLocationListForSpread.Count >= 1)
								{
									tstartPos = p.aiStartLocationListForSpread[distanceFromMiddle % (p.aiStartLocationListForSpread.Count)];
								}
								else
								{
									Debug.LogError("EnableWorldThingsForPlayer: notmet: p.aiStartLocationsWorld.Count > 1");
								}
							}
						}

						// Falls back to the map's middle cell when neither the start location nor
						// the spread list gave a position.
						if (tstartPos == null)
						{
							tstartPos = new V2Int(manageMovement.mapSizeGrids / 2, manageMovement.mapSizeGrids / 2);
							Debug.LogError("EnableWorldThingsForPlayer: pos null, starting in mid fallback");
						}
						// Human units are always placed with spread 1; AI units use the drawn
						// spread.
						if (p.isHumanPlayer > 0)
						{
							worldThing.thing.InitForBattle(tstartPos.x, tstartPos.y, 0, worldThing.thing.snakeHeadPermaID, 1);
						}
						else
						{
							worldThing.thing.InitForBattle(tstartPos.x, tstartPos.y, 0, worldThing.thing.snakeHeadPermaID, usedMaxSpreadDistance);
						}
					}
				}
				else
				{
					Debug.LogError("EnableWorldThingsForPlayer: worldthing.thing null");
				}
			}
		}
	}

	/// <summary>
	/// For each non-null recruit token, creates one unit of the player's variant of the token's
	/// base type at the start location. Types that are not mobile are skipped.
	/// </summary>
	private void RecruitTokensGiveFreeRecruits(Player p)
	{
		if (p == null)
		{
			Debug2.LogError("Create active palyers start things player null!!!");
			return;
		}

		int thingTypeCount = 0;

		foreach (Token token in p.recruitTokens.tokens)
		{
			if (token != null)
			{
				ThingType unitType = p.FindThingTypeByBaseThingType(token.tokenType.recruitTokenType.baseThingType);
				if (unitType.isMobile > 0)
				{
					thingTypeCount = 1;

					for (int i = 0; i < thingTypeCount; i++)
					{
						Thing tthing = CreateThing(
							p.startLocation.x,
							p.startLocation.y,
							unitType,
							p,
							manageMatch.GetWorldCircle(),
							0, 0, 0, 0, 0, 0, -1, 0);
					}
				}
			}
		}
	}

	/// <summary>
	/// Creates one thing of every non-null content type except the one named "A thing", all at the
	/// player's start location. It returns without creating anything when tcircle is null.
	/// </summary>
	public void CreateEveryThing(Player tplayer, Circle tcircle)
	{
		Player fakeplayer = tplayer;

		if (tcircle == null)
		{
			return;
		}
		foreach (ThingType thingType in manageContent.thingTypes)
		{
			if (thingType != null)
			{

				if (thingType.name != "A thing")
				{
					fakeplayer = tplayer;
					Thing tthing = CreateThing(
						tplayer.startLocation.x,
						tplayer.startLocation.y,
						thingType,
						fakeplayer,
						manageMatch.GetWorldCircle(),
						0, 0, 0, 0, 0, 0, -1, 0);
				}
			}
		}

	}

	/// <summary>
	/// Example: (1,2) and (4,0) give 3 + 2 = 5.
	/// </summary>
	public int ManhattanDistance(V2Int v1, V2Int v2)
	{
		return Mathf.Abs(v1.x - v2.x) + Mathf.Abs(v1.y - v2.y);
	}

	/// <summary>
	/// Removes battle leftovers in order: tagged arrows, dropped weapons, dead things, particles
	/// and mines, then battle things, then circles. Without an overworld every battle thing is
	/// destroyed; with one, each thing is destroyed or unloaded back to the world by the rules
	/// below.
	/// </summary>
	public void CleanLastBattle()
	{
		List<GameObject> arrowsGO = new List<GameObject>(GameObject.FindGameObjectsWithTag("Arrow"));

		for (int i1 = 0; i1 < arrowsGO.Count; i1++)
		{
			Destroy(arrowsGO[i1].gameObject);
		}
		manageMatch.arrows.Clear();
		// The pool is destroyed separately because pooled arrows are inactive, and
		// FindGameObjectsWithTag returns only active objects.
		ResetArrowPool();
		List<GameObject> droppedWeaponGO = new List<GameObject>(GameObject.FindGameObjectsWithTag("DroppedWeapon"));

		for (int i1 = 0; i1 < droppedWeaponGO.Count; i1++)
		{
			Destroy(droppedWeaponGO[i1].gameObject);
		}
		manageMatch.droppedWeapons.Clear();
		List<GameObject> deadThingsGO = new List<GameObject>(GameObject.FindGameObjectsWithTag("DeadThing"));

		for (int i1 = 0; i1 < deadThingsGO.Count; i1++)
		{
			Destroy(deadThingsGO[i1].gameObject);
		}
		manageMatch.deadThings.Clear();

		List<GameObject> particleObjectsGO = new List<GameObject>(GameObject.FindGameObjectsWithTag("ParticleObject"));

		for (int i1 = 0; i1 < particleObjectsGO.Count; i1++)
		{
			Destroy(particleObjectsGO[i1].gameObject);
		}

		for (int i1 = 0; i1 < manageMatch.mines.Count; i1++)
		{
			Destroy(manageMatch.mines[i1].gameObject);
		}
		manageMatch.mines.Clear();

		if (general.gameMode.hasOverWorld <= 0)
		{
			for (int i2 = 0; i2 < manageMatch.battleThings.Count; i2++)
			{
				if (manageMatch.battleThings[i2] != null)
				{
					Destroy(manageMatch.battleThings[i2].gameObject);
				}
			}
		}
		else
		{
			// The reversed copy is walked backwards, so things are handled in the original list
			// order. Working from a copy keeps the loop valid while ActualDestroy or
			// UnInitForBattle run.
			List<Thing> tbattleThings = new List<Thing>();

			for (int i2 = manageMatch.battleThings.Count - 1; i2 >= 0; i2--) //reverse for safety reasons
			{
				tbattleThings.Add(manageMatch.battleThings[i2]); //reverse for safety reasons
			}
			int deSpawnCtr = 1;
			int deSpawnLimit;

			for (int i2 = tbattleThings.Count - 1; i2 >= 0; i2--) //reverse for safety reasons
			{
				Thing tthing = tbattleThings[i2];

				if (manageMatch.ThingNotNull(tthing) > 0)
				{
					// Types with an unspawn delay, or marked to despawn after a battle in the
					// world, are always destroyed.
					if (tthing.thingType.unSpawnDelay != -1 || tthing.thingType.despawnAfterBattleInWorld > 0)
					{
						tthing.MarkForBeingDestroyed(null, null, 0);
						tthing.ActualDestroy();
					}
					else if (tthing.player == general.locallyControlledPlayer)    //un-spawn things
					{
						// deSpawnCtr starts at 1 and is never raised. Only the first mobile thing
						// of the local player reaching this branch is unloaded with
						// UnInitForBattle; the counter then drops to 0, so later ones and immobile
						// ones are destroyed.
						deSpawnLimit = 1;

						if (deSpawnCtr >= deSpawnLimit && tthing.thingType.isMobile > 0)
						{
							tthing.UnInitForBattle();
							deSpawnCtr -= deSpawnLimit;
						}
						else
						{
							tthing.MarkForBeingDestroyed(null, null, 0);
							tthing.ActualDestroy();
						}
					}
					else
					{
						// For other players after a victory, a thing is destroyed if the local
						// player's diplomacy value toward its owner is 0 or less, or if there was
						// no help circle in the last battle. Otherwise, and after any other
						// result, it is unloaded.
						if (manageMatch.matchFinishResult == FinishResult.victory)
						{
							if (general.locallyControlledPlayer.diplomacy[tthing.player.id] <= 0 || worldManager.lastBattleHelpCircle == null)
							{
								tthing.MarkForBeingDestroyed(null, null, 0);
								tthing.ActualDestroy();
							}
							else
							{
								tthing.UnInitForBattle();
							}
						}
						else
						{
							tthing.UnInitForBattle();
						}
					}
				}
			}
		}
		manageMatch.battleThings.Clear();

		for (int i2 = 0; i2 < manageMatch.circles.Count; i2++)
		{
			Destroy(manageMatch.circles[i2].gameObject);
		}
		manageMatch.circles.Clear();

		// In overworld mode the remaining children of thingsGroup are kept, since unloaded world
		// things stay there.
		if (general.gameMode.hasOverWorld <= 0)
		{
			foreach (Transform child in thingsGroup.transform)
			{
				Destroy(child.gameObject);
			}
		}
	}

	/// <summary>
	/// Runs the battle cleanup, then also destroys everything still under thingsGroup, including
	/// what overworld battles kept.
	/// </summary>
	public void CleanLastGame()
	{
		CleanLastBattle();

		lastCreatedThingIdsSum = 0;

		foreach (Transform child in thingsGroup.transform)
		{
			Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// Returns null without creating anything in these cases, checked in order: the player is at
	/// hardPopulationLimit, the map is too full, the type is null, or the type's DLC check fails.
	/// Otherwise it instantiates the prefab, records statistics, calls InitForWorld and, in
	/// overworld mode, attaches a WorldThing.
	/// </summary>
	public Thing CreateThing(int xx, int yy, ThingType tthingType, Player tplayer, WorldCircle worldCircle, int ignoreFreePlaceFinding, int wasBought, int forceFreePlaceFindingForMobiles = 0, int cameFromLevelUp = 0, int dontAddToStatistics = 0, int startAtLowHp = 0, int snakeHeadPermaID = -1, int indexInCircle = 0)
	{
		if (tplayer.thingsBattle.Count >= tplayer.hardPopulationLimit)
		{
			Debug.Log(tplayer.name + " " + tplayer.race.name + ": hardpoplimit (" + tplayer.hardPopulationLimit + ") reached, cant create: " + tthingType.name +
				" gstep: " + general.net.gameStepId + " lstep: " + general.net.currentLockStepId);
			return null;
		}

		// The fill limit is the cell count minus 2, so mapSizeGrids 20 gives 398. A non-positive
		// result falls back to 439.
		int maxMapFillCount = (int)((manageMovement.mapSizeGrids) * (manageMovement.mapSizeGrids)) - 2;
		if (maxMapFillCount <= 0)
		{
			maxMapFillCount = 439;
		}

		if (manageMatch.battleThings.Count > maxMapFillCount)
		{
			if (Application.isEditor) { Debug.LogError("Map too full, can't create thing. cvountlimit: " + maxMapFillCount + " thingscount: " + manageMatch.battleThings.Count); }
			return null;
		}
		if (tthingType == null)
		{
			Debug.LogError("Trying to create thing with type null!");
			return null;
		}
		if (manageContent.CheckThingTypeDLCRequirements(tthingType) <= 0)
		{
			Debug.Log("Creating createthingrequest: cancelled because dlc requirements unmet: " + tthingType.name);
			return null;
		}

		if (tplayer == null)
		{
			Debug.LogWarning("Gen map create thing player = null");
			return null;
		}
		if (tthingType.isBaseThingType > 0 && Application.isEditor)
		{
			Debug.LogError("Creating base thingtypes not allowed!. Trying to create: " + tthingType.technicalName + " " + tthingType.id);
		}
		Vector3 pos;

		// Example: xx 2500, yy 4000 and angleY 500 give (2.5, 4 * 500 / 1000 = 2.0).
		pos = new Vector3(xx / 1000f, yy / 1000f * general.angleY / 1000f, 0f);

		GameObject gameObject = (GameObject)Instantiate(prefThing, pos, Quaternion.identity);
		gameObject.transform.SetParent(thingsGroup.transform);
		Thing tthing = gameObject.GetComponent<Thing>();
		// Statistics are skipped while a save is loading and when the caller sets
		// dontAddToStatistics.
		if (dontAddToStatistics <= 0 && general.saving.loadingIsInProgress == 0) //do not create things for every load
		{
			tplayer.battleStats.thingsCreatedPerThingType[tthingType.id]++;
			if (wasBought > 0)
			{
				tplayer.battleStats.thingsBoughtPerThingType[tthingType.id]++;
			}
		}

		tthing.InitForWorld(xx, yy, tthingType, tplayer, ignoreFreePlaceFinding, wasBought, dontAddToStatistics, snakeHeadPermaID, worldCircle);

		// Example: 999990 + 25 = 1000015, which wraps to 15.
		lastCreatedThingIdsSum += tthing.thingType.id;
		if (lastCreatedThingIdsSum > 1000000)
		{
			lastCreatedThingIdsSum -= 1000000;
		}

		if (general.gameMode.hasOverWorld > 0)
		{
			if (worldCircle != null)
			{
				WorldThing wt = general.worldManager.CreateWorldThingForThing(worldCircle, tthing, indexInCircle);
				tthing.SetWorldThing(wt);
			}
			else
			{
				Debug.LogError("CreateThing: worldcircle null");
			}
		}
		return tthing;
	}

	/// <summary>
	/// Uses a stricter fill limit than CreateThing: mapSizeGrids 20 gives 400 - 10 = 390. It then
	/// applies the request's extras: selection, text bubble, spawn link, stat recorder, HP,
	/// abilities and summon duration. The request's ignoreFreePlaceFinding is also passed as
	/// forceFreePlaceFindingForMobiles.
	/// </summary>
	public Thing CreateThingFromRequestDuringBattle(CreateThingRequest crt)
	{
		if (manageMatch.battleThings.Count >= ((int)manageMovement.mapSizeGrids * (int)manageMovement.mapSizeGrids) - 10)
		{
			Debug.LogError("Map full");
			return null;
		}
		Thing tthing = CreateThing(crt.xx, crt.yy, crt.thingType, crt.player, manageMatch.GetWorldCircle(), crt.ignoreFreePlaceFinding, crt.wasBought, crt.ignoreFreePlaceFinding, 0, 0, crt.startAtLowHpAndConstruct, -1, 0);

		if (manageMatch.ThingIsNull(tthing) > 0)
		{
			return null;
		}

		if (crt.selectResultingThing > 0)
		{
			manageSelection.SelectAddOneWithRequest(tthing, crt.player);
		}
		if (crt.textBubbleText != "")
		{
			manageUI.CreateTextBubble(crt.textBubbleText, tthing.gameObject, crt.textBubbleDuration, TextBubbleType.general, 0f);
		}
		if (manageMatch.ThingNotNull(crt.addToThisThingsNoTargetSpawnedThings) > 0)
		{
			crt.addToThisThingsNoTargetSpawnedThings.noTargetSpawnedThings.Add(tthing);
		}
		if (crt.statRecorder != null)
		{
			tthing.statRecorder = crt.statRecorder;
			tthing.statRecorder.thingType = crt.thingType;
		}

		// The multiplier is in thousandths and uses integer division. hpMax 2000 with 500 gives 2
		// * 500 = 1000, hpMax 1500 with 500 gives 1 * 500 = 500, and the result is never below 1.
		if (crt.startingHPMultiplier > 0)
		{
			tthing.hp = Math.Max(1, ((tthing.hpMax / 1000) * crt.startingHPMultiplier));
		}

		if (crt.applyTheseAbilities != null)
		{
			foreach (Ability ability in crt.applyTheseAbilities)
			{
				tthing.GainAbilityEffect(ability, null, null, -1);
			}
		}

		// A summoned thing with a limited lifetime gets the summoning ability's durationOnTarget
		// added to it.
		if (tthing.unSpawnDelay != -1 && crt.summoningAbility != null)
		{
			tthing.unSpawnDelay += crt.summoningAbility.durationOnTarget;
		}
		return tthing;
	}

	/// <summary>
	/// Registers the circle both in manageMatch.circles and in circlesGrid. The grid cell is xx
	/// divided by circleSizeInNodes + halfConnectionLength; with a sum of 7, xx 14 gives column 2.
	/// </summary>
	public Circle CreateCircle(int id, int xx, int yy, TerrainType tterrainType, int tdifficulty, int dontUnDiscover)
	{
		Vector3 pos = new Vector3(xx / 1000f, (yy * general.angleY) / 1000f / 1000f, 0);
		GameObject gameObject = (GameObject)Instantiate(prefCircle, pos, Quaternion.identity);
		gameObject.transform.SetParent(thingsGroup.transform);
		Circle tcircle = gameObject.GetComponent<Circle>();
		manageMatch.circles.Add(tcircle);
		int gridPosX = xx / (general.circleSizeInNodes + general.halfConnectionLength);
		int gridPosY = yy / (general.circleSizeInNodes + general.halfConnectionLength);
		manageMatch.circlesGrid[gridPosX, gridPosY] = tcircle;
		tcircle.Init(id, xx, yy, tterrainType, tdifficulty);

		return tcircle;
	}

	public Arrow CreateArrowFromRequest(CreateArrowRequest ca)
	{
		return CreateArrow(ca.creatingThing, ca.currentPos, ca.thingType, ca.circle, ca.player, ca.targetThing, ca.offX, ca.offY, ca.shootingThing, ca.wasTransportingThing, ca.tdamage, ca.customTargetPos, ca.ability, ca.extraThing, 0);
	}

	/// <summary>
	/// Reuses a pooled arrow unless dontTakeArrowFromPool is positive, starts it at currentPos plus
	/// the offset, and adds it to manageMatch.arrows. CreateArrowFromRequest always passes 0, so
	/// requests may reuse pooled arrows.
	/// </summary>
	private Arrow CreateArrow(Thing creatingThing, V2Int currentPos, ThingType thingType, Circle circle, Player player, Thing targetThing, int offX, int offY, Thing shootingThing, Thing wasTransportingThing, long tdamage, V2Int customTargetPos, Ability ability, Thing extraThing, int dontTakeArrowFromPool = 0)
	{
		GameObject arrowPoolGO = InstantiateOrGetArrowGameobjectFromPool((currentPos), offX, offY, dontTakeArrowFromPool);

		if (arrowPoolGO == null)
		{
			Debug2.LogError("Create arrow: arrow gameobject null");
			return null;
		}

		arrowPoolGO.transform.SetParent(thingsGroup.transform);

		Arrow tarrow = arrowPoolGO.GetComponent<Arrow>();

		tarrow.Init(
			currentPos.x + offX,
			currentPos.y + offY,
			thingType,
			circle,
			player,
			targetThing,
			shootingThing,
			wasTransportingThing,
			tdamage,
			customTargetPos,
			ability,
			extraThing);

		manageMatch.arrows.Add(tarrow);
		return tarrow;
	}

	public DroppedWeapon CreateDroppedWeaponFromRequest(CreateDroppedWeaponRequest ca)
	{
		return CreateDroppedWeapon(ca.shootingThing, ca.currentPos, ca.thingType, ca.droppedWeaponIndex, ca.player, ca.offX, ca.offY);
	}

	/// <summary>
	/// Places the weapon at the offset position in the same scaled screen space as things, and
	/// records it in manageMatch.droppedWeapons so CleanLastBattle can clear it.
	/// </summary>
	private DroppedWeapon CreateDroppedWeapon(Thing shootingThing, V2Int currentPos, ThingType thingType, int droppedWeaponIndex, Player player, int offX, int offY)
	{
		Vector3 pos = new Vector3(
			(currentPos.x + offX) / 1000f,
			((currentPos.y + offY) / 1000f) * general.angleY / 1000f, 0);

		GameObject droppedWeaponGo = (GameObject)Instantiate(prefDroppedWeapon, pos, Quaternion.identity);

		if (droppedWeaponGo == null)
		{
			Debug2.LogError("Create arrow: arrow gameobject null");
			return null;
		}

		droppedWeaponGo.transform.SetParent(thingsGroup.transform);

		DroppedWeapon droppedWeapon = droppedWeaponGo.GetComponent<DroppedWeapon>();

		droppedWeapon.Init(
			currentPos.x + offX,
			currentPos.y + offY,
			thingType,
			droppedWeaponIndex,
			player,
			shootingThing);

		manageMatch.droppedWeapons.Add(droppedWeapon);

		return droppedWeapon;
	}

	/// <summary>
	/// At lock step 1 or earlier, an existing mine within 100 of the position blocks creation;
	/// later steps skip that check. The position is in grid units and mineID indexes mineTypes.
	/// </summary>
	public Mine CreateMine(int gridX, int gridY, MineID mineID)
	{
		if (net.currentLockStepId <= 1 && manageMatch.MineExistsAtPos(new V2Int(gridX * 1000, gridY * 1000), 100, null) > 0)
		{
			return null;
		}

		MineType mineType = manageContent.mineTypes[(int)mineID];

		Vector3 pos = new Vector3(
			gridX,
			gridY * general.angleY / 1000,
			0);

		Mine tmine = Instantiate(prefMine, pos, Quaternion.identity, thingsGroup.transform).GetComponent<Mine>();

		tmine.Init(gridX, gridY, mineType);

		manageMatch.mines.Add(tmine);

		return tmine;
	}

	public Thing Buy(int xx, int yy, ThingType tthingType, Player tplayer, WorldCircle worldCircle)
	{
		// The thing is created before resources are spent, and resources are only spent if
		// CreateThing returns a thing.
		if (tplayer.HasResourcesToBuy(tthingType, 1, 0) == 1)
		{
			Thing tthing = CreateThing(xx, yy, tthingType, tplayer, worldCircle, 0, 1, 0, 0, 0, 0, -1, 0);
			if (tthing != null)
			{
				tplayer.SpendResourcesList(tthingType.prices, ref tplayer.resources, 1000);
			}
			return tthing;
		}
		return null;
	}

	/// <summary>
	/// The Contains checks keep the dead thing from being added twice to the match's list or to the
	/// circle's list.
	/// </summary>
	public DeadThing CreateDeadThing(int xx, int yy, Circle tcircle, Player player, ThingType tthingType, Thing killingThing)
	{
		Vector3 pos = new Vector3(xx / 1000f, (yy / 1000f) * general.angleY / 1000f, 0);

		GameObject gameObject = (GameObject)Instantiate(prefDead, pos, Quaternion.identity);
		gameObject.transform.SetParent(thingsGroup.transform);
		DeadThing tdeadThing = gameObject.GetComponent<DeadThing>();
		tdeadThing.Init(xx, yy, tcircle, player, tthingType, killingThing);
		if (!manageMatch.deadThings.Contains(tdeadThing))
		{
			manageMatch.deadThings.Add(tdeadThing);
		}
		if (!tcircle.deadThings.Contains(tdeadThing))
		{
			tcircle.deadThings.Add(tdeadThing);
		}
		return tdeadThing;
	}

	/// <summary>
	/// Parents to thingsGroup unless newParent is given, so the arrow can follow another transform
	/// instead.
	/// </summary>
	public DeadArrow CreateDeadArrow(int xx, int yy, Quaternion rotation, Circle tcircle, Sprite sprite, Transform newParent, int hitTarget)
	{
		Vector3 pos = new Vector3(xx / 1000f, (yy / 1000f) * general.angleY / 1000f, 0);

		GameObject gameObject = (GameObject)Instantiate(prefDeadArrow, pos, rotation);

		if (newParent == null)
		{
			gameObject.transform.SetParent(thingsGroup.transform);
		}
		else
		{
			gameObject.transform.SetParent(newParent);
		}
		DeadArrow tdeadArrow = gameObject.GetComponent<DeadArrow>();
		tdeadArrow.Init(xx, yy, tcircle, rotation, sprite, hitTarget);
		manageMatch.deadArrows.Add(tdeadArrow);
		return tdeadArrow;
	}

	/// <summary>
	/// Unlike the other creators, the orb's y is not scaled by angleY.
	/// </summary>
	public Orb CreateOrb(Thing targetThing, int ttype, V2Int pos)
	{
		GameObject gameObject = (GameObject)Instantiate(prefOrb, new Vector2(pos.x / 1000f, pos.y / 1000f), Quaternion.identity);
		gameObject.transform.SetParent(thingsGroup.transform);
		Orb torb = gameObject.GetComponent<Orb>();
		torb.Init(pos.x, pos.y, targetThing, ttype);
		return torb;
	}

	/// <summary>
	/// Walks the pool backwards while destroying its objects, then empties the list.
	/// </summary>
	private void ResetArrowPool()
	{
		for (int i = arrowPool.Count - 1; i >= 0; i--)
		{
			Destroy(arrowPool[i]);
		}
		arrowPool.Clear();
	}

	/// <summary>
	/// Deactivating the arrow hides it and keeps it out of the tag search in CleanLastBattle.
	/// </summary>
	public void ReturnArrowToPool(GameObject arrowGameObject)
	{
		arrowPool.Add(arrowGameObject);
		arrowGameObject.SetActive(false);
	}

	/// <summary>
	/// Takes the last pooled arrow, so RemoveAt shifts no elements. It instantiates a new arrow
	/// only when the pool is empty or the caller opts out.
	/// </summary>
	private GameObject InstantiateOrGetArrowGameobjectFromPool(V2Int currentPos, int offX, int offY, int dontTakeArrowFromPool = 0)
	{
		GameObject arrowGameObject = null;

		if (arrowPool.Count > 0 && dontTakeArrowFromPool <= 0)
		{
			int index = arrowPool.Count - 1;
			arrowGameObject = arrowPool[index];
			arrowGameObject.SetActive(true);
			arrowPool.RemoveAt(index);
		}
		else
		{
			Vector3 pos = new Vector3(
				(currentPos.x + offX) / 1000f,
				((currentPos.y + offY) / 1000f) * general.angleY / 1000f, 0);

			arrowGameObject = (GameObject)Instantiate(prefArrow, pos, Quaternion.identity);
		}

		return arrowGameObject;
	}

	private void PopulateArrowPool(int nr, int runDestroyThingsCycle)
	{

	}

	public void CreateDamageParticles(Vector3 pos)
	{
		Instantiate(prefDamageParticles, pos, Quaternion.identity, thingsGroup.transform);
	}

	/// <summary>
	/// The flag is placed at the raw grid position, with no thousandths or angleY scaling.
	/// </summary>
	public void CreateFlag(V2Int gridPos)
	{
		GameObject flagGo = Instantiate(battleTargetFlagPrefab, new Vector3(gridPos.x, gridPos.y), Quaternion.identity, thingsGroup.transform);
		flagGo.GetComponent<BattleTargetFlag>().Init();
	}
}
