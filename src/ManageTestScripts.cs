/*
 * Drives automated play tests for the manager object. Update waits until auto-run is enabled,
 * initialization is done and the app has run over one second, then launches TestScript1 once with
 * the configured arguments. Every five seconds it reopens an auto-created NAT match with default
 * PvP settings whenever the start menu is showing. TestScript1 then calls back into
 * UpdateSufficientPlayersTimer each frame and into
 * StartGameIfPlayerNetsNumberAtLeastOrLeaveLobbyIfTimeout. Those two methods share actionCooldown,
 * sufficientPlayersExistTimer and timerSinceStartedCreatingLobby, which Update counts up or down.
 */
using UnityEngine;
using System.Collections.Generic;


//this could be called as the lowest possible part of the interface, that must be implemented to run a testing script
//it exists so, that each playersnet can have its own testscript that talks with the players script, and the testscript wont have to move into manageplayercontrol...
//should only deal with the data structures defined in manageplayercontrol
public class ManageTestScripts : MonoBehaviour
{
	General general;
	Net net;
	ManageContent manageContent;
    ManageMatch manageMatch;
    ManageOrders manageOrders;
	public TestScriptType scriptToRun;
	/// <summary>
	/// Set to 1 when the test script is launched, so Update launches it only once per run.
	/// </summary>
	public int testScriptStarted = 0;
	public int testScriptLogLevel = 0;
	public List<int> arguments;
	public int nrOfMatchesStarted;
	public int desyncDiscovered;
	public TestScriptHostOrJoin bothOrHostOrJoin = TestScriptHostOrJoin.both;
    //this is similar as the netplayer variables of same name, but here its only needed to wait a while before matching autoquitting
    public float sufficientPlayersExistTimer;
    /// <summary>
    /// Seconds the lobby must keep enough player nets before a start is attempted; Awake resets it
    /// to 5, overriding any serialized value.
    /// </summary>
    public float sufficientPlayersExistTimerMax = 5;
    int createOrJoinSteamLobby = 0;
    /// <summary>
    /// Counts up every frame once Update's guards pass, is reset when a NAT match is auto-created,
    /// and is compared against 25 seconds to abandon an underfilled lobby.
    /// </summary>
    float timerSinceStartedCreatingLobby = 0;
    int createOrJoinLocalHost = 0;
	float timerSinceStartedCreatingLocalHost = 0;
	int createOrJoinNATTLobby = 0;
    /// <summary>
    /// Decremented in Update; the start check acts only once this reaches zero and then rearms it
    /// with actionCooldownBig (1 second).
    /// </summary>
    float actionCooldown;
	float localHostCooldown;
	float actionCooldownBig;
	NATTNetworkManager nattNetworkManager; 

	public enum TestScriptType
	{
		randomSelections,
		testWithEveryThingType
	}
	ManageSelection manageSelection;

    ManageUI manageUI;
    
	public string testScriptInfo;
	/// <summary>
	/// All referenced managers are looked up on this same GameObject, so they must be attached
	/// alongside it.
	/// </summary>
	void Awake()
	{
	general = GetComponent<General>();
	net = GetComponent<Net>();
	manageContent = GetComponent<ManageContent>();
	manageMatch  = GetComponent<ManageMatch>();
	manageOrders = GetComponent<ManageOrders>();
	manageSelection = GetComponent<ManageSelection>();
    manageUI = GetComponent<ManageUI>();
	nattNetworkManager = GetComponent<NATTNetworkManager>();
	scriptToRun = TestScriptType.testWithEveryThingType;
	actionCooldownBig = 1;
	testScriptLogLevel = 0;
	sufficientPlayersExistTimerMax = 5;
	}

	void Update()
	{
		// Nothing below runs until both flags are positive, including the timers, so cooldowns do
		// not accumulate before the test can act.
		if (general.autoRunPlayerScripts <= 0 || manageContent.appInitializationDone <= 0)
		{
            return;
		}

		timerSinceStartedCreatingLobby += Time.deltaTime;

		

		if (testScriptStarted <= 0 && manageContent.appInitializationDone > 0 && general.appRunTime > 1)
		{
			Debug.Log("Starting test script: " + scriptToRun.ToString());
			testScriptStarted = 1;

            switch (scriptToRun)
			{
				case TestScriptType.testWithEveryThingType:
				// Every value of scriptToRun, including randomSelections, falls through to
				// TestScript1.
				default: GetComponent<TestScript1>().BeginTest(arguments); break;
			}
		}

		
        // The countdown lives here rather than in the start check, so it keeps running on frames
        // where TestScript1 does not call that check.
        actionCooldown -= Time.deltaTime;
        localHostCooldown -= Time.deltaTime;
        if (localHostCooldown <= 0)
        {
			// The lobby check runs at most every actionCooldownBig * 5 seconds, 5 seconds with the
			// value set in Awake. actionCooldown, which counts down here, gates
			// StartGameIfPlayerNetsNumberAtLeastOrLeaveLobbyIfTimeout.
			localHostCooldown = actionCooldownBig * 5;
			CreateOrJoinLocalHostUpdate();
        }
    }


	/// <summary>
	/// Called by TestScript1 when the start menu is open and no player net exists; restarts the
	/// local-host timer.
	/// </summary>
	public void StartCreateOrJoinLocalHost()
	{
		createOrJoinLocalHost = 1;
		if (testScriptLogLevel > 0)
		{
			Log("Starting to auto create or join local host");
		}
		timerSinceStartedCreatingLocalHost = 0;
	}

	/// <summary>
	/// Acts only while the start menu is visible: it sets default PvP rules with three AI players
	/// and the default map, hides the menus, and calls ResetNetGame(1) before starting the NAT
	/// match. It also restarts the lobby timeout and sets autoStartNextGameForTest.
	/// </summary>
	void CreateOrJoinLocalHostUpdate()
    {
		if (manageUI.startMenu.activeSelf == true)
		{
			general.SetGameSettingsToDefaultPvp();
			general.numberOfAIPlayers = 3;
			general.mapImporter.SwitchToDefaultMPMap();

			manageUI.lastHostedMatchWasLan = 1;
			manageUI.HideAllMenus();
			manageUI.ShowMainMenuBack();
			net.ResetNetGame(1);
			general.nattNetworkManager.StartToAutoCreatingNatMatch();
			timerSinceStartedCreatingLobby = 0;
            net.autoStartNextGameForTest = 1;
        }
    }

    /// <summary>
    /// Grows only while the lobby menu is open and no battle is ongoing, and drops to zero the
    /// moment the count is short. It stays unchanged outside the lobby. Example: playerNr 2 with
    /// two nets for 5.1 seconds gives 5.1, which exceeds the default 5 and allows a start.
    /// </summary>
    public void UpdateSufficientPlayersTimer(int playerNr)
    {
        if (general.manageUI.multiStep1Menu.activeSelf == true && general.battleIsOngoing <= 0)
        {
            if (net.playerNets.Count >= playerNr)
            {
                sufficientPlayersExistTimer += Time.deltaTime; 

            }
            else
            {
                sufficientPlayersExistTimer = 0;
            }
        }
    }

    /// <summary>
    /// Returns 0 when nothing happened, the net start result when a start was attempted (positive
    /// results are counted in nrOfMatchesStarted), or 2 after leaving the lobby on timeout.
    /// </summary>
    public int StartGameIfPlayerNetsNumberAtLeastOrLeaveLobbyIfTimeout(int playerNr, int mpGamesSinceLast1pGame, int mpGamesSinceLast1pGameRequired)
    {
		int gameStarted = 0;
        if (actionCooldown <= 0)
        {
            if (playerNr > 1)
            {
                // Multiplayer starts proceed when enough nets are present or when more multiplayer
                // games than required have passed since the last solo one. Example: required 3 and
                // 4 games gives true regardless of count.
                if (net.playerNets.Count >= playerNr || mpGamesSinceLast1pGame > mpGamesSinceLast1pGameRequired)
                {
                    if (sufficientPlayersExistTimer > sufficientPlayersExistTimerMax || playerNr <= 1)
                    {
                        if (net.LocalPlayerHasHostRightsOrIsServer() > 0)
                        {
                            if (testScriptLogLevel > 0)
                            {
                                Log("Starting game, playernets count: " + net.playerNets.Count.ToString() + " which is >= than " + playerNr.ToString());
                            }
                            gameStarted = net.CheckToStartGameOrSendStartGameRequestAsHostRightsPlayer();
                            if (gameStarted > 0)
                            {
                                nrOfMatchesStarted++;
                            }
                        }
                        
                    }
					// Rearmed only on this path; on the timeout path the cooldown stays expired,
					// so the 25 second check is repeated on every call.
					actionCooldown = actionCooldownBig;
				}
                else
                {
                    // timerSinceStartedCreatingLobby restarts when a match is auto created, so a
                    // lobby that is still short of players 25 seconds later is left at the next
                    // check.
                    if (timerSinceStartedCreatingLobby >= 25)
                    {
                        Debug.Log("Quitting because other players have not joined in time");
						general.manageUI.QuitThisLobbyAndMatchSetup();
                        gameStarted = 2;
                    }
                }
            }
            else
            {
                // With one intended player, the start is attempted without waiting for other nets
                // or the sufficiency timer. A successful start also stops the automatic NAT match
                // list requests.
                gameStarted = net.CheckToStartGameOrSendStartGameRequestAsHostRightsPlayer();
				actionCooldown = actionCooldownBig;
				if (gameStarted > 0)
				{
					nrOfMatchesStarted++;
					nattNetworkManager.CancelAutoRequestingNatMatchListForTest();
				}
            }
			
        }

		return gameStarted;
    }


	List<string> log = new List<string>();
	/// <summary>
	/// Places count buy orders one at a time at the first living king's position in the world
	/// circle. Returns 0 for a missing player or player net, or at the first failed order without
	/// trying the rest. Returns 1 otherwise, including when no king is alive and nothing was
	/// ordered.
	/// </summary>
	public int BuyThings(ThingType thingType, int count)
	{
		Player p = general.locallyControlledPlayer;
		if (p == null)
		{
			Log("Buy things: locally controlled player null");
			return 0;
		}
		if (p.playerNet == null)
		{
			Log("Buy things: locally controlled player playernet null");
			return 0;
		}
		for (int i = 0; i < count; i++)
		{
			Circle c0 = manageMatch.circles[0];
			Thing king = p.GetFirstAliveKing();
			if (king != null)
			{

				if (manageOrders.AddOrderBuy(king.currentPos.x, king.currentPos.y, thingType, p, general.manageMatch.GetWorldCircle())  == null)
				{
					Log("Buy things: buying thing " + thingType.id.ToString() + " instance " + i.ToString() + " failed, perhaps player " + p.id.ToString() + " is out of resources?");
					return 0;
				}
				if (Application.isEditor)
				{
					Debug.Log("Bought: " + thingType.technicalName);
				}
			}
		}
		return 1;
	}

	public void DoSomeRandomSelects()
	{
		Player p = general.locallyControlledPlayer;
		// Random.value above 0.66 means roughly one call in three selects anything.
		if (Random.value > 0.66f)
		{
			SelectPlayersRandomThings(general.locallyControlledPlayer, 1);
		}
	}

	/// <summary>
	/// Walks the player's battle things, keeping each one that passes a random test and stopping
	/// once countMax have been kept.
	/// </summary>
	public void SelectPlayersRandomThings(Player p, int countMax = 1)
	{
		List<Thing> things = new List<Thing>();
		foreach (Thing t in p.thingsBattle)
		{
			if (Random.value < Mathf.Max(0.0001f, 1 / p.thingsBattle.Count))
			{
				things.Add(t);
				if (things.Count >= countMax)
				{
					break;
				}
			}
		}
	}

	public void Log(string str, int noTimeStamp = 0)
	{
	}

	public void SaveAndClearLog()
	{
		Log("Not saving test log...");
	}
}
