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
		typeof(General), typeof(ManageContent), typeof(LocalizationManager), typeof(ManageUI), typeof(ManageMatch),
		typeof(ManageMovement), typeof(ManageOrders), typeof(ManagePhases), typeof(ManageSelection), typeof(ManageSound),
		typeof(ManageChat), typeof(ManageCursors), typeof(ManageHotkeys), typeof(ManageStatsRows), typeof(ManageTokenMarket),
		typeof(GenerateMap), typeof(Net), typeof(TileMapManager), typeof(TokenAssigningUI), typeof(TutorialManager), typeof(Discord),
	};

	public static GameObject BuildScene()
	{
		GameObject steam = new GameObject("SteamManager");
		steam.AddComponent<SteamManager>();
		GameObject manager = new GameObject("Manager");
		manager.SetActive(false);
		foreach (Type type in managerComponents)
			manager.AddComponent(type);
		manager.SetActive(true);
		return manager;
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
