using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests
{
	static void Run(GameObject manager, params string[] commands)
	{
		foreach (string command in commands)
			Program.Run(manager, command);
	}

	// The language menu's button that shows that language's name.
	static string LanguageButton(string name) => "click LoadThisLocalization#"
		+ (Array.FindIndex(UnityEngine.Object.FindObjectsOfType<LoadThisLocalization>(), b => b.text.text == name) + 1) + ".Click";

	// The battle's end turn label (its UI is shown in a battle only).
	static string EndTurnText() => GameObject.Find("EndTurnText").GetComponent<Text>().text;

	// A click on the settings menu's UI scale option of that percentage.
	static string UIScaleOption(int percent) => "click MainMenuButtons#"
		+ (Array.FindIndex(UnityEngine.Object.FindObjectsOfType<MainMenuButtons>(), b => b.nr == percent && b.CompareTag("UIScaleOption")) + 1) + ".button.Press";

	static bool ShownAsChosen(int percent) => GameObject.Find("UIScaleOption" + percent).GetComponent<MainMenuButtons>().activeVisual.activeSelf;

	[Fact]
	public void SettingsHotkeyAndLanguageChosenInTheMenusHoldAfterARestart()
	{
		string german = Path.Combine(Application.streamingAssetsPath, "Localization", "deutsch.csv");
		File.WriteAllLines(german, new[] { "language name, Deutsch", "\",button_end_turn\",\"10\",\"Zug beenden\"" });
		try
		{
			PlayerScene.Run(manager =>
			{
				ManageUI ui = manager.GetComponent<ManageUI>();
				Run(manager, "frames 300");
				// The menus play the main theme while music is on.
				Assert.NotNull(manager.GetComponent<ManageSound>().mainThemeAudioSource);
				Run(manager, "click ManageUI.ShowSettingsMenu", "click ManageUI.soundSlider.set_value 3", "click ManageUI.musicSlider.set_value 0",
					"click ManageUI.fullScreenToggle.set_isOn false", "click ManageUI.ShowSettingsMenu", "click ManageUI.resolutionDropdown.set_value 1",
					"click ManageUI.ShowLeaderBoardsMenu", "click ManageUI.leaderBoardDropdown.set_value 1", "frames 5");
				Assert.Contains("Number of player vs player games won", ui.leaderboardResultsText.text);
				// End turn goes to T, which unbinds the tokenopedia's T, and Cancel gives both keys back.
				Run(manager, "click ManageUI.ShowSettingsMenu", "click ManageUI.ShowHotkeyMeny", "click ManageUI.ShowHotkeyListForOneCategory mainMenu",
					"click ManageUI.StartWaitingForHotkeyPress", "key T", "click ManageUI.CancelFromHotkeysMenu");
				ManageHotkeys hotkeys = manager.GetComponent<ManageHotkeys>();
				Assert.Equal(new[] { KeyCode.Space, KeyCode.T }, new[] { hotkeys.GetHotkey(ManageHotkeys.HotkeyCategory.mainMenu, "end_turn"),
					hotkeys.GetHotkey(ManageHotkeys.HotkeyCategory.mainMenu, "show_tokenopedia") });
				// The menu's first hotkey, end turn, goes to F2 and the change is accepted; then the
				// language changes.
				Run(manager, "click ManageUI.ShowSettingsMenu", "click ManageUI.ShowHotkeyMeny", "click ManageUI.ShowHotkeyListForOneCategory mainMenu",
					"click ManageUI.StartWaitingForHotkeyPress", "key F2", "click ManageUI.AcceptFromHotkeysMenu", "click ManageUI.UpdateLanguageMenu");
				Run(manager, LanguageButton("Deutsch"), "click ManageUI.ShowFilterSettings", "click ManageUI.showGamesThatAreFullToggle.set_isOn false",
					"click ManageUI.showPasswordProtectedToggle.set_isOn false", "click ManageUI.CloseFilterSettingsMenu", "quit");
			}, afterRestart: manager =>
			{
				// Opening the settings menu fills its controls, which changes none of the settings; the
				// battle's end turn label is not in the menus; the chosen UI scale shows as chosen.
				Run(manager, "frames 300", "click ManageUI.ShowSettingsMenu");
				Assert.Null(manager.GetComponent<ManageSound>().mainThemeAudioSource);
				Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Text>(), t => t.name == "EndTurnText");
				Run(manager, UIScaleOption(125));
				Assert.Equal(new[] { false, true }, new[] { ShownAsChosen(100), ShownAsChosen(125) });
				Assert.Equal(new[] { 1600, 900 }, new[] { Screen.width, Screen.height });
				Assert.Equal("1600x900", manager.GetComponent<ManageUI>().resolutionDropdown.captionText.text);
				// The lobby list's filters hold: full and password protected games hidden, other regions' shown.
				ManageUI filters = manager.GetComponent<ManageUI>();
				Run(manager, "click ManageUI.ShowFilterSettings");
				Assert.Equal(new[] { false, true, false }, new[] { filters.showGamesThatAreFullToggle.isOn, filters.showGamesInOtherRegionsToggle.isOn,
					filters.showPasswordProtectedToggle.isOn });
				Run(manager, "click ManageUI.CloseFilterSettingsMenu");
				Run(manager, "click ManageUI.OpenSinglePlayerMenu", "click ManageUI.ShowSPMatchSetup", "click General.SetGameModeToNr 1",
					"click General.SetNumberOfAIPlayersToNr 1", "click Net.CheckToStartGameOrSendStartGameRequestAsHostRightsPlayer 0", "frames 30",
					"key Escape", "click ThingButton#1.Click", "mouse 16 2", "frames 2", "key Mouse0");
				Assert.Equal("Zug beenden", EndTurnText());
				// The bought creature's sound plays at the stored level (3 on the slider of 100).
				Sound create = manager.GetComponent<ManageSound>().createSound;
				Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.clip == create.audioClip && Math.Abs(a.volume - create.volume * 0.03f) < 1e-6);
				Net net = manager.GetComponent<Net>();
				Run(manager, "key Mouse1", "key Space", "frames 60");
				Assert.Equal(0, net.currentLockStepId);
				Run(manager, "key F2", "frames 300");
				Assert.Equal(1, net.currentLockStepId);
				Assert.Null(manager.GetComponent<ManageSound>().musicAudioSource);

				// English again; a language that has no file is refused and English stays.
				Run(manager, "click ManageUI.UpdateLanguageMenu");
				Run(manager, LanguageButton("English"), "click General.SetLocalization klingon");
				Assert.Equal("End turn", EndTurnText());
				Assert.Equal("english.csv", PlayerPrefs.GetString("localization"));

				// The confirmed reset gives the settings menu a first start's values, saved, and says so;
				// in a match full screen and the UI scale, which the menu locks there, stay as they are.
				Run(manager, "click ManageUI.ShowSettingsMenu", "click ManageUI.ShowConfirmResetAppSettingsMenu", "click General.ResetAppSettings");
				ManageUI ui = manager.GetComponent<ManageUI>();
				Assert.Equal(new object[] { 80f, 60f, false, 1.25f, false, 800 }, new object[] { ui.soundSlider.value, ui.musicSlider.value,
					ui.fullScreenToggle.isOn, ui.canvasScaler.scaleFactor, ui.confirmResetAppSettingsMenu.activeSelf, PlayerPrefs.GetInt("soundSetting") });
				Assert.Contains(UnityEngine.Object.FindObjectsOfType<Toast>(), t => t.text.text == "Settings have been reset to default");
				// In the main menu it resets them too.
				Run(manager, "click General.QuitOrSurrenderBattle", "frames 400", "click ManageUI.QuitFromStatsMenuToLobbyList", "click ManageUI.ShowSettingsMenu",
					"click ManageUI.ShowConfirmResetAppSettingsMenu", "click General.ResetAppSettings");
				Assert.Equal(new object[] { true, 1f }, new object[] { ui.fullScreenToggle.isOn, ui.canvasScaler.scaleFactor });
			});
		}
		finally
		{
			File.Delete(german);
		}
	}
}
