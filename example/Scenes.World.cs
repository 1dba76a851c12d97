// The Level's world, which the Level scene file would hold beside the players and the level UI: safes, resources and
// their spawner, crates, upgrades, the two level areas, heatmap and metrics, and the ambient and helper objects.
// Everything is laid out from the players' start poses: each player has a lane ahead of it (lane(fwd, y): metres
// ahead, height) and the strip between the lanes holds what both share (shared(f, r, y): metres ahead of and to the
// right of the players' midpoint, height).
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static void LevelWorld()
	{
		Transform p1 = levelPlayer1.transform, p2 = levelPlayer2.transform;
		// Height comes from the ground under Player_1 alone; with the players at x -3 and 3 on the
		// ground, mid is (0, 0, 0).
		Vector3 mid = (p1.position + p2.position) * 0.5f;
		mid.y = GroundBelow(p1.position);
		// Both facing +z gives (0, 0, 2), flattened to (0, 0, 1); players facing opposite ways sum
		// to zero and Flat falls back to world forward.
		Vector3 ahead = Flat(p1.forward + p2.forward);
		// Cross(up, ahead) lies level and to the right: ahead (0, 0, 1) gives right (1, 0, 0).
		Vector3 right = Vector3.Cross(Vector3.up, ahead);
		// With mid at the origin and ahead +z, shared(12, 0, 0.5) is (0, 0.5, 12).
		Func<float, float, float, Vector3> shared = (f, r, y) => mid + ahead * f + right * r + Vector3.up * y;

		// Collision sounds: one set for the crates' wood, one for the safes' metal, one for each surface of the ground
		// the Level already holds.
		Material wood = Material("CrateWood"), metal = Material("Metal");
		// One source plays every resource's impacts.
		AudioSource impacts = Sound("CollisionAudio", null, 0.3f);
		List<Material> grounds = new List<Material> { wood, metal };
		// Scans the active colliders built so far, so the inactive templates are left out; each
		// material enters once, giving CrateWood, Metal, Sand, Wood for the Level's two grounds.
		foreach (Collider c in UnityEngine.Object.FindObjectsOfType<Collider>())
		{
			Renderer r = c.GetComponent<Renderer>();
			if (r != null && r.sharedMaterial != null && !grounds.Contains(r.sharedMaterial))
			{
				grounds.Add(r.sharedMaterial);
			}
		}
		// One table entry per material, each with one clip named Impact plus the material's name.
		MaterialCollisionSound[] surfaces = grounds.ConvertAll(m => new MaterialCollisionSound { materials = new[] { m }, collisionAudioClips = new[] { Clip("Impact" + m.name, 0.3f) } }).ToArray();

		GameObject MakeResource(string name, Transform parent, Vector3 position, int value, string resourceName)
		{
			// A 0.5 m physics cube that highlights through its own renderer.
			GameObject go = Obj(name, parent, position, typeof(BoxCollider), typeof(Rigidbody), typeof(MeshRenderer), typeof(Highlightable), typeof(Resource), typeof(CollisionSound));
			go.GetComponent<BoxCollider>().size = Vector3.one * 0.5f;
			MeshRenderer look = go.GetComponent<MeshRenderer>();
			look.sharedMaterial = Material(resourceName);
			go.GetComponent<Highlightable>().highlightRenderers = new Renderer[] { look };
			Resource r = go.GetComponent<Resource>();
			r.value = value;
			r.resourceName = resourceName;
			r.thumbnailSprite = Sprite(resourceName + "Thumbnail");
			r.collectSound = Clip("Collect" + resourceName, 0.5f);
			r.throwSound = Clip("Throw", 0.4f);
			r.trailRenderer = Obj("Trail", go.transform);
			// The trail child starts inactive.
			r.trailRenderer.SetActive(false);
			CollisionSound sound = go.GetComponent<CollisionSound>();
			sound.collisionAudioSource = impacts;
			sound.defaultCollisionAudioClips = new[] { Clip("ImpactDefault", 0.3f) };
			sound.materialSoundAndParticleData = surfaces;
			if (resourceName == "Dynamite")
			{
				// Only dynamite can explode.
				go.AddComponent<Explodable>();
			}
			return go;
		}

		GameObject Part(string name, Transform parent, Vector3 localPosition, Vector3 size, Material material, bool trigger = false)
		{
			// Only localPosition is set, so with a null parent the position given is the world
			// position.
			GameObject go = Obj(name, parent, typeof(BoxCollider));
			go.transform.localPosition = localPosition;
			BoxCollider box = go.GetComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = trigger;
			if (trigger)
			{
				// Trigger parts move to layer 2, Unity's Ignore Raycast layer, so default raycasts
				// such as GroundBelow's pass through them.
				go.layer = 2;
			}
			if (material != null)
			{
				// With no material the part gets no renderer and stays invisible.
				go.AddComponent<MeshRenderer>().sharedMaterial = material;
			}
			return go;
		}

		// Templates that the spawners instantiate, as prefab assets would be: active objects under an inactive holder.
		Transform prefabs = Obj("WorldPrefabs", null).transform;
		prefabs.gameObject.SetActive(false);
		// Templates are worth 10 for a nugget, 25 for a bar and 0 for dynamite.
		GameObject nugget = MakeResource("GoldNugget", prefabs, Vector3.zero, 10, "GoldNugget");
		GameObject bar = MakeResource("GoldBar", prefabs, Vector3.zero, 25, "GoldBar");
		GameObject dynamite = MakeResource("Dynamite", prefabs, Vector3.zero, 0, "Dynamite");
		// Every spawner has nuggets as common and bars as uncommon; only the rare resource
		// differs.
		ResourceSpawner Spawner(string name, Transform parent, Vector3 position, GameObject rare)
		{
			ResourceSpawner s = Obj(name, parent, position, typeof(ResourceSpawner)).GetComponent<ResourceSpawner>();
			s.resourceCommon = nugget;
			s.resourceUncommon = bar;
			s.resourceRare = rare;
			return s;
		}
		// The crate loot spawner uses bars as rare and stays under the inactive holder; crates get
		// it as their spawner template.
		GameObject loot = Spawner("CrateLootSpawner", prefabs, Vector3.zero, bar).gameObject;

		// Order is body, door, counter, carpet, the order MakeSafe reads by index.
		Material[] black = { Material("SafeBlack"), Material("SafeDoorBlack"), Material("SafeCounterBlack"), Material("CarpetBlack") };
		Material[] red = { Material("SafeRed"), Material("SafeDoorRed"), Material("SafeCounterRed"), Material("CarpetRed") };
		Safe MakeSafe(string name, Vector3 position, Vector3 facing, GameObject owner)
		{
			GameObject go = Obj(name, null, position, typeof(MeshRenderer), typeof(Safe));
			// LookRotation makes local +z the facing direction, so the back wall is away from the
			// player and the open front faces the start.
			go.transform.rotation = Quaternion.LookRotation(facing);
			Transform t = go.transform;
			Safe safe = go.GetComponent<Safe>();
			safe.ownerPlayer = owner.GetComponent<CharacterInput>();
			safe.safeRenderer = go.GetComponent<MeshRenderer>();
			safe.safeRenderer.sharedMaterial = metal;
			// A walk-in vault, 3 m wide and deep, open at the front (local -z).
			Part("Back", t, new Vector3(0f, 1.3f, 1.5f), new Vector3(3.2f, 2.6f, 0.2f), metal);
			// Side walls span x ±1.4 to ±1.6 and height 0 to 2.6; the 3.2 m back wall and roof
			// close their outer edges.
			Part("Left", t, new Vector3(-1.5f, 1.3f, 0f), new Vector3(0.2f, 2.6f, 3f), metal);
			Part("Right", t, new Vector3(1.5f, 1.3f, 0f), new Vector3(0.2f, 2.6f, 3f), metal);
			Part("Top", t, new Vector3(0f, 2.65f, 0f), new Vector3(3.2f, 0.1f, 3.2f), metal);

			// The door hangs on the right front edge and swings out; the hinge turns it from open (-90 degrees) by up
			// to 92 degrees, so closed it rests at 2 degrees, inside SafeDoor's 0-5 degree window.
			GameObject door = Obj("Door", t, typeof(BoxCollider), typeof(MeshRenderer), typeof(Rigidbody), typeof(HingeJoint), typeof(Highlightable), typeof(SafeDoor));
			// The hinge point is the right front corner, x 1.5 and z -1.5.
			door.transform.localPosition = new Vector3(1.5f, 1.25f, -1.5f);
			door.transform.localRotation = Quaternion.Euler(0f, -90f, 0f);
			// Shifting the collider 1.5 m along the door's -x makes the 3 m leaf start at the
			// hinge; turned -90 degrees it reaches 3 m straight out in front.
			door.GetComponent<BoxCollider>().center = new Vector3(-1.5f, 0f, 0f);
			door.GetComponent<BoxCollider>().size = new Vector3(3f, 2.4f, 0.2f);
			// The hinged leaf has no gravity, so it does not swing or sag by its own weight.
			door.GetComponent<Rigidbody>().useGravity = false;
			HingeJoint hinge = door.GetComponent<HingeJoint>();
			hinge.useLimits = true;
			hinge.limits = new JointLimits { min = 0f, max = 92f };
			safe.hinge = hinge;
			safe.safeDoorRenderer = door.GetComponent<MeshRenderer>();
			door.GetComponent<Highlightable>().highlightRenderers = new Renderer[] { safe.safeDoorRenderer };
			door.GetComponent<SafeDoor>().safe = safe;

			Transform view = Obj("SafeCamera", t).transform;
			view.localPosition = new Vector3(0f, 2.5f, -4.5f);
			// From (0, 2.5, -4.5) this direction reaches z 0 at height 1.3, the middle of the
			// vault.
			view.localRotation = Quaternion.LookRotation(new Vector3(0f, -1.2f, 4.5f));
			// The container trigger fills the interior, 0.05 to 2.45 m high and ±1.35 m wide,
			// inside the walls.
			safe.resourceContainer = Part("ResourceContainer", t, new Vector3(0f, 1.25f, 0f), new Vector3(2.7f, 2.4f, 2.7f), null, true).AddComponent<SafeContainer>();
			// The carpet trigger spans z -3.8 to -1.6, just outside the front at -1.5, and also
			// gets a renderer.
			GameObject carpet = Part("Carpet", t, new Vector3(0f, 0.25f, -2.7f), new Vector3(2.6f, 0.5f, 2.2f), metal, true);
			safe.safeContainer = carpet.AddComponent<SafeContainer>();
			safe.carpetRenderer = carpet.GetComponent<MeshRenderer>();
			// Both containers report to the same safe and show the same camera view.
			foreach (SafeContainer c in new[] { safe.resourceContainer, safe.safeContainer })
			{
				c.safe = safe;
				c.safeCameraTransform = view;
			}

			GameObject panel = Obj("CounterPanel", t, typeof(MeshRenderer));
			// The counter panel hangs 3 m up over the front edge; its three digits sit 0.4 m apart
			// and start at "0".
			panel.transform.localPosition = new Vector3(0f, 3f, -1.6f);
			safe.safeCounterRenderer = panel.GetComponent<MeshRenderer>();
			TextMesh Digit(string digitName, float x)
			{
				GameObject d = Obj(digitName, panel.transform, typeof(TextMesh));
				d.transform.localPosition = new Vector3(x, 0f, 0f);
				d.GetComponent<TextMesh>().text = "0";
				return d.GetComponent<TextMesh>();
			}
			safe.LCounter = Digit("Counter_L", -0.4f);
			safe.MCounter = Digit("Counter_M", 0f);
			safe.RCounter = Digit("Counter_R", 0.4f);

			// Indices 0 to 3 follow the order of the black and red arrays.
			safe.player1SafeMaterial = black[0];
			safe.player1SafeDoorMaterial = black[1];
			safe.player1SafeCounterMaterial = black[2];
			safe.player1CarpetMaterial = black[3];
			safe.player2SafeMaterial = red[0];
			safe.player2SafeDoorMaterial = red[1];
			safe.player2SafeCounterMaterial = red[2];
			safe.player2CarpetMaterial = red[3];
			safe.safeFXSource = Sound("SafeFX", t, 1f);
			safe.creakSource = Sound("Creak", t, 2f);
			safe.wheelSound = Sound("WheelSpin", t, 1.5f);
			safe.addGoldSound = Sound("AddGold", t, 0.5f);
			safe.openSound = Clip("SafeOpen", 1f);
			safe.closeSound = Clip("SafeClose", 1f);
			// A child of the door, so the wheel moves with the leaf.
			safe.spinWheelAnimator = Obj("Wheel", door.transform, typeof(Animator)).GetComponent<Animator>();
			safe.closeInteriorSignAnimator = Obj("InteriorSign", t, typeof(Animator)).GetComponent<Animator>();
			safe.spinWheelAnimator.Play("Idle");
			safe.closeInteriorSignAnimator.Play("Idle");
			safe.safeClosedSign = Obj("ClosedSign", t, typeof(TextMesh));
			safe.safeClosedSign.transform.localPosition = new Vector3(0f, 3.5f, -1.6f);
			safe.safeClosedSign.GetComponent<TextMesh>().text = "CLOSED";
			// The lever stands just outside the right wall, whose outer face is at x 1.6.
			Part("Lever", t, new Vector3(1.7f, 1f, 0.5f), new Vector3(0.2f, 0.6f, 0.2f), metal).AddComponent<Switcher>().gameObject.AddComponent<Highlightable>();
			return safe;
		}

		GameObject MakeCrate(string name, Vector3 position)
		{
			GameObject go = Obj(name, null, position, typeof(BoxCollider), typeof(MeshRenderer), typeof(Breakable));
			go.GetComponent<MeshRenderer>().sharedMaterial = wood;
			Breakable b = go.GetComponent<Breakable>();
			b.breakhitSounds = new[] { Clip("CrateHit1", 0.3f), Clip("CrateHit2", 0.3f) };
			b.destroySounds = new[] { Clip("CrateBreak", 0.8f) };
			b.breakParticle = Obj("BreakParticles", go.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			b.resourceSpawnerPrefab = loot;
			for (int i = 0; i < 4; i++)
			{
				// Four pieces on a 2 by 2 grid: i = 0 to 3 give x, z of (-0.25, -0.25), (0.25,
				// -0.25), (-0.25, 0.25), (0.25, 0.25), 0.05 m apart.
				GameObject piece = Part("Debris_" + (i + 1), go.transform, new Vector3(i % 2 * 0.5f - 0.25f, 0f, i / 2 * 0.5f - 0.25f), new Vector3(0.45f, 0.9f, 0.45f), wood);
				// Kinematic, so the pieces hold still until something else moves them.
				piece.AddComponent<Rigidbody>().isKinematic = true;
			}
			return go;
		}

		void MakeUpgrade(CharacterUpgradeType type, Vector3 position)
		{
			// A 1.5 m trigger with no renderer of its own; the Model child shows it.
			GameObject go = Part("Upgrade_" + type, null, position, Vector3.one * 1.5f, null, true);
			Upgrade u = go.AddComponent<Upgrade>();
			u.type = type;
			u.collectParticle = Obj("CollectParticles", go.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			u.decorationParticle = Obj("Decoration", go.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			u.decorationParticle.Play();
			u.collectAudio = Sound("CollectUpgrade", go.transform, 1f);
			Obj("Model", go.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>().sharedMaterial = Material("Upgrade" + type);
			Obj("Glow", go.transform, typeof(Light));
		}

		// The lanes: each player's resource, crate, upgrades and safes in front of (and one upgrade behind) its start.
		Safe[] firstSafes = new Safe[2], lastSafes = new Safe[2];
		Transform[] players = { p1, p2 };
		// Index 0 is Player_1, index 1 Player_2: Player_1 gets Break ahead and Endurance behind,
		// Player_2 Carry ahead and Defense behind.
		CharacterUpgradeType[] behind = { CharacterUpgradeType.Endurance, CharacterUpgradeType.Defense };
		CharacterUpgradeType[] before = { CharacterUpgradeType.Break, CharacterUpgradeType.Carry };
		for (int i = 0; i < 2; i++)
		{
			// For Player_1 at (-3, 0, 0) facing +z: f is (0, 0, 1) and r is (1, 0, 0).
			Vector3 s = players[i].position, f = Flat(players[i].forward), r = Vector3.Cross(Vector3.up, f);
			s.y = GroundBelow(s);
			// lane(16, 0) for Player_1 is (-3, 0, 16).
			Func<float, float, Vector3> lane = (fwd, y) => s + f * fwd + Vector3.up * y;
			MakeResource("GoldNugget_" + (i + 1), null, lane(6.5f, 0.25f), 10, "GoldNugget");
			// inner points from the start toward mid: (1, 0, 0) for Player_1, so Crate_1 lands at
			// (-1.7, 0.5, 9).
			Vector3 inner = Flat(mid - s);
			MakeCrate("Crate_" + (i + 1), lane(9f, 0.5f) + inner * 1.3f);
			MakeUpgrade(before[i], lane(11.5f, 0.75f));
			// The second upgrade waits 3 m behind the start.
			MakeUpgrade(behind[i], lane(-3f, 0.75f));
			// Each safe sits 0.6 m left of its lane, so its open door stands just right of the walking line.
			firstSafes[i] = MakeSafe("Safe_" + (i + 1), lane(16f, 0f) - r * 0.6f, f, players[i].gameObject);
			// For Player_1 Safe_1 sits at (-3.6, 0, 16) and Safe_3 at (-3.6, 0, 40); Safe_3 and
			// Safe_4 belong to players 1 and 2.
			lastSafes[i] = MakeSafe("Safe_" + (i + 3), lane(40f, 0f) - r * 0.6f, f, players[i].gameObject);
		}

		// The shared strip between the lanes.
		MakeResource("GoldBar_1", null, shared(0f, 0f, 0.25f), 25, "GoldBar");
		// With mid at the origin: GoldBar_1 at (0, 0.25, 0), dynamite 2 m behind, the spawner 4 m
		// ahead, Crate_3 at 12 m.
		MakeResource("Dynamite_1", null, shared(-2f, 0f, 0.25f), 0, "Dynamite");
		// The shared spawner's rare resource is dynamite.
		ResourceSpawner spawner = Spawner("ResourceSpawner", null, shared(4f, 0f, 0f), dynamite);
		spawner.maxSpawnInterval = 6f;
		MakeCrate("Crate_3", shared(12f, 0f, 0.5f));

		GameObject eater = Obj("ResourceEater", null, shared(7f, 0f, 1f), typeof(BoxCollider), typeof(MeshRenderer), typeof(ResourceEater));
		// A 2 m cube 7 m ahead, its centre 1 m up.
		eater.GetComponent<BoxCollider>().size = Vector3.one * 2f;
		eater.GetComponent<MeshRenderer>().sharedMaterial = wood;
		ResourceEater eats = eater.GetComponent<ResourceEater>();
		eats.acceptAudioSource = Sound("Gulp", eater.transform, 0.6f);
		TextSetter sign = Obj("EaterSign", eater.transform, typeof(TextMesh), typeof(TextSetter)).GetComponent<TextSetter>();
		sign.transform.localPosition = new Vector3(0f, 1.5f, 0f);
		sign.text = sign.GetComponent<TextMesh>();
		sign.text.text = "Feed me!";
		// Each player's accepted resource rewrites the sign with that player's colour.
		eats.OnAcceptPlayer1.AddListener(() => sign.SetText("Black fed the eater"));
		eats.OnAcceptPlayer2.AddListener(() => sign.SetText("Red fed the eater"));

		GameObject fire = Obj("Campfire", null, shared(20f, 0f, 0.5f), typeof(Light), typeof(FireLightControl), typeof(AudioSource), typeof(AudioSourceSpatial));
		fire.GetComponent<AudioSource>().clip = Clip("FireCrackle", 4f);
		fire.GetComponent<AudioSource>().Play();
		for (int i = 0; i < 2; i++)
		{
			// i = 0 and 1 give r = -8 and 8: two machines 8 m either side of the middle, 24 m
			// ahead.
			GameObject machine = Obj("GamblingMachine_" + (i + 1), null, shared(24f, i * 16f - 8f, 0f), typeof(BoxCollider), typeof(MeshRenderer), typeof(GamblingMachine));
			// Centred 1 m up with 2 m height, the collider rests on the machine's origin.
			machine.GetComponent<BoxCollider>().center = Vector3.up;
			machine.GetComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
		}

		// The level areas: the first one around the first safes, the second (last) one around the far safes.
		LevelArea second = MakeArea("Area_GoldenGulch", shared(40f, 0f, 0f), LevelAreaName.GoldenGulch, lastSafes, null);
		// The far area is built first because this one needs it as next area; only the far one has
		// no next and so is last.
		MakeArea("Area_SierraMadre", shared(10f, 0f, 0f), LevelAreaName.SierraMadre, firstSafes, second);
		// A 60 m wide, 4 m high, 1 m thick wall of trigger 30 m ahead, between the two areas,
		// across both lanes.
		GoldrushTrigger music = Part("CompetitionMusicTrigger", null, shared(30f, 0f, 2f), new Vector3(60f, 4f, 1f), null, true).AddComponent<GoldrushTrigger>();
		music.musicStateTriggered = GameMusicState.GamePlayCompetition;

		// The secret mine beside player 1's lane, boarded up until the reveal event.
		Vector3 out1 = Flat(p1.position - mid);
		// out1 is (-1, 0, 0) for Player_1, so the mine centre is (-11, 0, 6), 8 m outside the lane
		// and 6 m ahead.
		Vector3 mine = p1.position + Flat(p1.forward) * 6f + out1 * 8f;
		mine.y = mid.y;
		// A 3 m trigger cube standing on the ground over the mine centre.
		GameObject secret = Part("SecretArea_Mine", null, mine + Vector3.up * 1.5f, Vector3.one * 3f, Material("SecretAreaGizmo"), true);
		GoldrushTrigger gold = secret.AddComponent<GoldrushTrigger>();
		gold.secretAreaTriggered = SecretAreaType.Easy;
		gold.musicStateTriggered = GameMusicState.GameplayExploration;
		gold.discoverSound = Clip("SecretDiscovered", 2f);
		secret.AddComponent<HideRenderersOnStart>();
		// The reveal object stands 5 m from the mine toward the lane, at x -6.
		RevealTimedEvent reveal = Obj("RevealEvent_Mine", null, mine - out1 * 5f, typeof(RevealTimedEvent)).GetComponent<RevealTimedEvent>();
		GameObject boards = Obj("MineBoards", reveal.transform, typeof(MeshRenderer));
		reveal.objectsToHide = new[] { boards };
		reveal.blockingRigidbodies = new Rigidbody[2];
		for (int i = 0; i < 2; i++)
		{
			// Two 1.2 m planks at heights 0.6 and 1.8 stack from 0 to 2.4 m, 3 m from the mine
			// toward the lane.
			GameObject plank = Part("Plank_" + (i + 1), null, mine - out1 * 3f + Vector3.up * (0.6f + i * 1.2f), new Vector3(4f, 1.2f, 0.3f), wood);
			// Facing out1 turns each plank's 4 m length across out1, so they form a wall between
			// the lane and the mine.
			plank.transform.rotation = Quaternion.LookRotation(out1);
			plank.AddComponent<Rigidbody>().isKinematic = true;
			reveal.blockingRigidbodies[i] = plank.GetComponent<Rigidbody>();
		}

		// The respawn volume far below the ground.
		GameObject respawn = Part("RespawnTrigger", null, shared(20f, 0f, -40f), new Vector3(400f, 10f, 400f), null, true);
		// The volume spans heights -45 to -35; its single respawn point sits 1 m ahead of mid, 0.1
		// m up.
		respawn.AddComponent<RespawnTrigger>().respawnLocations = new[] { Obj("RespawnPoint", respawn.transform, shared(1f, 0f, 0.1f), typeof(MeshRenderer), typeof(HideRenderersOnStart), typeof(UnparentOnStart)).transform };
		respawn.AddComponent<AudioSource>().clip = Clip("Respawn", 1f);

		// The vehicle: a cart looping on a Bezier curve behind the start line, with a platform to ride on.
		BezierCurve track = Obj("CartTrack", null, shared(-6f, 0f, 0f), typeof(BezierCurve)).GetComponent<BezierCurve>();
		// The curve starts and ends 6 m behind mid; its middle points reach 18 m behind and 16 m
		// to each side: (0, 0, -6), (-16, 0, -18), (16, 0, -18), (0, 0, -6) at the origin.
		Vector3[] points = { shared(-6f, 0f, 0f), shared(-18f, -16f, 0f), shared(-18f, 16f, 0f), shared(-6f, 0f, 0f) };
		track.controlPoints = new Transform[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			track.controlPoints[i] = Obj("Point_" + i, track.transform, points[i]).transform;
		}
		GameObject cart = Obj("Cart", null, points[0], typeof(BoxCollider), typeof(MeshRenderer), typeof(Rigidbody), typeof(Highlightable), typeof(AudioSource), typeof(AudioSourceSpatial), typeof(BezierFollower), typeof(BezierFollowerInteractions));
		cart.GetComponent<BoxCollider>().center = new Vector3(0f, 0.3f, 0f);
		cart.GetComponent<BoxCollider>().size = new Vector3(2f, 0.6f, 3f);
		cart.GetComponent<MeshRenderer>().sharedMaterial = Material("Cart");
		cart.GetComponent<Highlightable>().highlightRenderers = new Renderer[] { cart.GetComponent<MeshRenderer>() };
		Rigidbody cartBody = cart.GetComponent<Rigidbody>();
		// Kinematic with no gravity, so the follower alone moves the cart.
		cartBody.isKinematic = true;
		cartBody.useGravity = false;
		cart.GetComponent<AudioSource>().clip = Clip("CartLoop", 3f);
		cart.GetComponent<AudioSource>().Play();
		BezierFollower follower = cart.GetComponent<BezierFollower>();
		follower.bezierCurve = track;
		// Two keys at 1 give a constant speed factor along the curve.
		follower.speedCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
		follower.audioLoop = cart.GetComponent<AudioSource>();
		cart.GetComponent<BezierFollowerInteractions>().b = follower;
		// A trigger from 0.6 to 2.6 m over the cart, starting at the collider's top.
		GameObject ride = Part("CartPlatform", cart.transform, new Vector3(0f, 1.6f, 0f), new Vector3(2f, 2f, 3f), Material("PlatformGizmo"), true);
		// Riders inside the platform are tied to the cart's body.
		ride.AddComponent<Platform>().movingRigidbody = cartBody;

		// Ambient motion high above and around the level.
		CloudMovement clouds = Obj("Clouds", null, shared(0f, 0f, 60f), typeof(CloudMovement)).GetComponent<CloudMovement>();
		GameObject[] CloudGroup(int group)
		{
			GameObject[] c = new GameObject[2];
			for (int i = 0; i < 2; i++)
			{
				// Group g sits at g*20 - 40 ahead, so -20, 0 and 20, each with two clouds at r -15
				// and 15, 60 m up.
				c[i] = Obj("Cloud_" + group + "_" + (i + 1), clouds.transform, shared(group * 20f - 40f, i * 30f - 15f, 60f), typeof(MeshRenderer));
			}
			return c;
		}
		clouds.cloudGroup1 = CloudGroup(1);
		clouds.cloudGroup2 = CloudGroup(2);
		clouds.cloudGroup3 = CloudGroup(3);
		clouds.speed = 0.5f;
		// The cloud layer floats 80 m up and the sky camera 30 m behind and 25 m up.
		CloudsControl layer = Obj("CloudLayer", null, shared(0f, 0f, 80f), typeof(MeshRenderer), typeof(CloudsControl)).GetComponent<CloudsControl>();
		layer.cloudsMoveSpeed_x = 1f;
		layer.cloudsMoveSpeed_z = 0.5f;
		CameraControl drift = Obj("SkyCamera", null, shared(-30f, 0f, 25f), typeof(Camera), typeof(CameraControl)).GetComponent<CameraControl>();
		drift.cameraMoveSpeed_x = 0.5f;
		drift.cameraMoveSpeed_z = 0.2f;
		SunControl sun = Obj("Sun", null, shared(0f, 0f, 100f), typeof(Light), typeof(SunControl)).GetComponent<SunControl>();
		sun.transform.rotation = Quaternion.Euler(50f, -30f, 0f);
		sun.sunRotationSpeed_x = 0.2f;
		sun.sunRotationSpeed_y = 0.5f;
		// The disc sits 100 m along the sun's local -z.
		Obj("SunDisc", sun.transform, typeof(MeshRenderer)).transform.localPosition = new Vector3(0f, 0f, -100f);
		GameObject windmill = Obj("Windmill", null, shared(30f, 20f, 0f), typeof(BoxCollider), typeof(MeshRenderer));
		// Centred 4 m up with 8 m height, the mill's collider spans 0 to 8 m.
		windmill.GetComponent<BoxCollider>().center = new Vector3(0f, 4f, 0f);
		windmill.GetComponent<BoxCollider>().size = new Vector3(2f, 8f, 2f);
		// The blades' hub is at 8 m, the top of the mill.
		MovingObject blades = Obj("Blades", windmill.transform, shared(30f, 20f, 8f), typeof(MeshRenderer), typeof(MovingObject)).GetComponent<MovingObject>();
		blades.rotation = new Vector3(0f, 0f, 2f);
		Obj("BladeTip", blades.transform, typeof(MeshRenderer)).transform.localPosition = new Vector3(0f, 4f, 0f);
		// Built under the windmill, 3 m closer to the middle and 2 m nearer the start.
		GameObject tumbleweed = Obj("Tumbleweed", windmill.transform, shared(28f, 17f, 0.3f), typeof(SphereCollider), typeof(Rigidbody), typeof(AddForceOnStart), typeof(UnparentOnStart));
		tumbleweed.GetComponent<SphereCollider>().radius = 0.3f;
		// Facing -right turns the tumbleweed toward the lanes.
		tumbleweed.transform.rotation = Quaternion.LookRotation(-right);
		tumbleweed.GetComponent<AddForceOnStart>().force = 3f;

		// The cursor lock for mouse play, and the recorders of the session: heatmap (loaded back from this session's
		// file) and metrics.
		Obj("CursorLocker", null, typeof(CursorLocker));
		// The name holds month, day, hour and minute but no year or seconds, so builds within the
		// same minute share one file name.
		Obj("Heatmap", null, typeof(Heatmap)).GetComponent<Heatmap>().inputPath = "Goldrush_Heatmap_" + DateTime.Now.ToString("MM_dd-HH_mm") + ".txt";
		Obj("Metrics", null, typeof(Metrics));
	}

	static LevelArea MakeArea(string name, Vector3 position, LevelAreaName areaName, Safe[] safes, LevelArea next)
	{
		// An axis-aligned 30 by 10 by 24 m trigger: for players facing +z the first area spans z
		// -2 to 22 around the first safes and the second 28 to 52 around the far ones.
		GameObject go = Obj(name, null, position, typeof(BoxCollider), typeof(LevelArea), typeof(HideCollidersOnStart));
		// Layer 2 keeps the area out of default raycasts.
		go.layer = 2;
		go.GetComponent<BoxCollider>().isTrigger = true;
		go.GetComponent<BoxCollider>().size = new Vector3(30f, 10f, 24f);
		LevelArea area = go.GetComponent<LevelArea>();
		area.areaName = areaName;
		// Every area gets 60 s rounds.
		area.roundSeconds = 60f;
		area.safes = safes;
		area.nextArea = next;
		area.isLastArea = next == null;
		return area;
	}

	static Vector3 Flat(Vector3 v)
	{
		v.y = 0f;
		// Vectors shorter than 0.001 m after flattening, such as a zero or vertical one, fall back
		// to world forward.
		return v.sqrMagnitude > 1e-6f ? v.normalized : Vector3.forward;
	}

	static float GroundBelow(Vector3 p)
	{
		RaycastHit hit;
		// Starting 0.5 m up lets a point on the surface still hit it, and a ray does not hit a
		// collider it starts in, such as the player's capsule; it reaches 20 m down, and a miss
		// keeps p.y.
		return Physics.Raycast(p + Vector3.up * 0.5f, Vector3.down, out hit, 20f) ? hit.point.y : p.y;
	}
}
