// The Level scene: SceneMaster with both players' canvases and widgets, the two players with every character
// component and its children, and the ground: a sand floor and, left of Player_1, a wooden deck one metre high (footsteps
// change on it; jumping off it lands hard).
// The world (safes, resources, areas...) is built by LevelWorld in Scenes.World.cs from the fields below.
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static partial class Scenes
{
	/// <summary>
	/// Assigned by Level before LevelWorld runs, which places the whole world relative to these two
	/// objects.
	/// </summary>
	internal static GameObject levelPlayer1, levelPlayer2;

	static void Level()
	{
		// SceneMaster and both UIs come before the players, because LevelPlayer receives faderPC
		// and faderController, which LevelUi fills.
		SceneMaster sm = Obj("SceneMaster", null, typeof(SceneMaster)).GetComponent<SceneMaster>();
		sm.winAudio = Sound("WinAudio", sm.transform, 5f);
		Transform prefabs = Obj("PlayerPrefabs", null).transform;
		// The inactive holder keeps every template beneath it inactive in the hierarchy, so none
		// of them runs in the scene.
		prefabs.gameObject.SetActive(false);
		sm.resourceUIPrefab = ResourceSlotPrefab(prefabs);
		LevelUi(sm, "PC");
		LevelUi(sm, "Controller");

		Material sand = Material("Sand"), wood = Material("Wood");
		// Ground spans y -1 to 0, so its top is height 0; Boardwalk spans y 0 to 1 and x -16 to
		// -6, its edge 3 m left of Player_1 at x -3.
		LevelGround("Ground", new Vector3(0f, -0.5f, 0f), new Vector3(200f, 1f, 200f), sand);
		LevelGround("Boardwalk", new Vector3(-11f, 0.5f, -1f), new Vector3(10f, 1f, 6f), wood);
		// steps[0] is the default step particle and steps[1], steps[2] belong to surfaces[0],
		// surfaces[1]; hits lines up with surfaces index for index, which is how LevelPlayer reads
		// them.
		GameObject[] steps = { Obj("StepDust", prefabs, typeof(ParticleSystem)), Obj("StepSand", prefabs, typeof(ParticleSystem)), Obj("StepWood", prefabs, typeof(ParticleSystem)) };
		ParticleSystem[] hits = { Obj("HitSand", prefabs, typeof(ParticleSystem)).GetComponent<ParticleSystem>(), Obj("HitWood", prefabs, typeof(ParticleSystem)).GetComponent<ParticleSystem>() };
		Material[] surfaces = { sand, wood };

		// Player_1 is input id 0 with the PC fader and Player_2 id 1 with the Controller fader;
		// both share the material, step and hit arrays.
		sm.player1 = levelPlayer1 = LevelPlayer("Player_1", 0, new Vector3(-3f, 0f, 0f), sm.faderPC, surfaces, steps, hits);
		sm.player2 = levelPlayer2 = LevelPlayer("Player_2", 1, new Vector3(3f, 0f, 0f), sm.faderController, surfaces, steps, hits);
		// Runs last, as it reads the players' positions and the ground colliders built above.
		LevelWorld();
	}

	static GameObject ResourceSlotPrefab(Transform prefabs)
	{
		// Built under the inactive holder and handed to SceneMaster as a template; its fields
		// point at its own children, the interaction text at the Text inside Interaction.
		GameObject slot = Ui("ResourceSlot", prefabs, typeof(Image), typeof(ResourceUIObject));
		ResourceUIObject u = slot.GetComponent<ResourceUIObject>();
		u.backgroundImage = slot.GetComponent<Image>();
		u.thumbnailImage = Picture("Thumbnail", slot.transform);
		u.nameText = Label("Name", slot.transform);
		u.interactionText = Label("Text", Ui("Interaction", slot.transform).transform);
		return slot;
	}

	// One player's canvas and widgets; side is the suffix of SceneMaster's fields ("PC" for player 0, "Controller" for player 1).
	static void LevelUi(SceneMaster sm, string side)
	{
		bool pc = side == "PC";
		// The field name is the argument plus side, so "fader" on the PC side sets faderPC; a name
		// SceneMaster lacks makes GetField return null and this call throw.
		Action<string, object> set = (field, value) => typeof(SceneMaster).GetField(field + side).SetValue(sm, value);
		// Canvas1 holds the PC side, Canvas2 the Controller side.
		Canvas canvas = Canvas(pc ? "Canvas1" : "Canvas2");
		Transform c = canvas.transform;
		GameObject controls = Ui("ControlsInfo" + side, c);
		Label("Text", controls.transform);
		// rightInfoText receives the Text child, while controlsInfoText below receives the
		// ControlsInfo panel itself.
		GameObject right = Label("Text", Ui("RightInfo" + side, c).transform).gameObject;
		GameObject resources = Ui("Resources" + side, c);
		Ui("Slots", resources.transform);
		GameObject help = Ui("HelpPanel" + side, c);
		Label("Text", help.transform);
		// The sprint bar field receives the Fill image's object, not the SprintBar panel.
		Image sprintFill = Picture("Fill", Ui("SprintBar" + side, c).transform);
		GameObject breath = Label("OutOfBreath" + side, c, "Out of breath!").gameObject;

		DollarsUI dollars = Ui("Dollars" + side, c, typeof(DollarsUI)).GetComponent<DollarsUI>();
		// The PC side shows PlayerID.Black's dollars, the Controller side PlayerID.Red's.
		dollars.player = pc ? PlayerID.Black : PlayerID.Red;
		dollars.dollarsText = Label("Text", dollars.transform, "$0");

		Newspaper np = Ui("Newspaper" + side, c, typeof(Newspaper)).GetComponent<Newspaper>();
		Transform page = Ui("Page", np.transform).transform;
		// Page is the template; every text and image below is one of its children.
		np.newspaperTemplate = page.gameObject;
		np.heading = Label("Heading", page);
		np.subHeading = Label("SubHeading", page);
		np.playerText = Label("PlayerText", page);
		np.playerCitation = Label("PlayerCitation", page);
		np.continueText = Label("ContinueText", page);
		np.areaImage = Picture("AreaImage", page);
		np.playerImage = Picture("PlayerImage", page);
		np.desertSprite = Sprite("Newspaper_Desert");
		np.mountainSprite = Sprite("Newspaper_Mountain");
		np.playerLost = Sprite("Newspaper_Lost");
		np.playerWon = Sprite("Newspaper_Won");

		SummaryPanel summary = Ui("Summary" + side, c, typeof(SummaryPanel)).GetComponent<SummaryPanel>();
		summary.summaryText = Label("Text", summary.transform);
		// The summary starts inactive.
		summary.gameObject.SetActive(false);

		Image fader = Picture("Fader" + side, c);
		// Opaque black, so it covers this player's canvas while its alpha stays at 1.
		fader.color = Color.black;

		// These fields are named by player number rather than side, so they are set directly
		// instead of through set.
		if (pc)
		{
			sm.pcCanvas = canvas;
			sm.player1DollarsUI = dollars;
		}
		else
		{
			sm.controllerCanvas = canvas;
			sm.player2DollarsUI = dollars;
		}
		set("controlsInfoText", controls);
		set("rightInfoText", right);
		set("resourcesPanel", resources);
		set("helpPanel", help);
		set("sprintBar", sprintFill.gameObject);
		set("sprintOutOfBreath", breath);
		set("newspaper", np);
		set("summary", summary);
		set("shuffleText", Label("ShuffleText" + side, c));
		set("shuffleImage", Picture("ShuffleImage" + side, c));
		set("fader", fader);
	}

	static void LevelGround(string name, Vector3 position, Vector3 size, Material material)
	{
		GameObject g = Obj(name, null, position, typeof(BoxCollider), typeof(MeshRenderer));
		// The collider and mesh keep unit size and take their extent from the scale, e.g. 200 by 1
		// by 200 for Ground.
		g.transform.localScale = size;
		// sharedMaterial keeps the very Material object passed in, which the surface tables and
		// LevelWorld's material list compare against.
		g.GetComponent<MeshRenderer>().sharedMaterial = material;
	}

	static AudioClip[] LevelClips(string name, int count)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++)
		{
			// Names count from 1: "Hit" with count 1 gives "Hit_1", "Step" with 2 gives "Step_1"
			// and "Step_2".
			clips[i] = Clip(name + "_" + (i + 1), 0.4f);
		}
		return clips;
	}

	static AudioSource LevelSource(string name, Transform parent)
	{
		return Obj(name, parent, typeof(AudioSource)).GetComponent<AudioSource>();
	}

	static GameObject LevelPlayer(string name, int id, Vector3 position, Image fader, Material[] surfaces, GameObject[] steps, ParticleSystem[] hits)
	{
		GameObject p = Obj(name, null, position, typeof(CharacterController), typeof(CharacterInput), typeof(CharacterMotor),
			typeof(Character.CharacterAnimations), typeof(CharacterCamera), typeof(CharacterAudio), typeof(CharacterFX),
			typeof(CharacterCollision), typeof(CharacterResources), typeof(CharacterToCharacterInteractions), typeof(CharacterUI),
			typeof(CharacterExperiences), typeof(CharacterUpgrades), typeof(CharacterDifficulty), typeof(CharacterArrow), typeof(PlayerOutfit));
		Transform t = p.transform;
		CharacterController cc = p.GetComponent<CharacterController>();
		// A 2 m capsule centred 1 m up reaches from the origin to 2 m, so the object's origin
		// rests on the ground.
		cc.center = new Vector3(0f, 1f, 0f);
		cc.height = 2f;
		cc.radius = 0.5f;
		// Selects which input player drives this character; Level passes 0 for Player_1 and 1 for
		// Player_2.
		p.GetComponent<CharacterInput>().playerId = id;
		p.GetComponent<Animator>().Play("Idle");
		p.GetComponent<Character.CharacterAnimations>().idleVariations = 3;

		GameObject camObj = Obj("Camera" + (id + 1), t, typeof(Camera), typeof(CameraFadein), typeof(VignetteAndChromaticAberration));
		// The camera sits 2.5 m up and 4.5 m behind, pitched 12 degrees down.
		camObj.transform.localPosition = new Vector3(0f, 2.5f, -4.5f);
		camObj.transform.localEulerAngles = new Vector3(12f, 0f, 0f);
		// Each player's camera fades through that player's own fader image.
		camObj.GetComponent<CameraFadein>().faderImg = fader;
		p.GetComponent<CharacterMotor>().playerCamera = camObj.GetComponent<Camera>();

		CharacterAudio ca = p.GetComponent<CharacterAudio>();
		ca.airWindAudioSource = LevelSource("WindAudio", t);
		ca.airWindAudioClip = Clip("Wind", 4f);
		ca.dropAudioSource = Sound("DropAudio", t);
		ca.walkAudioSource = LevelSource("WalkAudio", t);
		ca.runAudioSource = LevelSource("RunAudio", t);
		ca.jumpAudioSource = LevelSource("JumpAudio", t);
		ca.landAudioSource = LevelSource("LandAudio", t);
		ca.hitAudioSource = LevelSource("HitAudio", t);
		ca.breatheAudioSource = Sound("BreatheAudio", t, 2f);
		ca.defaultWalkAudioClips = LevelClips("Step", 2);
		ca.defaultRunAudioClips = LevelClips("Run", 2);
		ca.defaultJumpAudioClips = LevelClips("Jump", 1);
		ca.defaultLandAudioClips = LevelClips("Land", 1);
		ca.defaultHitAudioClips = LevelClips("Hit", 1);
		// Both tables get one entry per surface, filled in the loop, so entry i of each describes
		// surfaces[i].
		ca.materialSoundAndParticleData = new MaterialWithSounds[surfaces.Length];
		CharacterFX fx = p.GetComponent<CharacterFX>();
		fx.materialToParticleList = new MaterialWithParticles[surfaces.Length];
		for (int i = 0; i < surfaces.Length; i++)
		{
			string s = surfaces[i].name;
			// Clip names carry the surface material's name, with three walk and run clips and one
			// jump, land and hit clip per surface.
			ca.materialSoundAndParticleData[i] = new MaterialWithSounds { materials = new[] { surfaces[i] }, walkAudioClips = LevelClips("Step_" + s, 3),
				runAudioClips = LevelClips("Run_" + s, 3), jumpAudioClips = LevelClips("Jump_" + s, 1), landAudioClips = LevelClips("Land_" + s, 1), hitAudioClips = LevelClips("Hit_" + s, 1) };
			// steps is read one place further on because steps[0] is the default step particle set
			// below.
			fx.materialToParticleList[i] = new MaterialWithParticles { materials = new[] { surfaces[i] }, stepParticle = steps[i + 1], hitParticle = hits[i] };
		}
		// A particle child of this player, apart from the shared templates.
		fx.stepParticleInstance = Obj("StepParticles", t, typeof(ParticleSystem));
		fx.defaultStepParticle = steps[0];
		fx.startledParticle = Obj("StartledParticles", t, typeof(ParticleSystem));
		// 2.2 m up, just above the 2 m capsule.
		fx.startledParticle.transform.localPosition = new Vector3(0f, 2.2f, 0f);
		fx.vignette = camObj.GetComponent<VignetteAndChromaticAberration>();

		CharacterResources cr = p.GetComponent<CharacterResources>();
		cr.collectAudioSource = LevelSource("CollectAudio", t);
		cr.throwAudioSource = LevelSource("ThrowAudio", t);
		cr.shuffleAudioSource = Sound("ShuffleAudio", t, 0.3f);
		cr.overEncumberedAudioSource = Sound("OverEncumberedAudio", t, 0.5f);
		// Kept in no field here; it sits 1 m up, 0.5 m right and 0.1 m ahead.
		Obj("HoldPoint", t, typeof(LineRenderer)).transform.localPosition = new Vector3(0.5f, 1f, 0.1f);

		CharacterToCharacterInteractions cti = p.GetComponent<CharacterToCharacterInteractions>();
		cti.lockedAudioSource = Sound("LockedAudio", t, 0.5f);
		cti.highlightHalo = Obj("Halo", t, typeof(Light)).GetComponent<Light>();
		// 1 m up, the capsule's centre.
		cti.highlightHalo.transform.localPosition = new Vector3(0f, 1f, 0f);

		p.GetComponent<CharacterUI>().helpAudio = Sound("HelpAudio", t, 0.5f);

		CharacterArrow arrow = p.GetComponent<CharacterArrow>();
		arrow.arrowObj = Obj("Arrow", t, typeof(MeshRenderer));
		arrow.arrowObj.transform.localPosition = new Vector3(0f, 3f, 0f);
		arrow.arrowTxt = Obj("ArrowText", t, typeof(TextMesh));
		// The label floats 0.6 m above the arrow.
		arrow.arrowTxt.transform.localPosition = new Vector3(0f, 3.6f, 0f);
		arrow.arrowTxt.GetComponent<TextMesh>().text = "Next area";

		PlayerOutfit outfit = p.GetComponent<PlayerOutfit>();
		outfit.robe = Obj("Robe", t, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
		// Every player receives both robe materials.
		outfit.robe1Material = Material("Robe_Black");
		outfit.robe2Material = Material("Robe_Red");
		return p;
	}
}
