// Start, scene switching, menu, round settings, the two intros and the loading screen.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Name of the scene that is active now.
	/// </summary>
	static string Active => SceneManager.GetActiveScene().name;

	/// <summary>
	/// True while the named scene is loaded, active or not.
	/// </summary>
	static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;

	[Fact]
	public void StartOpensTheStartSceneWithTheMasters()
	{
		Game.Start("MenuScene");
		Assert.Equal("MenuScene", Active);
		// The persistent scene is loaded next to the menu, and the loading scene is not.
		Assert.True(Loaded("PersistentScene") && !Loaded("LoadingScene"));
		// Each master is checked through Unity's object-to-bool conversion, which is false for
		// null or destroyed objects.
		Assert.True(GameMaster.Instance && MultiScreenMaster.instance && SettingsMaster.Instance);
		Assert.Equal(DisplayType.Splitscreen, MultiScreenMaster.instance.DisplayType);
		// Player 1's continue hint starts as the keyboard text.
		Assert.Equal("Return = continue", MultiInputMaster.Instance.continue_P1);
		Game.NoErrors();
	}

	[Fact]
	public void SwitchingShowsTheLoadingScreenAndKeepsTheGameMaster()
	{
		Game.Start("MenuScene");
		GameMaster gm = GameMaster.Instance;
		// The winner is set before switching, to show that the same GameMaster keeps its data
		// across the switch.
		gm.winner = PlayerID.Red;
		string finished = null;
		GameMaster.GameMasterAction done = scene => finished = scene;
		GameMaster.OnFinishedLoad += done;
		Game.Do("click P1Button", "click P2Button", "click CreditsButton", "wait 0.5");
		GameMaster.OnFinishedLoad -= done;
		// After 0.5 s the credits scene is loaded and active, the menu is unloaded, and the
		// loading screen is still up.
		Assert.True(Loaded("LoadingScene") && Loaded("CreditsScene") && !Loaded("MenuScene"));
		Assert.Equal("CreditsScene", finished);
		Assert.Equal("CreditsScene", Active);
		Game.Do("wait 3");
		// The loading scene unloads within 3 more seconds.
		Assert.False(Loaded("LoadingScene"));
		Assert.True(gm == GameMaster.Instance && gm != null);
		Assert.Equal(PlayerID.Red, gm.winner);
		Game.NoErrors();
	}

	[Fact]
	public void MenuOpensTheNextPanelWhenBothConfirm()
	{
		Game.Start("MenuScene");
		Button p1 = Game.Get<Button>("P1Button");
		// lo starts high and hi starts low, so the first sample sets both; 70 samples over 7 s
		// must see the red channel swing below 0.25 and above 0.9.
		float lo = 1f, hi = 0f;
		for (int i = 0; i < 70; i++)
		{
			Game.Do("wait 0.1");
			lo = System.Math.Min(lo, p1.colors.normalColor.r);
			hi = System.Math.Max(hi, p1.colors.normalColor.r);
		}
		Assert.True(lo < 0.25f && hi > 0.9f, "pulse " + lo + ".." + hi);
		Game.Do("click P1Button");
		// A confirmed button turns gray.
		Assert.Equal(Color.gray.r, p1.colors.normalColor.r);
		Assert.False(Host.Find("NextPanel").activeSelf);
		Game.Do("click P2Button");
		Assert.True(Host.Find("NextPanel").activeSelf);
		Assert.False(Host.Find("MainPanel").activeSelf);
		// Hovering over a button plays the select sound.
		Game.Do("send PlayButton OnPointerEnter");
		AudioSource sound = Game.Get<AudioSource>("ButtonAudioMaster");
		Assert.True(sound.isPlaying);
		Assert.Equal("ButtonSelect", sound.clip.name);
	}

	[Fact]
	public void RoundSettingsSetTheMatchAndStartTheIntro()
	{
		Game.Start("RoundSettings");
		// Picks double speed, magnetic mode and gambling, then Return readies black.
		Game.Do("connect Pad", "wait 1", "click DoubleSpeedButton", "click MagneticOnButton", "click GamblingOnButton", "tap Return");
		GameMaster gm = GameMaster.Instance;
		Assert.True(gm.gameSpeed == 2 && gm.magneticMode && gm.gamblingMode);
		Assert.True(Host.Find("MapSettingsCanvas").activeSelf);
		// The pad's Start readies red, which moves on to player settings, with the camera at x 30.
		Game.Do("tap Joystick1Button7");
		Assert.False(Host.Find("MapSettingsCanvas").activeSelf);
		Assert.True(Host.Find("PlayerSettingsCanvas").activeSelf);
		Assert.Equal(30f, Camera.main.transform.position.x);
		// Difficulties 2 and 3 are picked and both players get ready; 0.5 s later the fade is
		// about halfway.
		Game.Do("click BlackDifficulty2", "click RedDifficulty3", "tap Joystick1Button7", "tap Return", "wait 0.5");
		Assert.True(gm.player1Difficulty == 2 && gm.player2Difficulty == 3);
		Assert.InRange(Game.Get<CameraFadein>("Main Camera").faderImg.canvasRenderer.GetAlpha(), 0.3f, 0.7f);
		Game.Do("wait 4.5");
		Assert.Equal("InformativeIntroScene", Active);
		// The chosen speed is still set in the intro scene.
		Assert.Equal(2f, gm.gameSpeed);
		Game.NoErrors();
	}

	[Fact]
	public void InformativeIntroShowsTimedBlocksThenBothContinue()
	{
		Game.Start("InformativeIntroScene");
		InformativeIntroMaster iim = InformativeIntroMaster.Instance;
		Assert.True(iim.fireplace[0].activeSelf && iim.fireplace[1].activeSelf);
		Assert.False(iim.narrative1[0].activeSelf);
		// The first Return brings up the first narrative block.
		Game.Do("connect Pad", "tap Return");
		Assert.True(iim.narrative1[0].activeSelf);
		// After 3.1 s the second narrative block replaces the first.
		Game.Do("wait 3.1");
		Assert.True(iim.narrative2[1].activeSelf && !iim.narrative1[1].activeSelf);
		// Further presses from both players step on to the arrow and thrown-gold blocks and show
		// red's continue prompt.
		Game.Do("tap Return", "tap Joystick1Button0", "tap Return", "wait 0.6", "tap Return");
		Assert.True(iim.arrow3[0].activeSelf && iim.thrownGold[0].activeSelf && iim.continueObjects[1].activeSelf);
		Assert.Equal("Start to continue", iim.continue_red.text);
		// Once both players continue, the prompts hide, and the switch to the level is logged only
		// after about one more second.
		Game.Do("tap Return", "tap Joystick1Button7");
		Assert.False(iim.continueObjects[0].activeSelf || iim.continueObjects[1].activeSelf);
		Assert.False(Game.Logged("Switching to Level"));
		Game.Do("wait 1.1");
		Assert.True(Game.Logged("Switching to Level"));
	}

	[Fact]
	public void NarrativeIntroPromptsAfterSevenSecondsAndJumpStarts()
	{
		Game.Start("NarrativeIntroScene");
		Text prompt = Game.Get<Text>("ContinueRed");
		// The continue prompt starts hidden and is shown by 3.6 s.
		Assert.False(prompt.enabled);
		Game.Do("wait 3.6");
		Assert.True(prompt.enabled);
		// Space starts the level, but the switch is logged only between 0.5 and 1.1 s later.
		Game.Do("tap Space", "wait 0.5");
		Assert.False(Game.Logged("Switching to Level"));
		Game.Do("wait 0.6");
		Assert.True(Game.Logged("Switching to Level"));
	}

	[Fact]
	public void LoadingScreenFillsFadesAndPlaysInstruments()
	{
		Game.Start("MenuScene");
		Game.Do("click P1Button", "click P2Button", "click CreditsButton", "wait 0.5");
		LoadingScreenMaster lsm = Object.FindObjectOfType<LoadingScreenMaster>();
		// 0.5 s into loading, the bar is between 0.1 and 0.3 full and the loading sound plays.
		Assert.InRange(lsm.loadingBar.fillAmount, 0.1f, 0.3f);
		Assert.True(lsm.loadingSound.isPlaying);
		// A plays instrument 0 and W plays instrument 3; releasing a key stops its instrument.
		Game.Do("press A");
		Assert.True(lsm.instruments[0].isPlaying && !lsm.instruments[3].isPlaying);
		Game.Do("release A", "press W");
		Assert.True(!lsm.instruments[0].isPlaying && lsm.instruments[3].isPlaying);
		// By 2.7 s the bar is nearly full, the sound is fading and the fader is more than half
		// opaque; 0.5 s later the loading scene is gone.
		Game.Do("release W", "wait 2.2");
		Assert.InRange(lsm.loadingBar.fillAmount, 0.85f, 0.99f);
		Assert.True(lsm.loadingSound.volume < 0.5f);
		Assert.True(lsm.fader.faderImg.canvasRenderer.GetAlpha() > 0.5f);
		Game.Do("wait 0.5");
		Assert.False(Loaded("LoadingScene"));
	}
}
