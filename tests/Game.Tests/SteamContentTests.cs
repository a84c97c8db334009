/*
 * Tests workshop and add-on handling through a Steam layer the tests can steer. In the first test,
 * a map uploaded from one scene's data folder is subscribed to from a second scene, and a battle
 * starts on it. In the second, an add-on reported installed is recorded at start, and the start
 * achievement is unlocked. PlayerScene.Run gives each scene a fresh data folder, so the workshop
 * folder set through STEAM_WORKSHOP_DIR is the only link between the two runs.
 */
using System;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

public class SteamContentTests
{
	[Fact]
	public void AMapUploadedFromOneDataFolderIsSubscribedFromAnotherAndABattleStartsOnIt()
	{
		// A unique temporary folder keeps runs from sharing workshop items; the finally block
		// clears the variable and deletes the folder.
		string workshop = Path.Combine(Path.GetTempPath(), "game-test-workshop-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("STEAM_WORKSHOP_DIR", workshop);
		try
		{
			PlayerScene.Run(manager =>
			{
				string folder = Path.Combine(Application.persistentDataPath, "cloud", "map_editor", "forest");
				Directory.CreateDirectory(folder);
				// Copies the shipped plain map under the forest name; the quoted replacement
				// changes only JSON string values equal to "plain".
				File.WriteAllText(Path.Combine(folder, "forest.json"), File.ReadAllText("maps/pvp_standard/plain/plain.json").Replace("\"plain\"", "\"forest\""));
				// Uploaded twice: the first upload makes the item, the second updates it.
				foreach (string command in new[] { "frames 300", "click Saving.LoadMap forest", "click WorkshopItemUploader.StartCreateOrUploadItem", "frames 5",
					"click WorkshopItemUploader.StartCreateOrUploadItem", "frames 5" })
					Program.Run(manager, command);
				// Two uploads leave a single item folder, named by the published ID 1, so the
				// second upload updated the item and did not add one.
				Assert.Equal(new[] { "1" }, Directory.GetDirectories(workshop).Select(Path.GetFileName));
				Assert.Equal(1UL, JsonUtility.FromJson<MapData>(File.ReadAllText(Path.Combine(folder, "forest.json"))).publishedFileID);
				Assert.StartsWith("The map was uploaded to the workshop", manager.GetComponent<WorkshopItemUploader>().progressText.text);
			});
			PlayerScene.Run(manager =>
			{
				foreach (string command in new[] { "frames 300", "click WorkshopItemDownloader.SubscribeAndDownloadItem 1", "frames 3", "click ManageUI.OpenSinglePlayerMenu",
					"click ManageUI.ShowSPMatchSetup", "click General.SetGameModeToNr 1", "click ManageUI.OpenChooseMapMenu", "click ChooseThisMapFolder#2.Click", "frames 1" })
					Program.Run(manager, command);
				// The setup menu's map list, rescanned from the disk, holds the downloaded map.
				ChooseThisMap[] maps = UnityEngine.Object.FindObjectsOfType<ChooseThisMap>();
				// Indexes in "ChooseThisMap#n" commands count from 1, so FindIndex's -1 for a
				// missing map becomes 0, which the next assert rejects.
				int downloaded = Array.FindIndex(maps, m => m.mapStorage.mapFolderID == MapFolderID.downloaded) + 1;
				Assert.True(downloaded > 0);
				foreach (string command in new[] { "click ChooseThisMap#" + downloaded + ".Click", "click Net.CheckToStartGameOrSendStartGameRequestAsHostRightsPlayer 0", "frames 30" })
					Program.Run(manager, command);
				Assert.Equal(1, manager.GetComponent<General>().battleIsOngoing);
				Assert.Equal("forest", manager.GetComponent<MapImporter>().currentMapData.name);
			});
		}
		finally
		{
			Environment.SetEnvironmentVariable("STEAM_WORKSHOP_DIR", null);
			if (Directory.Exists(workshop))
				Directory.Delete(workshop, true);
		}
	}

	[Fact]
	public void AStartRecordsAnAddOnThatSteamReportsInstalledAndUnlocksItsAchievement()
	{
		// AppId 0 is marked installed for this test only; the finally block unmarks it so later
		// tests start without the add-on.
		SteamApps.SetDlcInstalledForTests(new AppId_t(0), true);
		try
		{
			PlayerScene.Run(manager =>
			{
				Program.Run(manager, "frames 300");
				Assert.Equal("0", manager.GetComponent<ManageDLCs>().GetInstalledDLCsString());
				// Unlocked at the start, before the stats had arrived.
				SteamUserStats.GetAchievement(AchievementID.START_APP.ToString(), out bool started);
				Assert.True(started);
			});
		}
		finally
		{
			SteamApps.SetDlcInstalledForTests(new AppId_t(0), false);
		}
	}
}
