// The level's start, areas, recorders and the character.
using System;
using System.Collections.Generic;
using System.IO;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Runs each test in a folder of its own, since the level writes its heatmap and metrics files to the current directory.
public abstract class LevelFolder : IDisposable
{
	/// <summary>
	/// xUnit builds a new test class instance for every test, so each test gets its own folder.
	/// </summary>
	protected readonly string dir = Directory.CreateTempSubdirectory("level").FullName;
	/// <summary>
	/// Holds the working directory from before the constructor changes it, so Dispose can put it
	/// back.
	/// </summary>
	readonly string old = Environment.CurrentDirectory;

	protected LevelFolder()
	{
		// Relative paths used for the heatmap and metrics files now resolve inside dir.
		Environment.CurrentDirectory = dir;
	}

	public void Dispose()
	{
		// The engine is reset first, and the folder is deleted only after the old working
		// directory is restored, because on Windows a process cannot delete its own current
		// directory.
		Engine.Reset();
		Environment.CurrentDirectory = old;
		Directory.Delete(dir, true);
	}

	// Opens the level with the difficulties that RoundSettings leaves in GameMaster.
	protected static void Level(int black, int red)
	{
		// Starts from the menu so that GameMaster exists, sets both difficulties, and then
		// switches; the 4.5 s wait comes before the caller's first step.
		Game.Start("MenuScene");
		GameMaster.Instance.player1Difficulty = black;
		GameMaster.Instance.player2Difficulty = red;
		GameMaster.SwitchScene("Level");
		Game.Do("wait 4.5");
	}

	// Player 0 walks to its nugget, picks it up and throws it into its first safe; with pad, player 1 does the same.
	protected const string Deposit = "press W|wait 0.85|release W|tap Mouse0|press W|wait 2|release W|tap Mouse1|wait 1";

	protected static void Both(string keys)
	{
		// Builds the pad version of the same steps: W becomes the left stick's Y axis, and Mouse0
		// and Mouse1 become buttons 5 and 4.
		string pad = keys.Replace("press W", "axis Joystick1 Left Stick Y 1").Replace("release W", "axis Joystick1 Left Stick Y 0")
			.Replace("Mouse0", "Joystick1Button5").Replace("Mouse1", "Joystick1Button4");
		// The two arrays always have the same length, because Replace changes step text but never
		// the '|' separators.
		string[] a = keys.Split('|'), b = pad.Split('|');
		for (int i = 0; i < a.Length; i++)
		{
			// A wait runs once; every other step runs together with its pad twin in one call, so
			// "press W" goes with "axis Joystick1 Left Stick Y 1" and both players act at the same
			// moment.
			Game.Do(a[i].StartsWith("wait") ? new[] { a[i] } : new[] { a[i], b[i] });
		}
	}
}

public class LevelTests : LevelFolder
{
	static T P1<T>() => Game.Get<T>("Player_1");

	[Fact]
	public void LevelStartAppliesTheMatchSettingsAndRevealsTheTimedEvent()
	{
		Game.Start("RoundSettings");
		// Chooses double speed and gambling, readies both players, sets black to difficulty 1 and
		// red to 3, then steps both players through the intro blocks into the level.
		Game.Do("connect Pad", "wait 1", "click DoubleSpeedButton", "click GamblingOnButton", "tap Return", "tap Joystick1Button7",
			"click BlackDifficulty1", "click RedDifficulty3", "tap Return", "tap Joystick1Button7", "wait 5", "tap Return", "wait 3.1",
			"tap Return", "tap Joystick1Button0", "tap Return", "wait 0.6", "tap Return", "tap Return", "tap Joystick1Button7", "wait 3.5");
		SceneMaster sm = SceneMaster.Instance;
		Assert.Equal("Level", SceneManager.GetActiveScene().name);
		// Player 2 uses Rewired player id 1 and the second camera; player 1's dollar text stays
		// hidden while it has no money.
		Assert.True(sm.player2Input.playerId == 1 && sm.player2Camera.name == "Camera2" && !sm.player1DollarsUI.dollarsText.enabled);
		// Double speed shows up as a time scale of 2.
		Assert.Equal(2f, Time.timeScale);
		Assert.True(Host.Find("GamblingMachine_2").activeSelf);
		CharacterMotor black = sm.player1.GetComponent<CharacterMotor>(), red = sm.player2.GetComponent<CharacterMotor>();
		// Jump powers match the difficulty table: 9.9 for black on level 1 and 7.7 for red on
		// level 3.
		Assert.Equal(9.9f, black.jumpPower, 1e-4f);
		Assert.Equal(7.7f, red.jumpPower, 1e-4f);
		Assert.Equal(1.2f, red.maxSprintDuration, 1e-4f);
		Assert.Equal(2, sm.player2.GetComponent<CharacterResources>().maxCarried);
		RevealTimedEvent reveal = Game.Get<RevealTimedEvent>("RevealEvent_Mine");
		// The reveal is set for 5 s, and its objects are still visible before it fires.
		Assert.True(reveal.happensAt == 5f && reveal.objectsToHide[0].activeSelf);
		Game.Do("wait 1.5");
		Assert.True(Game.Logged("Timed event RevealEvent happens"));
		// Once the event has fired, the hidden objects are off and the blocking bodies are no
		// longer kinematic, so they can move.
		Assert.False(reveal.objectsToHide[0].activeSelf || reveal.blockingRigidbodies[0].isKinematic);
		// Leaving the level returns the time scale to 1.
		GameMaster.SwitchScene("MenuScene");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void AreasAreWonFromTheSafesAndTheLastOneEndsTheMatch()
	{
		Game.Start("Level");
		SceneMaster sm = SceneMaster.Instance;
		GameObject nugget = Host.Find("GoldNugget_1");
		int winner = -1;
		// Records the player index from each area win; the area argument is ignored.
		LevelArea.LevelAreaAction won = (player, area) => winner = player;
		LevelArea.OnWinLevel += won;
		Game.Do("connect Pad");
		// Only player 1 deposits; the pad is connected but stays idle.
		Game.Do(Deposit.Split('|'));
		Assert.Equal("$10", sm.player1DollarsUI.dollarsText.text);
		// Only the player that holds money shows its dollar text.
		Assert.True(sm.player1DollarsUI.dollarsText.enabled && !sm.player2DollarsUI.dollarsText.enabled);
		// When the area's time runs out, player 0 wins $10 against nothing.
		Game.Do("wait 52.6");
		LevelArea.OnWinLevel -= won;
		Assert.Equal(0, winner);
		Assert.True(sm.player1Wins == 1 && sm.player2Wins == 0);
		Assert.Equal("You've won this round!", sm.newspaperPC.heading.text);
		Assert.Equal("You've lost this round!", sm.newspaperController.heading.text);
		Assert.True(sm.newspaperPC.newspaperTemplate.activeSelf && sm.newspaperController.newspaperTemplate.activeSelf);
		// The winner's safe shows its closed sign.
		Assert.True(Host.Find("Safe_1/ClosedSign").activeSelf);
		CharacterArrow arrow = Game.Get<CharacterArrow>("Player_2");
		// The losing player's arrow points at the next area.
		Assert.Equal("Area_GoldenGulch", arrow.arrowTarget.name);
		Assert.True(arrow.arrowObj.activeSelf);
		// Each player closes its own newspaper, Return for the keyboard and button 0 for the pad.
		Game.Do("tap Return", "tap Joystick1Button0");
		Assert.False(sm.newspaperPC.newspaperTemplate.activeSelf || sm.newspaperController.newspaperTemplate.activeSelf);
		Assert.True(Game.Logged("Player experienced ClosedNewspaper"));
		// Nobody deposits in the second area, so 0 against 0 is a tie and goes to player 2; by
		// then the first area's nugget has been destroyed.
		Game.Do("wait 60");
		Assert.True(nugget == null);
		Assert.True(sm.player2Wins == 1 && Game.Logged("Player2 wins"));
		Assert.False(arrow.showingArrow);
		Game.Do("wait 7.5");
		// With areas tied at one each, the summary shows 1 to 1 and Red is recorded as the match
		// winner.
		Assert.Equal("Areas won\nBlack: 1\nRed: 1", sm.summaryController.summaryText.text);
		Game.Do("wait 9");
		Assert.Equal("WinScene", SceneManager.GetActiveScene().name);
		Assert.Equal(PlayerID.Red, GameMaster.Instance.winner);
	}

	[Fact]
	public void HeatmapRecordsPositionsAndInteractionsSavesAndLoadsThemBack()
	{
		Game.Start("Level");
		Heatmap heatmap = Game.Get<Heatmap>("Heatmap");
		string file = Path.Combine(dir, heatmap.filePath);
		// The file already holds player 1's first position at its start point.
		Assert.Contains("P1Pos (-3.0, 0.0, 0.0)    --1", File.ReadAllText(file));
		// A primary interaction and a jump at the start point are recorded, then Save writes the
		// file.
		Game.Do("tap Mouse0", "tap Space", "send Heatmap Save");
		string saved = File.ReadAllText(file);
		Assert.Contains("P1InteractPrimary (-3.0, 0.0, 0.0)", saved);
		Assert.Contains("Jump (-3.0, 0.0, 0.0)", saved);
		// The saved text is also kept in GameMaster, where the feedback report reads it.
		Assert.Equal(saved, GameMaster.Instance.heatmapData);
		// Loading the level's own file back yields three P2 positions, the third with x near 3.
		heatmap.inputPath = heatmap.filePath;
		Game.Do("send Heatmap LoadHeatmaps");
		Assert.Equal(3, heatmap.positionsP2.Count);
		Assert.InRange(heatmap.positionsP2[2].x, 2.8f, 3.2f);
	}

	[Fact]
	public void MetricsWriteAReportForTheWonArea()
	{
		Game.Start("Level");
		// One jump comes before the deposit, so the report can count it.
		Game.Do("tap Space", "wait 1");
		Game.Do(Deposit.Split('|'));
		// At 50.5 s there is no report yet; the file appears within the next 1.2 s, when the area
		// ends.
		Game.Do("wait 50.5");
		Assert.Empty(Directory.GetFiles(dir, "Goldrush_Metrics_*"));
		Game.Do("wait 1.2");
		string report = File.ReadAllText(Assert.Single(Directory.GetFiles(dir, "Goldrush_Metrics_*.txt")));
		// The report starts with two blank lines and then the header of the won area.
		Assert.StartsWith(Environment.NewLine + Environment.NewLine + "&  SierraMadre  &", report);
		foreach (string line in new[] { "Seconds played: 60", "Secret Areas discovered 0/1", "Jump Count: 1", "Resources Collected: 1", "Resources Thrown: 1" })
		{
			Assert.Contains(line + Environment.NewLine, report);
		}
		Assert.Contains("ResourceCollected", report);
		// The same text is kept in GameMaster.metricsData.
		Assert.Equal(report, GameMaster.Instance.metricsData);
	}

	[Fact]
	public void CharacterWalksTurnsSprintsJumpsLandsRidesAndIsStartled()
	{
		Game.Start("Level");
		CharacterMotor m = P1<CharacterMotor>();
		Transform t = m.transform;
		int doubles = 0, landings = 0;
		// Both counters check the character passed in against this player's object, since the
		// events are type-wide.
		CharacterMotor.MoveAction doubled = c => doubles += c == m.gameObject ? 1 : 0, landed = c => landings += c == m.gameObject ? 1 : 0;
		CharacterMotor.OnDoubleJump += doubled;
		CharacterMotor.OnLandLight += landed;
		// Walking forward for 0.5 s from the start moves about 2 units along z.
		Game.Do("press W", "wait 0.5", "release W");
		Assert.InRange(t.position.z, 1.9f, 2.2f);
		// Mouse X at 0.5 for 0.6 s turns the player about 90 degrees.
		Game.Do("axis Mouse X 0.5", "wait 0.6", "axis Mouse X 0");
		Assert.InRange(t.eulerAngles.y, 85f, 95f);
		// One second of sprint gives a forward speed near 8 and a field of view near 64, and
		// drains the sprint timer by more than 0.9 s.
		Game.Do("press LeftShift", "press W", "wait 1");
		Assert.InRange(m.controllerVelocity.z, 7.9f, 8.1f);
		Assert.InRange(m.playerCamera.fieldOfView, 63.9f, 64.1f);
		Assert.True(m.sprintTimer < m.maxSprintDuration - 0.9f);
		// A jump rises above 2; a second tap in the air lifts the player above 4.5 and counts one
		// double jump.
		Game.Do("release W", "release LeftShift", "tap Space", "wait 0.3");
		Assert.True(!m.grounded && t.position.y > 2f);
		Game.Do("tap Space", "wait 0.3");
		Assert.True(t.position.y > 4.5f && doubles == 1);
		// The landing is counted once as a light landing.
		Game.Do("wait 1.5");
		CharacterMotor.OnDoubleJump -= doubled;
		CharacterMotor.OnLandLight -= landed;
		Assert.True(m.grounded && landings == 1);
		// Another turn and a 3.3 s walk put the player where it is not yet on a platform; 3 s
		// later it is riding one that has carried it more than 1 unit.
		Game.Do("axis Mouse X 0.5", "wait 0.6", "axis Mouse X 0", "press W", "wait 3.3", "release W");
		Vector3 stood = t.position;
		Assert.False(m.onPlatform);
		Game.Do("wait 3");
		Assert.True(m.onPlatform && m.timeInVehicles > 1f);
		Assert.True(Vector3.Distance(stood, t.position) > 1f);
		Game.Do("wait 6");
		Assert.False(m.onPlatform);
		stood = t.position;
		// After a startle, pressing W moves the player more than 1 unit backward along its own
		// facing, so the dot product with forward is below -1.
		Game.Do("send Player_1 Startle", "press W", "wait 0.3", "release W");
		Assert.True(m.startled && Vector3.Dot(t.position - stood, t.forward) < -1f);
	}

	[Fact]
	public void GroundMaterialSwitchesFootstepsAndParticlesForTheAnimationEvents()
	{
		Game.Start("Level");
		CharacterAudio audio = P1<CharacterAudio>();
		Material ground = null;
		// Keeps the last ground material reported by the collision event.
		CharacterCollision.GroundColliderAction changed = (m, owner) => ground = m;
		CharacterCollision.OnColliderChanged += changed;
		Assert.Equal("Step_Sand_1", audio.currentWalkAudioClips[0].name);
		// The player turns, walks, jumps onto a wooden surface, and then fires the footstep
		// animation event.
		Game.Do("axis Mouse X -0.5", "wait 0.6", "axis Mouse X 0", "press W", "wait 0.8", "tap Space", "wait 1", "send Player_1 FootstepWalk", "release W");
		CharacterCollision.OnColliderChanged -= changed;
		Assert.Equal("Wood", ground.name);
		AudioSource walk = Game.Get<AudioSource>("Player_1/WalkAudio");
		Assert.True(walk.isPlaying && walk.clip.name.StartsWith("Step_Wood_") && walk.volume > 0.2f);
		ParticleSystem steps = P1<CharacterFX>().stepParticleInstance.GetComponent<ParticleSystem>();
		Assert.Equal("StepWood(Clone)", steps.name);
		// The footstep event emits 5 particles; the jump and land events together add 20 more, for
		// 25.
		Assert.Equal(5, steps.particleCount);
		Game.Do("send Player_1 JumpEvent", "send Player_1 LandEvent");
		Assert.Equal("Jump_Wood_1", Game.Get<AudioSource>("Player_1/JumpAudio").clip.name);
		Assert.True(Game.Get<AudioSource>("Player_1/LandAudio").isPlaying);
		Assert.Equal("Land_Wood_1", Game.Get<AudioSource>("Player_1/LandAudio").clip.name);
		Assert.Equal(25, steps.particleCount);
	}

	[Fact]
	public void StaminaVignettesAndRunsOutOfBreathStartleShowsAndWindBlowsInTheAir()
	{
		// Player 1 plays on difficulty 1.
		Level(1, 0);
		UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration vignette = P1<CharacterFX>().vignette;
		GameObject breath = SceneMaster.Instance.sprintOutOfBreathPC;
		AudioSource wind = Game.Get<AudioSource>("Player_1/WindAudio");
		float calm = vignette.intensity, blown = 0f;
		Game.Do("axis Mouse X -0.5", "wait 0.6", "axis Mouse X 0", "press LeftShift", "press W", "wait 1");
		// One second of sprint raises the vignette intensity by 0.12 to 0.13 above its calm value.
		Assert.InRange(vignette.intensity - calm, 0.12f, 0.13f);
		Game.Do("tap Space", "wait 0.5", "tap Space");
		// Samples every 0.02 s for 1.2 s of air time and keeps the loudest wind volume seen while
		// the wind is playing; it must pass 0.3 and have stopped by the end.
		for (int i = 0; i < 60; i++)
		{
			Game.Do("wait 0.02");
			blown = wind.isPlaying ? Math.Max(blown, wind.volume) : blown;
		}
		Assert.True(blown > 0.3f && !wind.isPlaying);
		// The out-of-breath sign shows only once the sprint has run out, and it hides again 3 s
		// after both keys are released.
		Assert.False(breath.activeSelf);
		Game.Do("wait 2");
		Assert.True(breath.activeSelf);
		Game.Do("release LeftShift", "release W", "wait 3");
		Assert.False(breath.activeSelf);
		// The startle particles appear on the event and are turned off within 5 s.
		Game.Do("send Player_1 StartledParticles");
		GameObject startled = Host.Find("Player_1/StartledParticles");
		Assert.True(startled.activeSelf);
		Game.Do("wait 5");
		Assert.False(startled.activeSelf);
	}

	[Fact]
	public void AnimatorGetsMotionParametersTriggersAndEveryIdleVariation()
	{
		Game.Start("Level");
		Animator a = P1<Animator>();
		HashSet<float> idles = new HashSet<float>();
		// 160 steps of 0.1 s give 16 s of idling; every idle variation number seen while the
		// trigger is set is collected, and all of 0, 1 and 2 must appear.
		for (int i = 0; i < 160; i++)
		{
			Game.Do("wait 0.1");
			if (a.GetBool("IdleVariationTrigger"))
			{
				idles.Add(a.GetFloat("IdleVariationNumber"));
			}
		}
		// The SortedSet orders the numbers, so the order they were found in does not matter.
		Assert.Equal(new float[] { 0, 1, 2 }, new SortedSet<float>(idles));
		Game.Do("press LeftShift", "press W", "wait 0.5");
		Assert.True(a.GetFloat("VelocityForward") > 0.99f && a.GetFloat("InputSprint") == 1f && a.GetBool("Grounded"));
		Assert.False(a.GetBool("Jump"));
		Game.Do("release W", "release LeftShift", "tap Space", "wait 0.1");
		// Right after the jump, the player is off the ground and VelocityDownward is below zero.
		Assert.True(a.GetBool("Jump") && !a.GetBool("Grounded") && a.GetFloat("VelocityDownward") < 0f);
		Game.Do("wait 0.4", "tap Space", "wait 0.6");
		Assert.True(a.GetBool("DoubleJump") && a.GetBool("InAir") && !a.GetBool("LandLight"));
		Game.Do("wait 1");
		Assert.True(a.GetBool("LandLight") && a.GetBool("Grounded"));
		Game.Do("axis Mouse X 0.5", "wait 0.58", "axis Mouse X 0", "press W", "wait 0.5");
		// Walking after the turn ends idling.
		Assert.False(P1<Character.CharacterAnimations>().idling);
	}

	[Fact]
	public void CameraMovesToTheSafeViewAndBackAndShakes()
	{
		Game.Start("Level");
		Transform cam = P1<CharacterMotor>().playerCamera.transform, player = cam.parent;
		// Walking 3.2 s reaches the safe; with a shake on the way, the camera detaches and settles
		// within 0.5 of the safe's camera point.
		Game.Do("press W", "wait 3.2", "send Player_1 ScreenShake", "wait 0.8", "release W", "wait 0.5");
		Assert.Null(cam.parent);
		Assert.True(Vector3.Distance(cam.position, Host.Find("Safe_1/SafeCamera").transform.position) < 0.5f);
		// Backing away reattaches the camera to the player, at a rest offset near (0, 2.5, -4.5).
		Game.Do("press S", "wait 1", "release S", "wait 0.5");
		Assert.Equal(player, cam.parent);
		Vector3 rest = cam.localPosition;
		Assert.True(Vector3.Distance(rest, new Vector3(0f, 2.5f, -4.5f)) < 0.3f);
		Game.Do("send Player_1 ScreenShake", "wait 0.1");
		// Two shakes are logged, the one near the safe and this one; the offset moves and then
		// returns exactly to rest within 2 s.
		Assert.Equal(2, Game.log.FindAll(l => l.Contains("Screenshake.")).Count);
		Assert.NotEqual(rest, cam.localPosition);
		Game.Do("wait 2");
		Assert.Equal(rest, cam.localPosition);
	}

	[Fact]
	public void PadVibratesWhenItsPlayerBumpsIntoAResource()
	{
		Game.Start("Level");
		Game.Do("connect Pad", "wait 1", "axis Joystick1 Left Stick Y 1");
		// Player 1 is Rewired's second player, which holds the connected pad.
		Joystick pad = ReInput.players.GetPlayer(1).controllers.Joysticks[0];
		float strongest = 0f;
		// 100 samples of 0.02 s cover 2 s of walking forward; the strongest vibration seen must
		// equal exactly 0.05.
		for (int i = 0; i < 100; i++)
		{
			Game.Do("wait 0.02");
			strongest = Math.Max(strongest, pad.GetVibration(0));
		}
		Assert.Equal(0.05f, strongest);
		Game.Do("axis Joystick1 Left Stick Y 0", "wait 0.2");
		// Once the stick is released, the vibration is back to 0 within 0.2 s.
		Assert.Equal(0f, pad.GetVibration(0));
	}

	[Fact]
	public void EachPlayerWearsItsOwnRobe()
	{
		Game.Start("Level");
		Assert.Equal("Robe_Black", Game.Get<SkinnedMeshRenderer>("Player_1/Robe").sharedMaterial.name);
		Assert.Equal("Robe_Red", Game.Get<SkinnedMeshRenderer>("Player_2/Robe").sharedMaterial.name);
	}
}
