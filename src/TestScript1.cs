/*
 * Runs a repeating automated match loop. BeginTest, launched once by ManageTestScripts, resolves
 * the managers from the object named "Manager". It sets defaults, picks a random race, applies
 * optional positional arguments and sets testRunning. After that, Update acts each time its
 * cooldown expires and picks its step from which UI menu is active. On the start menu it requests
 * an auto host, and in the lobby the host tries to start a match. In game it ends turns and
 * restarts or quits on a round limit, missing players or a checksum mismatch, and on the stats
 * screen it leaves. RestartMatch and QuitMatch count finished games and reset the per-match
 * counters.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestScript1 : MonoBehaviour
{
	public int testRunning = 0;
	float actionCooldown;
	float actionCooldownBig;
    public int gamesDone = 0;
    General general;
    Net net;
	ManageContent manageContent;
    ManageMatch manageMatch;
    ManageOrders manageOrders;
    ManageUI manageUI;
    ManageTestScripts m;
    SteamManager steamManager;
    ManagePhases managePhases;

    int nextMatchThingTypeId;
	public ThingType currentThingType;
	int intendedPlayersNumber;
    int matchLengthInRounds;


    int lastLockStepIdWithAction;
	int inGameStep = 0;
	public int firstThingTypeId;
	int increaseThingTypeIdBy;
    int nrOfThingsToSpawn = 1;
    /// <summary>
    /// Counts successful lobby starts since the last start with at most one player net; passed to
    /// the start check so that the player-count requirement is relaxed after more than
    /// mpGamesSinceLast1pGameRequiredToStart1p (3) such starts.
    /// </summary>
    int mpGamesSinceLast1pGame;
    int mpGamesSinceLast1pGameRequiredToStart1p;
    int quit1pGameEarlierAfterGamesteps;

    /// <summary>
    /// Must run before Update does anything: Update returns while testRunning is 0, and the manager
    /// references stay null until here.
    /// </summary>
    public void BeginTest(List<int> arguments)
    {
        GameObject go = GameObject.Find("Manager");
        general = go.GetComponent<General>();
        net = go.GetComponent<Net>();
        manageContent = go.GetComponent<ManageContent>();
        manageMatch = go.GetComponent<ManageMatch>();
        manageOrders = go.GetComponent<ManageOrders>();
        manageUI = go.GetComponent<ManageUI>();
		m = go.GetComponent<ManageTestScripts>();
        steamManager = general.steamManager;
        managePhases = go.GetComponent<ManagePhases>();

        actionCooldownBig = 1;
		intendedPlayersNumber = 1;
		matchLengthInRounds = 30;
        quit1pGameEarlierAfterGamesteps = 600;
		firstThingTypeId = 0;
		nrOfThingsToSpawn = 1;
		mpGamesSinceLast1pGameRequiredToStart1p = 3;

        // Called before the arguments are read, so the arguments are applied after the randomized
        // settings.
        RefreshSettings();



        // Arguments are positional: 0 is the first thing type id, 1 is the intended player count
        // (0 keeps 1), 2 is the id increment, and 3 is the host/join mode (1 host, 2 join,
        // anything else both). Example: [5, 2, 1, 1] gives id 5, two players, step 1, host only.
        if (arguments != null)
		{
			int i = 0;
			if (arguments.Count > i)
			{
				firstThingTypeId = arguments[i];	
				net.Log("Applying argument" + i.ToString() + " to firsthingtype id = " + arguments[i].ToString());
			}

			i = 1;
			if (arguments.Count > i && arguments[i] != 0)
			{
				intendedPlayersNumber = arguments[i];
				net.Log("Applying argument" + i.ToString() + " to intended players number = " + arguments[i].ToString());
			}

			i = 2;
			if (arguments.Count > i)
			{
				increaseThingTypeIdBy = arguments[i];	
				net.Log("Applying argument" + i.ToString() + " to: increase thingtype id by = " + arguments[i].ToString());
			}

			i = 3;
			if (arguments.Count > i)
			{
				switch (arguments[i])
				{
					
					case 1: m.bothOrHostOrJoin = TestScriptHostOrJoin.host; break;
					
					case 2: m.bothOrHostOrJoin = TestScriptHostOrJoin.join; break;
					
					default: m.bothOrHostOrJoin = TestScriptHostOrJoin.both; break;
				}
				if (Application.isEditor)
				{
					Debug.Log("Applying argument" + i.ToString() + " to: bothOrHostOrJoin = " + arguments[i].ToString());
				}

			}
		}

		m.Log("Beginning test");
        testRunning = 1;
        actionCooldown = actionCooldownBig;
        nextMatchThingTypeId = firstThingTypeId;
    }

	private void RefreshSettings()
	{
		general.testResources = 0;
		// Picks a random race and redraws, starting from index 2, up to 100 times until it is
		// selectable both in multiplayer and by the player. If every attempt fails, it falls back
		// to the default race.
		general.locallySelectedRace = manageContent.races[Mathf.RoundToInt(Random.Range(0, manageContent.races.Count - 1))];
        int attempts = 100;
		while ((general.locallySelectedRace.selectableInMultiplayer <= 0 || general.locallySelectedRace.selectableByPlayer <= 0) && attempts > 0)
		{
			attempts--;
			general.locallySelectedRace = manageContent.races[Mathf.RoundToInt(Random.Range(2, manageContent.races.Count - 1))];
		}
        if (attempts <= 0)
        {
            general.locallySelectedRace = manageContent.races[general.defaultRaceId];
        }
        general.numberOfAIPlayers = 3;
        general.gameSpeed = 500;
    }

    void Update()
    {
        if (testRunning <= 0)
			{
				return;
			}
		// Runs every frame, before the cooldown check, so the sufficiency timer measures real
		// lobby time.
		m.UpdateSufficientPlayersTimer(intendedPlayersNumber);
        actionCooldown -= Time.deltaTime;
        if (actionCooldown <= 0)
			{
				if (manageUI.startMenu.activeSelf == true && net.myPlayerNet == null)
				{
					RefreshSettings();
					m.StartCreateOrJoinLocalHost();
					actionCooldown = actionCooldownBig;
					return;
				}
				else if (manageUI.multiStep1Menu.activeSelf == true && manageUI.startMenu.activeSelf == false)
				{
				if (net.LocalPlayerHasHostRightsOrIsServer() > 0)
				{
					
					if (m.StartGameIfPlayerNetsNumberAtLeastOrLeaveLobbyIfTimeout(intendedPlayersNumber, mpGamesSinceLast1pGame, mpGamesSinceLast1pGameRequiredToStart1p) > 0)
                    {
                        mpGamesSinceLast1pGame++;

                        // A start with one player net or fewer resets the counter, so it counts
                        // multiplayer starts since the last solo one.
                        if (net.playerNets.Count <= 1)
                        {
                            mpGamesSinceLast1pGame = 0;
						}
					}
					inGameStep = 0;
				}
					actionCooldown = actionCooldownBig * 2;
					return;
				}
				else if (manageUI.inGameUI.activeSelf == true && manageMatch.levelDuration > 0 && net.currentLockStepId >= lastLockStepIdWithAction + 1)
				{
					// Ends the turn whenever the order phase is reached, so the match advances
					// without input.
					if (managePhases.phase == Phase.giveOrders)
					{
						manageMatch.EndTurn();
					}
					// Restarts once the lockstep id passes matchLengthInRounds (30). It also
					// restarts when a test meant for several players has been left with one net
					// beyond 600 game steps. Example: two intended players, one net and gameStepId
					// 601 triggers a restart.
					if (net.currentLockStepId > matchLengthInRounds 
						|| (net.playerNets.Count <= 1 && quit1pGameEarlierAfterGamesteps > 0 && intendedPlayersNumber > 1 && net.gameStepId > quit1pGameEarlierAfterGamesteps))
					{
						RestartMatch("match time got full: " + matchLengthInRounds.ToString());
						return;
					}
					else if (net.playerNets.Count < intendedPlayersNumber && intendedPlayersNumber > 1)
					{
						QuitMatch("players number below " + intendedPlayersNumber.ToString());
						return;
					}
                    else if (net.checkSumMissMatches >= 1)
                    {
                        m.desyncDiscovered += 1;
						QuitMatch("desync checksum missmatch");
						return;
					}
				}
                // This check also runs when the in-game branch did not return, and leaving the
                // stats screen waits four cooldowns.
                if (manageUI.statsMenu.activeSelf == true)
                {
                    manageUI.QuitLobbyOrNotifyOfQuittingAndThenQuit();
                    actionCooldown = actionCooldownBig * 4;
                }
			}
    }



	/// <summary>
	/// Both RestartMatch and QuitMatch count a finished game, zero the step counters and wait two
	/// cooldowns before the next action. They differ only in restarting the battle or quitting it
	/// with QuitBattle(2).
	/// </summary>
	void RestartMatch(string reason)
	{
        gamesDone += 1;
		m.Log("Restart: " + reason);
		
		inGameStep = 0;
		lastLockStepIdWithAction = 0;
        actionCooldown = actionCooldownBig * 2;

        m.SaveAndClearLog();
		general.RestartBattle();
	}

	void QuitMatch(string reason)
    {
        gamesDone += 1;
        m.Log("Quitting match because: " + reason);

        inGameStep = 0;
        lastLockStepIdWithAction = 0;
		actionCooldown = actionCooldownBig * 2;

        m.SaveAndClearLog();
        general.QuitBattle(2);
    }

    /// <summary>
    /// Clearing testRunning makes Update return immediately from the next frame on.
    /// </summary>
    void StopTest()
    {
        m.Log("Test stopped");
        m.SaveAndClearLog();
        testRunning = 0;
    }
}
