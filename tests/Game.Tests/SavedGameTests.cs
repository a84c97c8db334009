using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SavedGameTests
{
	[Fact]
	public void NamedSavesAreListedLoadedAndDeletedInTheLoadMenu()
	{
		PlayerScene.Run(manager =>
		{
			General general = manager.GetComponent<General>();
			WorldTurnsManager turns = manager.GetComponent<WorldTurnsManager>();
			void Run(params string[] commands) { foreach (string c in commands) Program.Run(manager, c); }
			string[] Items() => UnityEngine.Object.FindObjectsOfType<LoadThisGame>().Select(l => l.text.text).ToArray();

			// Named saves on day 1 and day 2 of a new campaign, then the load menu.
			Run("frames 300", "click ManageUI.OpenSinglePlayerMenu", "click ManageUI.ShowSPMatchSetup", "click General.SetGameModeToNr 0",
				"click Net.CheckToStartGameOrSendStartGameRequestAsHostRightsPlayer 0", "frames 60", "click WorldSaving.SaveCurrent",
				"click WorldTurnsManager.EndTurn", "frames 120", "click WorldSaving.SaveCurrent", "click ManageUI.ShowLoadGameMenu", "frames 2");
			string[] items = Items();
			Assert.Equal(2, items.Length);
			// The name is the race, the day and the time.
			int older = Array.FindIndex(items, name => name.Split('(')[0].EndsWith("_1_")) + 1;
			Assert.True(older > 0, string.Join(", ", items));

			// While the world's units move, the load is refused with the quick load's message.
			Run("click WorldTurnsManager.EndTurn", "click LoadThisGame#" + older + ".Click");
			Assert.Equal(3, turns.worldTurn);
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<Text>(), t => t.text == general.localizationManager.dictionary["world_wait_until_moving_stops"]);

			Run("frames 120", "click LoadThisGame#" + older + ".Click", "frames 60");
			Assert.Equal(1, turns.worldTurn);
			Assert.Equal(ViewID.world, general.viewID);
			Assert.False(general.manageUI.loadGameMenu.activeSelf);

			Run("click ManageUI.ShowLoadGameMenu", "click LoadThisGame#1.Delete", "frames 2");
			Assert.Single(Items());
			Assert.Single(Directory.GetFiles(general.saving.saveGameDirectory));
		}, 1, manager =>
		{
			// A new start loads the save and wins the battle beside the start circle: the circles
			// discovered after it get battle types from the campaign's rotation, not all the first one.
			WorldManager world = manager.GetComponent<WorldManager>();
			void Run(params string[] commands) { foreach (string c in commands) Program.Run(manager, c); }
			Run("frames 300", "click ManageUI.OpenSinglePlayerMenu", "click ManageUI.ShowLoadGameMenu", "frames 2", "click LoadThisGame#1.Click", "frames 60");
			WorldCircle[] known = world.worldCircles.Where(c => c.discovered > 0).ToArray();
			WorldCircle target = world.FindMyWorldThing().worldCircle.adjecentCircles.Where(c => c.player != manager.GetComponent<General>().locallyControlledPlayer).OrderBy(c => c.GetPlayerStrength(c.player)).First();
			Run(FormattableString.Invariant($"mouse {target.transform.position.x} {target.transform.position.y}"), "key Mouse0", "click WorldFullScreenTipUI.Click",
				"frames 2", "key Mouse0", "frames 60", "click ManageMatch.DeleteAllHostilesInCurrentBattle", "key Space", "frames 300");
			Assert.Contains(world.worldCircles.Except(known), c => c.discovered > 0 && c.battleType.id > 0);
		});
	}
}
