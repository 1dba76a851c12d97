// Win scene, credits, controllers, screen layout, settings menu and the feedback report.
using System.IO;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class WinAndSystemTests
{
	[Fact]
	public void WinSceneShowsTheWinnerAndBothReturnToTheMenu()
	{
		Game.Start("MenuScene");
		// Red is set as winner before the win scene loads.
		GameMaster.Instance.winner = PlayerID.Red;
		GameMaster.SwitchScene("WinScene");
		Game.Do("connect Pad", "wait 4");
		WinMaster wm = WinMaster.Instance;
		Assert.Equal("You beat the odds and struck it rich!", wm.winnerTextP2.text);
		Assert.Equal("You may have lost but you're not defeated yet...", wm.winnerTextP1.text);
		// The winner's animator gets Win and the loser's gets Lose.
		Assert.True(wm.p2Animator.GetBool("Win") && wm.p1Animator.GetBool("Lose") && !wm.p1Animator.GetBool("Win"));
		// Red's button text uses the pad's Start because the pad belongs to red.
		Assert.Equal("Start to continue", wm.redButton.GetComponentInChildren<Text>().text);
		// Return confirms black only: its button hides, and the scene stays until red presses
		// Start.
		Game.Do("tap Return", "wait 0.5");
		Assert.False(wm.blackButton.activeSelf);
		Assert.Equal("WinScene", SceneManager.GetActiveScene().name);
		Game.Do("tap Joystick1Button7", "wait 3.5");
		Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
		Game.NoErrors();
	}

	[Fact]
	public void CreditsScrollSpeedUpOnConfirmAndCancelToTheMenu()
	{
		Game.Start("MenuScene");
		Game.Do("click P1Button", "click P2Button", "click CreditsButton", "wait 3.5");
		RectTransform credits = Game.Get<RectTransform>("Credits");
		Assert.Equal("Return = Speed Up\nEscape = return to menu", Game.Get<Text>("BlackInfo").text);
		// Normal scrolling moves about 60 units per second.
		float y = credits.anchoredPosition.y;
		Game.Do("wait 1");
		Assert.InRange(credits.anchoredPosition.y - y, 55f, 65f);
		// Holding Return speeds it up; after 1.5 s to settle it moves about 300 units per second,
		// five times normal.
		Game.Do("press Return", "wait 1.5");
		y = credits.anchoredPosition.y;
		Game.Do("wait 1");
		Assert.InRange(credits.anchoredPosition.y - y, 290f, 310f);
		// 0.7 s after release, the speed is back to about 60.
		Game.Do("release Return", "wait 0.7");
		y = credits.anchoredPosition.y;
		Game.Do("wait 1");
		Assert.InRange(credits.anchoredPosition.y - y, 55f, 65f);
		Game.Do("tap Escape", "wait 4");
		Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
		Game.NoErrors();
	}

	[Fact]
	public void ControllersGoToThePlayersAndTheirHintsIntoTheScene()
	{
		Game.Start("RoundSettings");
		RoundSettingsMaster rsm = RoundSettingsMaster.Instance;
		// Without a pad, red's hints have no button name and read " to continue".
		Assert.Equal("Return to continue", rsm.blackContinueMap.text);
		Assert.Equal(" to continue", rsm.redContinueMap.text);
		Game.Do("connect Pad");
		// The connect message shows on Player2InputCanvas.
		Assert.Equal("A controller (Pad) was connected.", Game.Get<Text>("Player2InputCanvas/Message").text);
		Game.Do("wait 1");
		// The pad goes to player 1 and none to player 0.
		Assert.Equal(0, ReInput.players.GetPlayer(0).controllers.joystickCount);
		Assert.Equal(1, ReInput.players.GetPlayer(1).controllers.joystickCount);
		Assert.Equal("Start to continue", rsm.redContinuePlayer.text);
		Assert.Equal("Hold B to return", rsm.redReturnMap.text);
		Assert.Equal("Hold Escape to return", rsm.blackReturnMap.text);
		Game.Do("disconnect Pad");
		// The disconnect message shows on Player1InputCanvas.
		Assert.Equal("A controller (Pad) was disconnected.", Game.Get<Text>("Player1InputCanvas/Message").text);
		Game.Do("wait 1");
		// After the disconnect, red's hint is empty again.
		Assert.Equal(" to continue", rsm.redContinueMap.text);
	}

	[Fact]
	public void ScreenLayoutIsSplitOnOneDisplayAndTwoScreensOnTwo()
	{
		Game.Start("WinScene");
		WinMaster wm = WinMaster.Instance;
		Assert.Equal(DisplayType.Splitscreen, MultiScreenMaster.instance.DisplayType);
		// On one display, each camera takes half the width and red's canvas uses display 0.
		Assert.True(wm.cam_black.rect.width == 0.5f && wm.cam_red.rect.x == 0.5f);
		Assert.Equal(0, wm.canvas_red.targetDisplay);
		// Both camera fades are finished by 6.5 s.
		Game.Do("wait 6.5");
		Assert.Equal(0f, wm.cam_black.GetComponent<CameraFadein>().faderImg.canvasRenderer.GetAlpha());
		Assert.Equal(0f, wm.cam_red.GetComponent<CameraFadein>().faderImg.canvasRenderer.GetAlpha());
		// Restarting with two displays changes the layout to two screens, each camera full width
		// and red on display 1.
		Game.Start("WinScene", 2);
		wm = WinMaster.Instance;
		Assert.Equal(DisplayType.TwoScreens, MultiScreenMaster.instance.DisplayType);
		Assert.True(Display.displays[1].active);
		Assert.True(wm.cam_black.rect.width == 1f && wm.cam_red.rect.x == 0f);
		Assert.True(wm.cam_red.targetDisplay == 1 && wm.canvas_red.targetDisplay == 1 && wm.canvas_black.targetDisplay == 0);
		Game.NoErrors();
	}

	[Fact]
	public void SettingsMenuOpensAndClosesWithTheMenuAction()
	{
		Game.Start("MenuScene");
		GameObject panel = Host.Find("SettingsPanel");
		Assert.False(panel.activeSelf);
		// Tab opens the settings panel.
		Game.Do("tap Tab");
		Assert.True(panel.activeSelf && SettingsMaster.Instance.settingsOpen);
		bool changed = false;
		SettingsMaster.SettingsAction onChanged = () => changed = true;
		SettingsMaster.OnChanged += onChanged;
		// The pad's button 6 closes it, raising OnChanged and logging the close.
		Game.Do("connect Pad", "wait 1", "tap Joystick1Button6");
		SettingsMaster.OnChanged -= onChanged;
		Assert.False(panel.activeSelf);
		Assert.True(changed);
		Assert.True(Game.Logged("Settings closed."));
	}

	[Fact]
	public void FeedbackReportPutsACardWithAttachmentsOnTheBoard()
	{
		string dir = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString("N"));
		// A temporary board folder with a Feedback list.
		string list = Directory.CreateDirectory(Path.Combine(dir, "Playtest", "Feedback")).FullName;
		string old = System.Environment.GetEnvironmentVariable("TRELLO_BOARD_DIR");
		System.Environment.SetEnvironmentVariable("TRELLO_BOARD_DIR", dir);
		try
		{
			Game.Start("WinScene");
			// The stored heatmap and metrics data become the card's attachments.
			GameMaster.Instance.heatmapData = "0;1;2";
			GameMaster.Instance.metricsData = "Area won by Black";
			GameObject sent = Host.Find("FeedbackSent");
			Assert.False(sent.activeSelf);
			Game.Do("click SendReportButton", "wait 0.1");
			// Exactly one card file is written, and it holds the tester's address and a "top"
			// field.
			string card = Assert.Single(Directory.GetFiles(list, "*.json"));
			Assert.Contains("\"tester@example.com\"", File.ReadAllText(card));
			Assert.Contains("\"top\"", File.ReadAllText(card));
			// ChangeExtension with null strips ".json", which leaves the base name the attachments
			// are named after.
			string id = Path.ChangeExtension(card, null);
			Assert.Equal("0;1;2", File.ReadAllText(id + "-Heatmap.txt"));
			Assert.Equal("Area won by Black", File.ReadAllText(id + "-Metrics.txt"));
			// The sent notice shows, then hides within 2.1 s.
			Assert.True(sent.activeSelf);
			Game.Do("wait 2.1");
			Assert.False(sent.activeSelf);
			// Even after the win scene reloads, another click leaves the list at a single card.
			GameMaster.SwitchScene("WinScene");
			Game.Do("wait 4", "click SendReportButton", "wait 0.1");
			Assert.Single(Directory.GetFiles(list, "*.json"));
			Game.NoErrors();
		}
		finally
		{
			// Restores the variable and deletes the board even if an assert fails.
			System.Environment.SetEnvironmentVariable("TRELLO_BOARD_DIR", old);
			Directory.Delete(dir, true);
		}
	}
}
