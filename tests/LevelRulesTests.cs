// The rules the level's features rest on: difficulty levels, sprint lock and double jump, area tie and newspaper owner,
// heatmap detail levels and bad lines, the metrics of a later area.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test inherits a fresh temporary working folder from LevelFolder, so files the level writes
/// land there and are removed when the test is disposed.
/// </summary>
public class LevelRulesTests : LevelFolder
{
	/// <summary>
	/// Checks one player's motor and carry limit against a difficulty level; the floats are
	/// compared to within 1e-4 so values stored as floats still match their decimal literals, while
	/// the carry limit must match exactly.
	/// </summary>
	static void Difficulty(string player, float sprint, float jump, int carry, float speed)
	{
		CharacterMotor m = Game.Get<CharacterMotor>(player);
		Assert.Equal(sprint, m.maxSprintDuration, 1e-4f);
		Assert.Equal(jump, m.jumpPower, 1e-4f);
		Assert.Equal(speed, m.speedForward, 1e-4f);
		Assert.Equal(carry, m.GetComponent<CharacterResources>().maxCarried);
	}

	[Fact]
	public void DifficultyLevelsSetSprintJumpCarryAndSpeed()
	{
		// Player 1 (black) gets difficulty 0 and player 2 (red) gets difficulty 1.
		Level(0, 1);
		Difficulty("Player_1", 999f, 11f, 4, 8f);
		// On level 0 the sprint timer starts full, at the 999 second limit, to within one second.
		Assert.Equal(999f, Game.Get<CharacterMotor>("Player_1").sprintTimer, 1f);
		Difficulty("Player_2", 4f, 9.9f, 4, 8f);
		// Levels 2 and 3 lower sprint, jump and carry; only level 3 also lowers forward speed,
		// from 8 to 7.2.
		Level(2, 3);
		Difficulty("Player_1", 2.8f, 8.8f, 2, 8f);
		Difficulty("Player_2", 1.2f, 7.7f, 2, 7.2f);
	}

	[Fact]
	public void SprintStaysLockedUntilReleasedAndDoubleJumpReturnsOnLanding()
	{
		Level(3, 0);
		CharacterMotor m = Game.Get<CharacterMotor>("Player_1");
		int doubles = 0;
		// The handler is attached to the type-wide event, so it counts a double jump only when the
		// character passed in is this player's object.
		CharacterMotor.MoveAction doubled = c => doubles += c == m.gameObject ? 1 : 0;
		CharacterMotor.OnDoubleJump += doubled;
		// The first tap jumps and the second, 0.2 s later and still in the air, is the double
		// jump; velocity is read while the player is still rising.
		Game.Do("tap Space", "wait 0.2", "tap Space", "wait 0.2");
		float rising = m.controllerVelocity.y;
		// A third tap in the same air time must add no double jump, and upward velocity must have
		// fallen by more than 1, which shows no new impulse was given.
		Game.Do("tap Space", "wait 0.1");
		Assert.True(doubles == 1 && m.controllerVelocity.y < rising - 1f);
		// After 1.5 s on the ground, a new jump plus an air tap counts a second double jump, so
		// landing gives it back; the handler is removed before the assert so no later event can
		// change the count.
		Game.Do("wait 1.5", "tap Space", "wait 0.2", "tap Space");
		CharacterMotor.OnDoubleJump -= doubled;
		Assert.Equal(2, doubles);
		// After turning, Shift and W are held for 4.1 s, long enough for the sprint to run out
		// exactly once.
		Game.Do("wait 1.5", "axis Mouse X -0.5", "wait 0.2", "axis Mouse X 0", "press LeftShift", "press W", "wait 4.1");
		Assert.Equal(1, m.runOutOfSprintCounter);
		Game.Do("wait 0.5");
		// With the sprint used up and Shift still held, forward speed is locked at half of
		// speedForward.
		Assert.Equal(m.speedForward / 2, m.controllerVelocity.z, 0.01f);
		// Releasing Shift and pressing it again lifts the lock, and full speedForward returns.
		Game.Do("release LeftShift", "wait 0.5", "press LeftShift", "wait 0.1");
		Assert.Equal(m.speedForward, m.controllerVelocity.z, 0.01f);
	}

	[Fact]
	public void AreaTieGoesToPlayerTwoAndANewspaperClosesOnlyForItsOwner()
	{
		Game.Start("Level");
		SceneMaster sm = SceneMaster.Instance;
		// The pad lets player 2 act; Both(Deposit) puts $10 in each safe, which makes the area a
		// tie.
		Game.Do("connect Pad", "wait 1");
		Both(Deposit);
		Assert.Equal(10, Game.Get<SafeContainer>("Safe_1/ResourceContainer").totalValue);
		Assert.Equal(10, Game.Get<SafeContainer>("Safe_2/ResourceContainer").totalValue);
		Game.Do("wait 51.6");
		// A tie of $10 against $10 is logged as a win for player 2.
		Assert.True(Game.Logged("Player 2 wins SierraMadre with $10 against $10"));
		Assert.True(sm.player1Wins == 0 && sm.player2Wins == 1);
		Assert.Equal("You've lost this round!", sm.newspaperPC.heading.text);
		Assert.Equal("You've won this round!", sm.newspaperController.heading.text);
		// Starts at -1 so that an event that was never raised can be told apart from player 0.
		int closed = -1;
		Newspaper.NewspaperAction onClose = p => closed = p;
		Newspaper.OnClose += onClose;
		// The pad's button 0 closes only the controller player's paper and raises OnClose with 1,
		// while the keyboard player's paper stays open.
		Game.Do("tap Joystick1Button0");
		Assert.True(closed == 1 && sm.newspaperPC.newspaperTemplate.activeSelf && !sm.newspaperController.newspaperTemplate.activeSelf);
		// A second pad press still leaves the keyboard paper open; only Return closes it, raising
		// OnClose with 0.
		Game.Do("tap Joystick1Button0");
		Assert.True(sm.newspaperPC.newspaperTemplate.activeSelf);
		Game.Do("tap Return");
		Newspaper.OnClose -= onClose;
		Assert.True(closed == 0 && !sm.newspaperPC.newspaperTemplate.activeSelf);
	}

	[Fact]
	public void HeatmapLoadThinsPositionsByDetailAndStopsAtABadLine()
	{
		Game.Start("Level");
		Heatmap heatmap = Game.Get<Heatmap>("Heatmap");
		// Builds twelve P1 positions at the same point numbered 1 to 12, a P1 interaction, then
		// two P2 positions with an unparseable P2 line between them.
		string[] lines = Enumerable.Range(1, 12).Select(i => "P1Pos (1.0, 0.0, 2.0)    --" + i + "--")
			.Concat(new[] { "P1InteractPrimary (9.0, 9.0, 9.0)    --12--", "P2Pos (4.0, 0.0, 5.0)", "P2Pos broken", "P2Pos (4.0, 0.0, 5.0)" }).ToArray();
		File.WriteAllLines(Path.Combine(dir, "session.txt"), lines);
		heatmap.inputPath = "session.txt";
		// Each detail level keeps a fixed share of the twelve positions: 2, 3, 6, and all 12 on
		// High.
		foreach ((HeatmapDetail detail, int kept) in new[] { (HeatmapDetail.VeryLow, 2), (HeatmapDetail.Low, 3), (HeatmapDetail.Medium, 6), (HeatmapDetail.High, 12) })
		{
			heatmap.heatmapDetail = detail;
			heatmap.LoadHeatmaps();
			Assert.Equal(kept, heatmap.positionsP1.Count);
		}
		Assert.All(heatmap.positionsP1, p => Assert.True(Vector3.Distance(p, new Vector3(1f, 0f, 2f)) < 0.31f));
		// Only the first P2 position survives: loading stops at the broken line, which is logged
		// as an IndexOutOfRangeException, so the P2 line after it is never read.
		Assert.True(Vector3.Distance(Assert.Single(heatmap.positionsP2), new Vector3(4f, 0f, 5f)) < 0.31f);
		Assert.True(Game.Logged("Error: System.IndexOutOfRangeException"));
	}

	[Fact]
	public void MetricsOfTheSecondAreaCountOnlyItsOwnMotionAndTime()
	{
		Game.Start("Level");
		CharacterMotor m = Game.Get<CharacterMotor>("Player_1");
		// First area: a jump and 2 s forward, then the wait runs out the rest of the area's time.
		Game.Do("tap Space", "wait 1", "press W", "wait 2", "release W", "wait 53.6");
		int first = (int)m.distanceTraversed;
		// Second area: a jump and 3 s backward, then the wait runs out that area too.
		Game.Do("tap Space", "wait 1", "press S", "wait 3", "release S", "wait 56");
		// distanceTraversed keeps adding up across areas, so the second area's share is the
		// difference; a total of 14 after a first area of 6 gives 8, after truncation to int.
		int second = (int)m.distanceTraversed - first;
		Assert.True(first > 0 && second > 0);
		string report = File.ReadAllText(Directory.GetFiles(dir, "Goldrush_Metrics_*.txt")[0]);
		// Splits the report at the GoldenGulch header: the text before it belongs to the first
		// area and the text from it onward to the second.
		string later = report.Substring(report.IndexOf("&  GoldenGulch  &"));
		// Remove keeps only the part before the later header, so the first distance must appear
		// there.
		Assert.Contains("Distance traversed: " + first + Environment.NewLine, report.Remove(report.Length - later.Length));
		// The second block must show 60 seconds, its own distance difference, and a jump count of
		// 2.
		foreach (string line in new[] { "Seconds played: 60", "Distance traversed: " + second, "Jump Count: 2" })
		{
			Assert.Contains(line + Environment.NewLine, later);
		}
	}
}
