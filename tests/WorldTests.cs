// Resources, hits, hints, upgrades, safes and the rest of the Level's world.
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The Level's heatmap and metrics write their files in the current directory: each test gets a folder of its own.
public class WorldTests : LevelFolder
{
	[Fact]
	public void ResourcesAreHighlightedPickedUpShownAimedAndThrown()
	{
		Game.Start("Level");
		CharacterResources cr = Game.Get<CharacterResources>("Player_1");
		GameObject bar = Host.Find("GoldBar_1");
		// Renderer.material gives the bar its own material instance, so look is the one the
		// highlight tints and plain is its colour before any tint.
		Material look = bar.GetComponent<Renderer>().material;
		Color plain = look.color;
		Game.Do("axis Mouse X 0.5", "wait 0.58", "axis Mouse X 0", "wait 0.1");
		Assert.True(bar.GetComponent<Highlightable>().isHighlighted);
		// Highlighting lerps halfway to Color.yellow (1, 0.92, 0.016): a white bar would read
		// about (1, 0.96, 0.51).
		Assert.Equal(Color.Lerp(plain, Color.yellow, 0.5f), look.color);
		Game.Do("tap Mouse0");
		// Picking up deactivates the bar rather than destroying it; the same object becomes active
		// again when thrown.
		Assert.False(bar.activeSelf);
		Assert.Equal(bar, Assert.Single(cr.carriedResourceInstances));
		Assert.Equal("GoldBar", Game.Get<Text>("ResourcesPC/Slots/ResourceSlot(Clone)/Name").text);
		Assert.Equal("Right Mouse  = throw", Game.Get<Text>("ResourcesPC/Slots/ResourceSlot(Clone)/Interaction/Text").text);
		// Holding Mouse1 shows the line on HoldPoint; releasing it hides the line and throws.
		Game.Do("axis Mouse X -0.5", "wait 0.58", "axis Mouse X 0", "press Mouse1", "wait 0.1");
		Assert.True(Game.Get<LineRenderer>("Player_1/HoldPoint").enabled);
		Game.Do("release Mouse1", "wait 0.1");
		Assert.False(Game.Get<LineRenderer>("Player_1/HoldPoint").enabled);
		Assert.Empty(cr.carriedResourceInstances);
		Assert.True(bar.activeSelf);
		Assert.Equal(cr.GetComponent<CharacterInput>(), bar.GetComponent<Resource>().previousOwner);
		// The throw sends the bar along +z, faster than 8 units per second and past z = 1 after
		// 0.1 seconds; the message prints the position if the check fails.
		Assert.True(bar.GetComponent<Rigidbody>().velocity.z > 8f && bar.transform.position.z > 1f, bar.transform.position.ToString());
		Game.NoErrors();
	}

	[Fact]
	public void LockOnAndKnockbackFromTheOtherPlayersDynamiteAndResources()
	{
		Game.Start("Level");
		Transform p2 = Host.Find("Player_2").transform;
		string hits = "";
		// locker stays null unless OnLock fires; the two damage handlers append different words,
		// so hits tells dynamite hits from resource hits.
		CharacterInput locker = null;
		CharacterToCharacterInteractions.LockAction onLock = c => locker = c;
		CharacterToCharacterInteractions.DamageAction byResource = (v, f) => hits += v.name + " by resource;", byDynamite = (v, f) => hits += v.name + " by dynamite;";
		CharacterToCharacterInteractions.OnLock += onLock;
		CharacterToCharacterInteractions.OnHitByResource += byResource;
		CharacterToCharacterInteractions.OnHitByExplodable += byDynamite;
		// Player_1 picks up two resources, then the short turn back brings Player_2 into view and
		// locks on.
		Game.Do("axis Mouse X 0.5", "wait 0.58", "axis Mouse X 0", "wait 0.1", "tap Mouse0", "axis Mouse X 0.5", "wait 0.22", "axis Mouse X 0", "wait 0.1", "tap Mouse0");
		Game.Do("axis Mouse X -0.5", "wait 0.22", "axis Mouse X 0", "wait 0.1");
		Assert.Equal(Game.Get<CharacterInput>("Player_1"), locker);
		Assert.True(Host.Find("Player_2/Halo").activeSelf);
		Assert.True(Game.Get<AudioSource>("Player_1/LockedAudio").isPlaying);
		// The first throw is the dynamite: it counts as an explodable hit, startles Player_2 and
		// pushes it past x = 10.
		Game.Do("tap Mouse1", "wait 1.5");
		Assert.Equal("Player_2 by dynamite;", hits);
		Assert.True(Game.Logged("Player experienced ExplodableCollected"));
		Assert.True(p2.GetComponent<CharacterMotor>().startled);
		float x = p2.position.x;
		Assert.True(x > 10f, x.ToString());
		// After a short walk, the second throw hits with the remaining resource and pushes
		// Player_2 more than 2 units further along x.
		Game.Do("press W", "wait 0.4", "release W", "wait 0.1", "tap Mouse1", "wait 0.5");
		CharacterToCharacterInteractions.OnLock -= onLock;
		CharacterToCharacterInteractions.OnHitByResource -= byResource;
		CharacterToCharacterInteractions.OnHitByExplodable -= byDynamite;
		Assert.Equal("Player_2 by dynamite;Player_2 by resource;", hits);
		Assert.True(p2.position.x > x + 2f, p2.position.ToString());
		Game.NoErrors();
	}

	[Fact]
	public void HintsShowOneAtATimeInTheHelpPanel()
	{
		Game.Start("Level");
		Text help = Game.Get<Text>("HelpPanelPC/Text");
		Game.Do("axis Mouse X 0.5", "wait 0.58", "axis Mouse X 0", "wait 0.1", "tap Mouse0");
		// Highlighting the first resource opens the panel with the first hint, which stays at
		// least 4 seconds; by 5.5 seconds the second hint, queued by the pickup, has replaced it,
		// and 5 seconds later the panel is closed.
		Assert.True(help.transform.parent.gameObject.activeSelf);
		Assert.Equal("This is a resource. Pick it up with Left Mouse . You can carry up to 4 resources.", help.text);
		Game.Do("wait 4");
		Assert.StartsWith("This is a resource.", help.text);
		Game.Do("wait 1.5");
		Assert.Equal("You collected your first resource ! Throw resources (at the other player) with Right Mouse .", help.text);
		Game.Do("wait 5");
		Assert.False(help.transform.parent.gameObject.activeSelf);
		Game.NoErrors();
	}

	[Fact]
	public void UpgradesArePickedUpAndApplied()
	{
		Game.Start("Level");
		CharacterMotor motor = Game.Get<CharacterMotor>("Player_1");
		float sprint = motor.maxSprintDuration;
		string got = "";
		CharacterUpgrades.UpgradeAction onUpgrade = (t, id) => got += t + " " + id + ";";
		CharacterUpgrades.OnReceiveUpgrade += onUpgrade;
		// Both players walk backwards at once, the mouse player with S and the pad player with the
		// left stick, onto their own upgrades.
		Game.Do("connect Pad", "press S", "axis Joystick1 Left Stick Y -1", "wait 0.6", "release S", "axis Joystick1 Left Stick Y 0", "wait 0.5");
		CharacterUpgrades.OnReceiveUpgrade -= onUpgrade;
		Assert.Equal("Endurance 0;Defense 1;", got);
		// Endurance doubles maxSprintDuration and refills sprintTimer to the new value: a duration
		// of 3 becomes 6, with the timer at 6.
		Assert.Equal(2 * sprint, motor.maxSprintDuration);
		Assert.Equal(motor.maxSprintDuration, motor.sprintTimer);
		Assert.True(Game.Get<CharacterResources>("Player_2").defenseUpgraded);
		Assert.True(Host.Find("UI/UI_Upgrade/Upgrades/Endurance").activeSelf && Host.Find("UI/UI_Upgrade/Upgrades/Defense").activeSelf);
		Assert.False(Host.Find("UI/UI_Upgrade/Upgrades/Carry").activeSelf);
		// The pickup's collider goes off at once; GameObject.Find returns null for destroyed or
		// inactive objects, so after 5 seconds the pickup is at least no longer active.
		Assert.False(Game.Get<Collider>("Upgrade_Endurance").enabled);
		Game.Do("wait 5");
		Assert.Null(GameObject.Find("Upgrade_Endurance"));
		Game.NoErrors();
	}

	[Fact]
	public void SafeCountsADepositAndItsOwnerClosesAndLocksTheDoor()
	{
		Game.Start("Level");
		Safe safe = Game.Get<Safe>("Safe_1");
		string deposits = "";
		SafeContainer.SafeAction onDeposit = (owner, dollars) => deposits += owner.name + " " + dollars + ";";
		SafeContainer.OnDeposit += onDeposit;
		Game.Do("press W", "wait 1", "release W", "tap Mouse0", "press W", "wait 2.2", "release W", "wait 0.5", "tap Mouse1", "wait 1");
		SafeContainer.OnDeposit -= onDeposit;
		Assert.Equal("Player_1 10;", deposits);
		Assert.Equal(10, safe.resourceContainer.totalValue);
		// The three counters each show one digit, so 10 reads 0, 1, 0.
		Assert.Equal("010", safe.LCounter.text + safe.MCounter.text + safe.RCounter.text);
		Assert.Equal("$10", Game.Get<Text>("DollarsPC/Text").text);
		// The owner's Mouse0 tap at the door starts closing it: tryOpen drops and the creak plays;
		// 1.2 seconds later the door is in its closed position, its hinge is kinematic and the
		// wheel sound plays.
		Game.Do("press S", "wait 0.55", "release S", "tap Mouse0", "wait 0.3");
		Assert.False(safe.tryOpen);
		Assert.True(safe.creakSource.isPlaying);
		Game.Do("wait 1.2");
		Assert.True(safe.hinge.GetComponent<SafeDoor>().isInClosedPosition);
		Assert.True(safe.hinge.GetComponent<Rigidbody>().isKinematic);
		Assert.True(safe.wheelSound.isPlaying);
		Game.NoErrors();
	}

	[Fact]
	public void SpawnerDropsOneResourceAtATimeUpToItsMaximum()
	{
		Game.Start("Level");
		ResourceSpawner spawner = Game.Get<ResourceSpawner>("ResourceSpawner");
		Resource first = Assert.Single(spawner.resourceInstances);
		Assert.True(Vector3.Distance(first.transform.position, spawner.transform.position) < 1f);
		Game.Do("wait 6");
		// After 6 seconds the count is still 1, because nothing new drops while the first resource
		// lies there.
		Assert.Equal(1, spawner.currentSpawns);
		Game.Do("press W", "wait 0.9", "release W", "axis Mouse X 0.5", "wait 0.58", "axis Mouse X 0", "wait 0.1", "tap Mouse0", "wait 0.1");
		// Picking the resource up removes it from resourceInstances, and 6 seconds later a second,
		// different one has dropped.
		Assert.Empty(spawner.resourceInstances);
		Game.Do("wait 6");
		Assert.Equal(2, spawner.currentSpawns);
		Assert.NotEqual(first, Assert.Single(spawner.resourceInstances));
		// The position is read now because the spawner is destroyed after the next pickup, and
		// spawner == null is Unity's check for that.
		Vector3 at = spawner.transform.position;
		Game.Do("tap Mouse0", "wait 6");
		Assert.True(spawner == null);
		// A resource still lies at the spot where the spawner stood.
		Assert.Contains(Object.FindObjectsOfType<Resource>(), r => Vector3.Distance(r.transform.position, at) < 1f);
		Game.NoErrors();
	}

	[Fact]
	public void EaterCreditsTheThrowerOfAFastResource()
	{
		Game.Start("Level");
		Game.Do("press W", "wait 1", "release W", "tap Mouse0", "press W", "wait 0.65", "release W", "axis Mouse X 0.5", "wait 0.58", "axis Mouse X 0");
		Assert.Equal("Feed me!", Game.Get<TextMesh>("EaterSign").text);
		Game.Do("tap Mouse1", "wait 0.5");
		// After the throw the sign names the thrower, and the nugget has been deactivated.
		Assert.Equal("Black fed the eater", Game.Get<TextMesh>("EaterSign").text);
		Assert.False(Host.Find("GoldNugget_1").activeSelf);
		Assert.True(Game.Get<AudioSource>("ResourceEater/Gulp").isPlaying);
		Game.NoErrors();
	}

	[Fact]
	public void CrateBreaksIntoDebrisAfterThreeHitsAndDropsAResource()
	{
		Game.Start("Level");
		Breakable crate = Game.Get<Breakable>("Crate_1");
		Game.Do("press W", "wait 1", "release W", "tap Mouse0", "press W", "wait 0.3", "release W", "tap Mouse0", "wait 0.3");
		// One hit leaves 2 life points; the debris child is active but kinematic, and the info
		// text offers another break.
		Assert.Equal(2, crate.lifePoints);
		Rigidbody debris = Game.Get<Rigidbody>("Crate_1/Debris_1");
		Assert.True(debris.gameObject.activeSelf && debris.isKinematic);
		Assert.Equal("Left Mouse  = Break", Game.Get<Text>("RightInfoPC/Text").text);
		Game.Do("tap Mouse0", "wait 0.3", "tap Mouse0", "wait 0.5");
		Assert.Equal(0, crate.lifePoints);
		Assert.False(crate.GetComponent<Collider>().enabled);
		Assert.False(debris.isKinematic);
		Assert.True(debris.GetComponent<Collider>().enabled);
		// At 0 life points the crate's collider is off, the debris falls freely with its own
		// collider and a resource drops within 2 units; 5 seconds later the debris is destroyed.
		Assert.Contains(Object.FindObjectsOfType<Resource>(), r => Vector3.Distance(r.transform.position, crate.transform.position) < 2f);
		Game.Do("wait 5");
		Assert.True(debris == null);
		Game.NoErrors();
	}

	[Fact]
	public void SecretAreaIsDiscoveredAndTriggersSwitchTheMusic()
	{
		Game.Start("Level");
		AudioSource music = Game.Get<AudioSource>("AudioMaster");
		string found = "";
		// The handler records area name, player index and area type, here SecretArea_Mine, 0 and
		// Easy.
		GoldrushTrigger.GoldRushTriggerAction onDiscover = (area, player, type) => found += area.name + " " + player + " " + type;
		GoldrushTrigger.OnSecretAreaDiscover += onDiscover;
		Game.Do("press W", "wait 1.45", "release W", "axis Mouse X -0.5", "wait 0.58", "axis Mouse X 0", "wait 2", "press W", "wait 1.7", "release W");
		GoldrushTrigger.OnSecretAreaDiscover -= onDiscover;
		Assert.Equal("SecretArea_Mine 0 Easy", found);
		Assert.True(Game.Logged("Player experienced DiscoveredSecret"));
		// The trigger collider is disabled after the discovery and the music switches to the
		// exploration clip; walking on for 6 seconds switches it to the competition clip.
		Assert.False(Game.Get<Collider>("SecretArea_Mine").enabled);
		Assert.True(music.isPlaying);
		Assert.Equal("ExplorationMusic", music.clip.name);
		Game.Do("axis Mouse X 0.5", "wait 0.58", "axis Mouse X 0", "press W", "wait 6", "release W");
		Assert.Equal("CompetitionMusic", music.clip.name);
		Game.NoErrors();
	}

	[Fact]
	public void FallingBelowTheWorldRespawnsBehindABlackScreen()
	{
		Game.Start("Level");
		Transform p1 = Host.Find("Player_1").transform;
		Image fader = Game.Get<Image>("FaderPC");
		// Running and sprinting off the edge for 13 seconds takes Player_1 below the world; 1.5
		// seconds later it stands within 0.5 of RespawnPoint behind a fully black fader, which
		// starts to clear within the next 1.5 seconds.
		Game.Do("axis Mouse X -0.5", "wait 0.58", "axis Mouse X 0", "tap Space", "press W", "press LeftShift", "wait 13", "release W", "release LeftShift", "wait 1.5");
		Assert.True(Vector3.Distance(Host.Find("RespawnPoint").transform.position, p1.position) < 0.5f, p1.position.ToString());
		Assert.Equal(1f, fader.canvasRenderer.GetAlpha());
		Game.Do("wait 1.5");
		Assert.True(fader.canvasRenderer.GetAlpha() < 0.9f);
		Game.NoErrors();
	}

	[Fact]
	public void CartFollowsItsCurveAndReportsItsHighlight()
	{
		Game.Start("Level");
		BezierFollower cart = Game.Get<BezierFollower>("Cart");
		CharacterUI black = Game.Get<CharacterUI>("Player_1"), red = Game.Get<CharacterUI>("Player_2");
		Game.Do("axis Mouse X 0.5", "wait 1.16", "axis Mouse X 0", "press W", "wait 1.2", "release W", "wait 15.5");
		// Only the player near the cart has isBezierFollowerNear set, and 3 seconds later the cart
		// has moved on.
		Assert.True(black.isBezierFollowerNear && !red.isBezierFollowerNear);
		Game.Do("wait 3");
		Assert.False(black.isBezierFollowerNear);
		// currentPos lies between 0.15 and 0.3, and the cart stands within 0.5 of the curve point
		// at that parameter.
		Assert.InRange(cart.currentPos, 0.15f, 0.3f);
		Assert.True(Vector3.Distance(cart.transform.position, cart.bezierCurve.GetPointAt(cart.currentPos)) < 0.5f);
		Game.NoErrors();
	}

	[Fact]
	public void CloudsCameraSunBladesAndFireLightMove()
	{
		Game.Start("Level");
		Transform cloud = Host.Find("Cloud_1_1").transform, drifting = Host.Find("Cloud_2_1").transform, layer = Host.Find("CloudLayer").transform, sky = Host.Find("SkyCamera").transform;
		Transform sun = Host.Find("Sun").transform, blades = Host.Find("Blades").transform;
		Light fire = Game.Get<Light>("Campfire");
		Vector3 c = cloud.position, d = drifting.position, l = layer.position, s = sky.position;
		Quaternion sunTurn = sun.rotation, bladesTurn = blades.rotation;
		float flame = fire.intensity;
		Game.Do("wait 2");
		// Over 2 seconds each moves at a constant rate: the first cloud 0.5 per second along z,
		// Cloud_2_1 (0.5, 0, 0.25), the layer (1, 0, 0.5) and the sky camera (0.5, 0, 0.2).
		Assert.True(Vector3.Distance(cloud.position - c, new Vector3(0f, 0f, 1f)) < 0.01f);
		Assert.True(Vector3.Distance(drifting.position - d, new Vector3(1f, 0f, 0.5f)) < 0.01f);
		Assert.True(Vector3.Distance(layer.position - l, new Vector3(2f, 0f, 1f)) < 0.01f);
		Assert.True(Vector3.Distance(sky.position - s, new Vector3(1f, 0f, 0.4f)) < 0.01f);
		// The sun turns 1 to 1.15 degrees in 2 seconds, about 0.5 degrees per second, and the
		// blades about 80 degrees per second.
		Assert.InRange(Quaternion.Angle(sunTurn, sun.rotation), 1f, 1.15f);
		Assert.InRange(Quaternion.Angle(bladesTurn, blades.rotation), 159f, 161f);
		// The fire light flickers within 1.5 to 2.5 and has changed from its first value.
		Assert.InRange(fire.intensity, 1.5f, 2.5f);
		Assert.NotEqual(flame, fire.intensity);
		Game.NoErrors();
	}

	[Fact]
	public void SoundSourcesPanTowardsTheCloserPlayer()
	{
		Game.Start("Level");
		AudioSource fire = Game.Get<AudioSource>("Campfire");
		float far = Vector3.Distance(fire.transform.position, Host.Find("Player_1").transform.position);
		// At the start the pan is 0 and the volume falls off linearly over 55 units: at a distance
		// of 22 it is 1 - 22 / 55 = 0.6, compared to 3 decimal places.
		Assert.Equal(0f, fire.panStereo, 3);
		Assert.Equal(1f - far / 55f, fire.volume, 3);
		Game.Do("press W", "wait 1", "release W", "wait 0.4");
		// Walking 1 second closer pans the sound past -0.1 and raises the volume by more than
		// 0.05.
		Assert.True(fire.panStereo < -0.1f, fire.panStereo.ToString());
		Assert.True(fire.volume > 1f - far / 55f + 0.05f);
		Game.NoErrors();
	}

	[Fact]
	public void CollisionSoundsFollowTheMaterialHit()
	{
		Game.Start("Level");
		AudioSource impacts = Game.Get<AudioSource>("CollisionAudio");
		Game.Do("axis Mouse X 0.5", "wait 0.58", "axis Mouse X 0", "tap Mouse0", "axis Mouse X -0.5", "wait 0.58", "axis Mouse X 0");
		Game.Do("press W", "wait 1", "release W", "tap Mouse0", "wait 1", "tap Mouse1", "wait 1.5");
		// The clip follows the surface the thrown resource hit, sand first and then crate wood,
		// and the audio source moves to the bar's position.
		Assert.Equal("ImpactSand", impacts.clip.name);
		Game.Do("press W", "wait 0.65", "release W", "axis Mouse X 0.5", "wait 0.58", "axis Mouse X 0", "tap Mouse1", "wait 0.3");
		Assert.Equal("ImpactCrateWood", impacts.clip.name);
		Assert.True(impacts.isPlaying);
		Assert.Equal(Host.Find("GoldBar_1").transform.position, impacts.transform.position);
		Game.NoErrors();
	}

	[Fact]
	public void StartUpHelpersUnparentLaunchHideAndLock()
	{
		Game.Start("Level");
		Transform weed = Host.Find("Tumbleweed").transform;
		// At start the tumbleweed is unparented and has already moved below x = 16.5, and
		// RespawnPoint is unparented and hidden.
		Assert.Null(weed.parent);
		Assert.True(weed.position.x < 16.5f, weed.position.ToString());
		Assert.Null(Host.Find("RespawnPoint").transform.parent);
		Assert.False(Game.Get<Renderer>("RespawnPoint").enabled);
		Assert.False(Game.Get<Renderer>("SecretArea_Mine").enabled);
		// The Area_SierraMadre collider is off at start, and the cursor is locked and hidden.
		Assert.False(Game.Get<Collider>("Area_SierraMadre").enabled);
		Assert.True(Game.Get<CursorLocker>("CursorLocker").locked && Cursor.lockState == CursorLockMode.Locked && !Cursor.visible);
		Game.Start("MenuScene");
		Game.Do("click P1Button", "click P2Button");
		Image play = Game.Get<Image>("PlayButton");
		float brightest = 0f;
		// The play button's red channel is sampled every 0.25 seconds for 5 seconds; Color keeps
		// values above 1, so the peak lies between 1.15 and 1.21, and 7 seconds later the colour
		// is back to plain white.
		for (int i = 0; i < 20; i++)
		{
			Game.Do("wait 0.25");
			brightest = System.Math.Max(brightest, play.color.r);
		}
		Assert.InRange(brightest, 1.15f, 1.21f);
		Game.Do("wait 7");
		Assert.Equal(Color.white, play.color);
		Game.NoErrors();
	}
}
