// The start: does the engine's part for the game's scripts. It builds the scene (the "Manager"
// object with the manager components the code looks up on it, and "SteamManager"), runs frames,
// and takes a person's actions from standard input, one command a line:
//   click Component.Method [argument]   call that public method on that component of the manager
//   key KeyCode                         that key goes down for one frame
//   frames N                            run N frames
//   show                                print the active objects that hold a Text, with their text
//   quit
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	// The components of the "Manager" object, in the order the engine's scene holds them.
	public static readonly Type[] managerComponents = {
		typeof(General), typeof(ManageUI), typeof(ManageContent), typeof(ManageMatch), typeof(ManageSound),
		typeof(LocalizationManager), typeof(CSVManager), typeof(WorldManager), typeof(Saving), typeof(Net),
		typeof(GenerateMap), typeof(ManageAI), typeof(ManageAnalytics), typeof(ManageChat),
		typeof(ManageColorSchemes), typeof(ManageCursors), typeof(ManageHotkeys), typeof(ManageLobbyLines),
		typeof(ManageMonsterHunts), typeof(ManageMovement), typeof(ManageOrders), typeof(ManagePhases),
		typeof(ManagePopups), typeof(ManagePowers), typeof(ManageProgressSaving), typeof(ManageSelection),
		typeof(ManageSeries), typeof(ManageStatsRows), typeof(ManageTestScripts), typeof(TestScript1),
		typeof(ManageTimeLimit), typeof(ManageTokenMarket), typeof(ManageTokens), typeof(ManageVillages),
		typeof(ManageWorldAI), typeof(ManageReplays), typeof(ManageDLCs), typeof(ManageResolutions),
		typeof(ManageIngamePlayerInfos), typeof(ReferenceHolderManually), typeof(MapImporter), typeof(MatchDB),
		typeof(NATTNetworkManager), typeof(PingManager), typeof(QuestManager), typeof(QuestUI),
		typeof(RandomTokenSource), typeof(RegionManager), typeof(RewardsManager), typeof(SolraniaLogin),
		typeof(SolraniaMatchMaking), typeof(SolraniaServerbrowser), typeof(StatsManager), typeof(SteamGameContent),
		typeof(SteamLobbyManager), typeof(SteamLobbyChat), typeof(SteamLobbyData), typeof(TileMapManager),
		typeof(TokenAssigningUI), typeof(Tokenopedia), typeof(TutorialManager), typeof(WorkshopItemUploader),
		typeof(WorldSaving), typeof(WorldSelectionManager), typeof(WorldTurnsManager), typeof(WorldUI),
		typeof(WorldBuying), typeof(AbilityStatsUI), typeof(AchievementManager), typeof(AllTokensShop),
		typeof(AreaGenerator), typeof(AreaMapSaving), typeof(BattleLogManager), typeof(ChallengeManager),
		typeof(DebugManager), typeof(DefineAbilities), typeof(DefineBattleTypes), typeof(DefineThingTypes),
		typeof(Discord), typeof(EncryptionManager), typeof(FreeTokensManager), typeof(GraphicRaycastManager),
		typeof(GridLineOverlap), typeof(AStar), typeof(DialogueManager), typeof(MatchMakingUI), typeof(AIService),
		typeof(AIOverworldGeneric), typeof(DefineTerrainTypes), typeof(DefineRaces), typeof(DefineMineTypes), typeof(DefineTokenTypes),
		typeof(DefinePowerTypes), typeof(DefineQuestGiverTypes), typeof(DefineRanks), typeof(DefineXPLevels),
	};

	public static GameObject BuildScene()
	{
		GameObject steam = new GameObject("SteamManager");
		steam.AddComponent<SteamManager>();
		GameObject manager = new GameObject("Manager");
		manager.SetActive(false);
		foreach (Type type in managerComponents)
			manager.AddComponent(type);
		// Scene data that the blank scene lacks: the lists of art the code indexes, with as many
		// blank assets as its indexes need, and the networked player's prefab.
		manager.tag = "Manager";
		Art<ManageColorSchemes>(manager, "playerColorMaterials", 1);
		Art<ManageColorSchemes>(manager, "playerColorMaterialsTransparent", 1);
		Art<ManageCursors>(manager, "cursorsS", 7);
		Art<MapImporter>(manager, "mapFolderSprites", 3);
		Art<AllTokensShop>(manager, "categorySprites", 6);
		Part(manager.GetComponent<WorldUI>(), "goldTooltip");
		GameObject challengeItem = manager.GetComponent<ChallengeManager>().challengeItemPrefab;
		Part(challengeItem.GetComponent<ChallengeItem>(), "barInUI", challengeItem);
		GameObject playerPrefab = new GameObject("PlayerNet");
		playerPrefab.SetActive(false);
		playerPrefab.AddComponent<PlayerNet>();
		manager.GetComponent<NATTNetworkManager>().playerPrefab = playerPrefab;
		EngineLoop.LoadScene(manager);
		return manager;
	}

	// A scene reference to one of the game's own components: the holder (by default an object
	// named after the field) holds that component.
	static void Part(Component owner, string field, GameObject holder = null)
	{
		FieldInfo f = owner.GetType().GetField(field);
		f.SetValue(owner, (holder ?? GameObject.Find(field)).GetComponent(f.FieldType));
	}

	static void Art<T>(GameObject manager, string field, int n) where T : Component
	{
		FieldInfo f = typeof(T).GetField(field);
		Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
		Array art = Array.CreateInstance(type, n);
		for (int i = 0; i < n; i++)
			art.SetValue(Resources.Load(field + "/" + i, type), i);
		f.SetValue(manager.GetComponent<T>(), f.FieldType.IsArray ? art : Activator.CreateInstance(f.FieldType, art));
	}

	public static int Main(string[] args)
	{
		GameObject manager = BuildScene();
		ConcurrentQueue<string> commands = new ConcurrentQueue<string>();
		bool inputEnded = false;
		new Thread(() => { string line; while ((line = Console.ReadLine()) != null) commands.Enqueue(line); inputEnded = true; }) { IsBackground = true }.Start();
		while (!EngineLoop.QuitRequested)
		{
			if (commands.TryDequeue(out string command))
			{
				Run(manager, command.Trim());
				continue;
			}
			EngineLoop.RunFrame();
			if (!inputEnded || commands.IsEmpty)
				Thread.Sleep((int)(EngineLoop.frameDeltaTime * 1000));
		}
		EngineLoop.Shutdown();
		return 0;
	}

	public static void Run(GameObject manager, string command)
	{
		string[] parts = command.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0)
			return;
		try
		{
			switch (parts[0])
			{
				case "click": Click(manager, parts[1], parts.Length > 2 ? parts[2] : null); break;
				case "key": Input.PressKey(Enum.Parse<KeyCode>(parts[1])); EngineLoop.RunFrame(); break;
				case "frames": EngineLoop.RunFrames(int.Parse(parts[1])); break;
				case "show": Show(); break;
				case "quit": Application.Quit(); break;
				default: Console.WriteLine("unknown command: " + parts[0]); break;
			}
		}
		catch (Exception e)
		{
			Console.WriteLine(command + ": " + (e.InnerException ?? e).Message);
		}
	}

	static void Click(GameObject manager, string target, string argument)
	{
		string[] names = target.Split('.');
		Component component = manager.GetComponents<Component>().First(c => c.GetType().Name == names[0]);
		MethodInfo method = component.GetType().GetMethods().First(m => m.Name == names[1] && m.GetParameters().Length == (argument == null ? 0 : 1));
		object[] values = argument == null ? new object[0] : new[] { Convert(argument, method.GetParameters()[0].ParameterType) };
		method.Invoke(component, values);
	}

	static object Convert(string value, Type type)
	{
		return type.IsEnum ? Enum.Parse(type, value) : System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
	}

	static void Show()
	{
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
			if (!string.IsNullOrEmpty(text.text))
				Console.WriteLine(text.gameObject.name + ": " + text.text);
	}
}
