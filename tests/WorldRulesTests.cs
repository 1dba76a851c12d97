// The rules the world's features rest on: safe counting and doors, carrying and dropping, hints once per player, breaking and blasting.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts a scene, plays a scripted list of input steps through Game.Do, and then checks
/// component fields, UI texts, logged lines, and strings or counts built by handlers on static
/// events. Handlers are removed with -= through the same delegate variable they were added with,
/// because a new lambda would not match and the handler would stay on the static event into later
/// tests. The steps run in the order given, so the waits and turns in each script decide which
/// object a player faces when a tap lands. Every test ends with Game.NoErrors.
/// </summary>
public class WorldRulesTests : LevelFolder
{
	[Fact]
	public void SafeCountsDepositsAndWithdrawalsAndFreezesOnceEmptied()
	{
		Game.Start("Level");
		// Both containers come from Safe_1: box is its resourceContainer, whose contents and total
		// are checked, and carpet is its safeContainer, whose total is checked once after the
		// first deposit.
		SafeContainer box = Game.Get<Safe>("Safe_1").resourceContainer, carpet = Game.Get<Safe>("Safe_1").safeContainer;
		string events = "";
		// Each handler appends a sign and the dollar amount, so the string checked at the end pins
		// both the order of all deposits and withdrawals and each amount.
		SafeContainer.SafeAction deposit = (owner, dollars) => events += "+" + dollars, withdraw = (owner, dollars) => events += "-" + dollars;
		SafeContainer.OnDeposit += deposit;
		SafeContainer.OnWithdraw += withdraw;
		Game.Do("press W", "wait 1", "release W", "tap Mouse0", "press W", "wait 2.1", "release W", "wait 0.5", "send Player_1 DropResource", "wait 3");
		// The first deposit, made with the DropResource message, already counts 10 in carpet while
		// the dollars text still reads $0.
		Assert.Equal(10, carpet.totalValue);
		Assert.Equal("$0", Game.Get<Text>("DollarsPC/Text").text);
		// Taking the nugget out, throwing it back in and taking it out again leaves box empty; in
		// events these show as -0, +10, -0, so a withdrawal is reported with 0 dollars.
		Game.Do("press S", "wait 0.4", "release S", "tap Mouse0", "press W", "wait 0.5", "release W", "wait 0.5", "tap Mouse1", "wait 1", "tap Mouse0", "wait 0.2");
		Assert.Empty(box.containedResources);
		Assert.Equal("$0", Game.Get<Text>("DollarsPC/Text").text);
		Game.Do("tap Mouse1", "wait 1");
		Resource nugget = Assert.Single(box.containedResources);
		// The 52-second wait runs the round out; the handlers are removed only now, after the last
		// deposit event has fired.
		Game.Do("wait 52");
		SafeContainer.OnDeposit -= deposit;
		SafeContainer.OnWithdraw -= withdraw;
		Assert.True(Game.Logged("Player 1 wins SierraMadre with $10 against $0"));
		// Unity overloads == so that a destroyed object compares equal to null while the C#
		// reference is still set; Assert.Null would not see that, so the test compares with ==.
		Assert.True(nugget == null);
		Assert.Equal(10, box.totalValue);
		Assert.Equal("+10-0+10-0+10", events);
		Game.NoErrors();
	}

	[Fact]
	public void CarryLimitRefusesMoreAndShuffleRotatesExceptWhileAiming()
	{
		Game.Start("MenuScene");
		// The difficulty is set on GameMaster in the menu before the switch, so the loaded Level
		// sees it; the wait lets the scene finish loading.
		GameMaster.Instance.player1Difficulty = 2;
		GameMaster.SwitchScene("Level");
		Game.Do("wait 3.5");
		CharacterResources cr = Game.Get<CharacterResources>("Player_1");
		GameObject bar = Host.Find("GoldBar_1"), dynamite = Host.Find("Dynamite_1");
		int refused = 0;
		CharacterResources.ResourceAction onRefuse = (c, g) => refused++;
		CharacterResources.OnCantPickUpOverencumbered += onRefuse;
		Game.Do("axis Mouse X 0.5", "wait 0.58", "axis Mouse X 0", "wait 0.1", "tap Mouse0", "axis Mouse X 0.5", "wait 0.22", "axis Mouse X 0", "wait 0.1", "tap Mouse0");
		Assert.Equal(new[] { dynamite, bar }, cr.carriedResourceInstances);
		Game.Do("tap Q");
		Assert.Equal(new[] { bar, dynamite }, cr.carriedResourceInstances);
		// With player1Difficulty at 2 and two items already carried, the pickup at the end of this
		// script is refused: the event fires once, GoldNugget_1 stays active in the world, the
		// over-encumbered sound plays and the experience is logged.
		Game.Do("axis Mouse X -0.5", "wait 0.8", "axis Mouse X 0", "press W", "wait 1", "release W", "tap Mouse0");
		CharacterResources.OnCantPickUpOverencumbered -= onRefuse;
		Assert.Equal(1, refused);
		Assert.True(Host.Find("GoldNugget_1").activeSelf);
		Assert.True(Game.Get<AudioSource>("Player_1/OverEncumberedAudio").isPlaying);
		Assert.True(Game.Logged("Player experienced CantPickupOverencumbered"));
		// While Mouse1 is held, Q leaves the order unchanged; releasing Mouse1 then throws bar,
		// the first entry, so only dynamite is left.
		Game.Do("press Mouse1", "wait 0.1", "tap Q");
		Assert.Equal(new[] { bar, dynamite }, cr.carriedResourceInstances);
		Game.Do("release Mouse1");
		Assert.Equal(new[] { dynamite }, cr.carriedResourceInstances);
		Game.NoErrors();
	}

	[Fact]
	public void EachHintShowsOncePerPlayer()
	{
		Game.Start("Level");
		string seen = "";
		CharacterExperiences.PlayerExperienceAction onHint = (p, moment) => seen += p + " " + moment.name + ";";
		CharacterExperiences.OnExperience += onHint;
		// The mouse player sweeps across the same resource three times, and the pad player,
		// connected first, turns onto it once; the expected string has exactly one entry per
		// player.
		Game.Do("connect Pad", "wait 1", "axis Mouse X 0.5", "wait 0.58", "axis Mouse X -0.5", "wait 0.58", "axis Mouse X 0.5", "wait 0.58", "axis Mouse X 0", "wait 0.1");
		Game.Do("axis Joystick1 Right Stick X -0.5", "wait 0.58", "axis Joystick1 Right Stick X 0", "wait 0.1");
		CharacterExperiences.OnExperience -= onHint;
		Assert.Equal("0 HighlightedFirstResource;1 HighlightedFirstResource;", seen);
		Assert.StartsWith("This is a resource. Pick it up with Right Shoulder", Game.Get<Text>("HelpPanelController/Text").text);
		Game.NoErrors();
	}

	[Fact]
	public void BreakUpgradeBreaksACrateWithOneHit()
	{
		Game.Start("Level");
		Breakable crate = Game.Get<Breakable>("Crate_3");
		Game.Do("press W", "wait 1", "release W", "tap Mouse0", "press W", "wait 1.8", "release W");
		Assert.True(Game.Get<CharacterResources>("Player_1").breakableUpgraded);
		Game.Do("axis Mouse X 0.5", "wait 0.58", "axis Mouse X 0", "wait 0.1", "tap Mouse0", "wait 0.1");
		// One tap takes lifePoints to 0, where Crate_1 in WorldTests needs three; the collider
		// goes off and the debris piece stops being kinematic.
		Assert.Equal(0, crate.lifePoints);
		Assert.False(crate.GetComponent<Collider>().enabled);
		Assert.False(Game.Get<Rigidbody>("Crate_3/Debris_1").isKinematic);
		Game.NoErrors();
	}

	[Fact]
	public void OnlyTheOwnerOpensTheSafeDoorUntilItClosesForGood()
	{
		Game.Start("Level");
		Safe safe = Game.Get<Safe>("Safe_1");
		Highlightable door = safe.hinge.GetComponent<Highlightable>();
		// Safe_1's door can be highlighted only by player 0 and Safe_2's only by player 1, while
		// the lever on Safe_1 is open to everyone.
		Assert.True(!door.everyoneCanHighlight && door.onlyHighlightableBy == 0);
		Assert.Equal(1, Game.Get<Safe>("Safe_2").hinge.GetComponent<Highlightable>().onlyHighlightableBy);
		Assert.True(Game.Get<Highlightable>("Safe_1/Lever").everyoneCanHighlight);
		Game.Do("connect Pad", "press W", "wait 1", "release W", "tap Mouse0", "press W", "wait 2.2", "release W", "press S", "wait 0.55", "release S", "wait 0.1");
		Assert.True(door.isHighlighted);
		// A tap on the pad button sets tryOpen, and a Mouse0 tap from the owner clears it again.
		Game.Do("tap Joystick1Button5", "wait 0.1");
		Assert.True(safe.tryOpen);
		Game.Do("tap Mouse0", "wait 0.1");
		Assert.False(safe.tryOpen);
		Game.Do("wait 1", "tap Mouse0", "wait 52");
		Assert.True(safe.safeClosedSign.activeSelf && safe.finalClosed && safe.tryOpen);
		Game.Do("press S", "wait 2", "release S", "wait 2");
		// Once the owner walks away, tryOpen drops and the door's Highlightable is no longer
		// aktiv.
		Assert.False(safe.tryOpen);
		Assert.False(door.aktiv);
		Game.NoErrors();
	}

	[Fact]
	public void ThrownDynamiteBurstsAClosedSafeOpenAndBreaksCrates()
	{
		Game.Start("Level");
		Safe safe = Game.Get<Safe>("Safe_1");
		Game.Do("press W", "wait 0.9", "release W", "axis Mouse X 0.5", "wait 0.58", "axis Mouse X 0", "wait 0.1", "tap Mouse0", "axis Mouse X -0.5", "wait 0.58", "axis Mouse X 0");
		GameObject dynamite = Game.Get<CharacterResources>("Player_1").carriedResourceInstances[0];
		Assert.NotNull(dynamite.GetComponent<Explodable>());
		Game.Do("press W", "wait 1.6", "release W", "wait 0.1", "tap Mouse0", "wait 1.5");
		Assert.True(!safe.tryOpen && safe.hinge.GetComponent<Rigidbody>().isKinematic);
		Game.Do("press S", "wait 1", "release S", "tap Mouse1", "wait 1.5");
		// After the throw and 1.5 seconds the dynamite is destroyed, the door is free to swing
		// again and Crate_3 has lost its collider to the same blast.
		Assert.True(dynamite == null);
		Assert.True(safe.tryOpen);
		Assert.False(safe.hinge.GetComponent<Rigidbody>().isKinematic);
		Assert.False(Game.Get<Collider>("Crate_3").enabled);
		Game.NoErrors();
	}

	[Fact]
	public void AHitPlayerDropsWhatItCarries()
	{
		Game.Start("Level");
		CharacterResources red = Game.Get<CharacterResources>("Player_2");
		GameObject bar = Host.Find("GoldBar_1");
		Game.Do("connect Pad", "wait 0.5", "axis Joystick1 Right Stick X -0.5", "wait 0.58", "axis Joystick1 Right Stick X 0", "wait 0.1", "tap Joystick1Button5");
		Assert.Equal(bar, Assert.Single(red.carriedResourceInstances));
		Game.Do("press W", "wait 1", "release W", "tap Mouse0", "axis Mouse X 0.5", "wait 0.77", "axis Mouse X 0", "wait 0.1");
		Assert.True(Game.Get<CharacterToCharacterInteractions>("Player_1").lockedToOtherPlayer);
		Game.Do("tap Mouse1", "wait 0.3");
		Assert.True(Game.Logged("Player_2 takes damage"));
		// The hit empties Player_2's list, puts the bar back in the world and records Player_2 as
		// its previousOwner.
		Assert.Empty(red.carriedResourceInstances);
		Assert.True(bar.activeSelf);
		Assert.Equal(red.GetComponent<CharacterInput>(), bar.GetComponent<Resource>().previousOwner);
		Game.NoErrors();
	}

	[Fact]
	public void AHardLandingDropsWhatIsCarried()
	{
		Game.Start("Level");
		CharacterResources black = Game.Get<CharacterResources>("Player_1");
		GameObject bar = Host.Find("GoldBar_1");
		Game.Do("axis Mouse X 0.5", "wait 0.58", "axis Mouse X 0", "wait 0.1", "tap Mouse0", "axis Mouse X -0.5", "wait 1.18", "axis Mouse X 0");
		// Player_1 still carries the bar 2.2 seconds after the jump; one more second of walking
		// loses it.
		Game.Do("press W", "wait 0.8", "tap Space", "wait 2.2");
		Assert.Equal(bar, Assert.Single(black.carriedResourceInstances));
		Game.Do("wait 1", "release W");
		Assert.Empty(black.carriedResourceInstances);
		Assert.True(bar.activeSelf && bar.transform.position.x < -16f);
		Game.NoErrors();
	}

	[Fact]
	public void ShufflePromptAndSprintBarComeBackAfterAFadeAndAfterTheUiWasOff()
	{
		Level(1, 0);
		CharacterResources cr = Game.Get<CharacterResources>("Player_1");
		Text prompt = SceneMaster.Instance.shuffleTextPC;
		// CollectResource is called directly on four resources, so Player_1 carries four items
		// without any input.
		foreach (string name in new[] { "GoldNugget_1", "GoldNugget_2", "GoldBar_1", "Dynamite_1" })
		{
			Game.Get<Resource>(name).CollectResource(cr);
		}
		Game.Do("wait 6.1");
		Assert.Equal(0f, prompt.canvasRenderer.GetAlpha());
		Game.Do("tap Q");
		Assert.True(prompt.enabled && prompt.canvasRenderer.GetAlpha() == 1f);
		// CharacterUI is switched off for 0.1 seconds and on again; after that the prompt must
		// still fade, and the sprint bar fill must show while sprinting.
		cr.GetComponent<CharacterUI>().aktiv = false;
		Game.Do("wait 0.1");
		cr.GetComponent<CharacterUI>().aktiv = true;
		Game.Do("tap Q", "wait 6.1");
		Assert.Equal(0f, prompt.canvasRenderer.GetAlpha());
		Game.Do("press LeftShift", "press W", "wait 0.5");
		Assert.True(Host.Find("SprintBarPC/Fill").activeInHierarchy);
		Game.NoErrors();
	}

	[Fact]
	public void AReloadedLevelKeepsNoInputHandlersOfTheOldCharacter()
	{
		Game.Start("Level");
		CharacterResources carrier = Game.Get<CharacterResources>("Player_1");
		Game.Do("axis Mouse X 0.5", "wait 0.58", "axis Mouse X 0", "wait 0.1", "tap Mouse0", "axis Mouse X 0.5", "wait 0.22", "axis Mouse X 0", "wait 0.1", "tap Mouse0");
		GameMaster.SwitchScene("Level");
		Game.Do("wait 4.5", "tap Q");
		// carrier is the Player_1 of the unloaded scene; if its input handlers still answered, the
		// Q tap in the new scene would have swapped its list, which instead keeps the pickup order
		// Dynamite_1, GoldBar_1.
		Assert.Equal(new[] { "Dynamite_1", "GoldBar_1" }, carrier.carriedResourceInstances.ConvertAll(g => g.name));
		Game.NoErrors();
	}
}
