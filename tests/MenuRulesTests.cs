// The rules, branches and error paths the menu, settings, intro, controller and report features rest on.
using System.IO;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuRulesTests
{
	[Fact]
	public void MenuConfirmationsToggleAndThePanelStaysOpen()
	{
		Game.Start("MenuScene");
		GameObject next = Host.Find("NextPanel");
		// Clicking P1 twice takes its confirmation back, so P2's confirmation alone leaves the
		// panel closed; P1's red channel stays below 0.3, unlike the confirmed gray.
		Game.Do("click P1Button", "click P1Button", "click P2Button");
		Assert.False(next.activeSelf);
		Assert.True(Game.Get<Button>("P1Button").colors.normalColor.r < 0.3f);
		Game.Do("click P1Button");
		Assert.True(next.activeSelf);
		// A second P2 click after the panel opened leaves it open.
		Game.Do("click P2Button");
		Assert.True(next.activeSelf);
		// Player index 3 is out of range and only logs a warning.
		Game.Do("send MenuCanvas playerConfirmed 3");
		Assert.True(Game.Logged("Warning: player out of bounds"));
	}

	[Fact]
	public void RoundSettingsReadyTogglesAndHoldingCancelGoesBackThenToTheMenu()
	{
		Game.Start("RoundSettings");
		RoundSettingsMaster rsm = RoundSettingsMaster.Instance;
		// Two Returns set and then clear black's ready, so the pad's Start alone cannot advance
		// and the stage stays at map settings.
		Game.Do("connect Pad", "wait 1", "tap Return", "tap Return", "tap Joystick1Button7");
		Assert.Equal(RoundSettingsMaster.EnvironmentalRoundSettingsStage.MapSettings, rsm.CurrentStage);
		Assert.True(rsm.blackContinueMap.transform.parent.gameObject.activeSelf);
		// Both ready moves to player settings; holding Escape alone for 0.5 s keeps that stage and
		// hides black's return prompt.
		Game.Do("tap Return", "tap Joystick1Button7", "press Escape", "wait 0.5");
		Assert.Equal(RoundSettingsMaster.EnvironmentalRoundSettingsStage.PlayerSettings, rsm.CurrentStage);
		Assert.False(rsm.blackReturnPlayer.transform.parent.gameObject.activeSelf);
		// Once the pad's B has been held together with Escape and both are released, the stage is
		// back at map settings with the camera at x 0.
		Game.Do("press Joystick1Button1", "release Escape", "release Joystick1Button1", "wait 1");
		Assert.Equal(RoundSettingsMaster.EnvironmentalRoundSettingsStage.MapSettings, rsm.CurrentStage);
		Assert.True(Host.Find("MapSettingsCanvas").activeSelf);
		Assert.Equal(0f, Camera.main.transform.position.x);
		Assert.Equal("RoundSettings", SceneManager.GetActiveScene().name);
		// Holding both cancel buttons on map settings leads back to the menu scene.
		Game.Do("press Escape", "press Joystick1Button1", "wait 0.5", "release Escape", "release Joystick1Button1", "wait 3.5");
		Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void IntroPromptsFollowTheDisplaysAndContinueNeedsBothOnceShown()
	{
		// With two displays, black's canvas goes to display 0 and red's to display 1.
		Game.Start("InformativeIntroScene", 2);
		InformativeIntroMaster iim = InformativeIntroMaster.Instance;
		Assert.Equal(0, Host.Find("BlackCanvas").GetComponent<Canvas>().targetDisplay);
		Assert.Equal(1, Host.Find("RedCanvas").GetComponent<Canvas>().targetDisplay);
		// The pad's Start is pressed before any prompt is shown; 15 s later red's continue prompt
		// is visible.
		Game.Do("connect Pad", "wait 1", "tap Joystick1Button7", "wait 15");
		Assert.True(iim.continueObjects[1].activeSelf);
		// Black continues and its prompt hides, but the switch still waits for red.
		Game.Do("tap Return", "wait 2");
		Assert.False(iim.continueObjects[0].activeSelf);
		Assert.False(Game.Logged("Switching to Level"));
		// Only red's Start after the prompt appeared starts the switch, logged within 1.1 s.
		Game.Do("tap Joystick1Button7", "wait 1.1");
		Assert.True(Game.Logged("Switching to Level"));
	}

	[Fact]
	public void HintsComeFromKeyboardOrPadMaps()
	{
		Game.Start("MenuScene");
		MultiInputMaster m = MultiInputMaster.Instance;
		GameObject messageCanvas = Host.Find("Player1InputCanvas");
		// Player 1 gets keyboard hints; player 2 has none while no pad is connected.
		Assert.Equal("W,A,S,D = move\nSpace = jump\nLeft Shift = sprint", m.controlsInfo_P1);
		Assert.Equal("", m.controlsInfo_P2 + m.continue_P2);
		// After 5 s with too few controllers, the message canvas shows a warning.
		Game.Do("wait 5");
		Assert.StartsWith("Not enough controllers connected.", messageCanvas.GetComponentInChildren<Text>().text);
		Assert.True(messageCanvas.activeSelf);
		Game.Do("connect Pad", "wait 1");
		Assert.Equal("Left Joystick = move\nA = jump\nX = sprint", m.controlsInfo_P2);
		Assert.Equal("A = continue", m.continue_P2);
		// A second pad goes to player 0, so its hints and cancel button switch to pad text, and
		// the message hides within 2.1 s.
		Game.Do("connect Pad2", "wait 1");
		Assert.Equal(1, ReInput.players.GetPlayer(0).controllers.joystickCount);
		Assert.Equal("Left Joystick = move\nA = jump\nX = sprint", m.controlsInfo_P1);
		Assert.Equal("B", m.cancel_P1);
		Game.Do("wait 2.1");
		Assert.False(messageCanvas.activeSelf);
	}

	[Fact]
	public void FeedbackReporterWithoutConnectionOrListAndOnlyOneReport()
	{
		// A unique temporary folder for the board.
		string dir = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString("N"));
		string old = System.Environment.GetEnvironmentVariable("TRELLO_BOARD_DIR");
		try
		{
			// With the board directory variable unset, sending logs a missing connection and shows
			// no confirmation.
			System.Environment.SetEnvironmentVariable("TRELLO_BOARD_DIR", null);
			Game.Start("WinScene");
			Game.Do("click SendReportButton", "wait 0.1");
			Assert.True(Game.Logged("No internet connection while trying to create card"));
			Assert.False(Host.Find("FeedbackSent").activeSelf);
			// A board with only a Bugs list gets no files when a report is sent.
			Directory.CreateDirectory(Path.Combine(dir, "Playtest", "Bugs"));
			System.Environment.SetEnvironmentVariable("TRELLO_BOARD_DIR", dir);
			Game.Start("WinScene");
			Game.Do("click SendReportButton", "wait 0.1");
			Assert.Empty(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
			// With a Feedback list, two quick clicks and one more after 2.5 s still leave a single
			// card, so the scene sends only one report.
			string list = Directory.CreateDirectory(Path.Combine(dir, "Playtest", "Feedback")).FullName;
			Game.Start("WinScene");
			Game.Do("click SendReportButton", "click SendReportButton", "wait 2.5", "click SendReportButton", "wait 0.1");
			Assert.Single(Directory.GetFiles(list, "*.json"));
			Assert.False(Host.Find("FeedbackSent").activeSelf);
			Game.NoErrors();
		}
		finally
		{
			// Restores the variable and removes the folder even if an assert fails.
			System.Environment.SetEnvironmentVariable("TRELLO_BOARD_DIR", old);
			if (Directory.Exists(dir))
			{
				Directory.Delete(dir, true);
			}
		}
	}
}
