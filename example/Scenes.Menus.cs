// The scenes around the level: menu, round settings, the two intros, the loading screen, the win scene and the credits.
using System.Collections.Generic;
using TrelloAPI;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
	static void MenuScene()
	{
		Canvas canvas = Canvas("MenuCanvas");
		FadeCamera("Main Camera", canvas.transform);
		// MenuNavigation lives on the canvas and receives the join buttons and two lists: the main
		// panel to hide and the next panel to show.
		MenuNavigation nav = canvas.gameObject.AddComponent<MenuNavigation>();
		GameObject main = Ui("MainPanel", canvas.transform);
		Label("Title", main.transform, "Prospectors");
		nav.P1Button = JoinButton(main.transform, 1, new Color(0.2f, 0.2f, 0.2f), nav);
		nav.P2Button = JoinButton(main.transform, 2, new Color(0.6f, 0.1f, 0.1f), nav);
		GameObject next = Ui("NextPanel", canvas.transform);
		// The Play button also gets a HighlightSprite aimed at its own Image.
		HighlightSprite highlight = SoundButton("PlayButton", next.transform, "Play", () => GameMaster.SwitchScene("RoundSettings")).gameObject.AddComponent<HighlightSprite>();
		highlight.imageToHighlight = highlight.GetComponent<Image>();
		SoundButton("StoryButton", next.transform, "Story", () => GameMaster.SwitchScene("NarrativeIntroScene"));
		SoundButton("CreditsButton", next.transform, "Credits", () => GameMaster.SwitchScene("CreditsScene"));
		// The next panel starts inactive while the main panel shows.
		next.SetActive(false);
		nav.DeactivateObjects = new List<GameObject> { main };
		nav.ActivateObjects = new List<GameObject> { next };
	}

	static void RoundSettings()
	{
		Canvas faderCanvas = Canvas("FaderCanvas");
		FadeCamera("Main Camera", faderCanvas.transform);
		RoundSettingsMaster rsm = Obj("RoundSettingsMaster", null, typeof(RoundSettingsMaster)).GetComponent<RoundSettingsMaster>();
		rsm.silence = Snapshot("Silence");
		// The two views stand 30 m apart along x at the same height and depth; the master receives
		// both along with their canvases.
		rsm.mapSettingsTransform = Obj("MapSettingsView", null, new Vector3(0f, 2f, -10f)).transform;
		rsm.playerSettingsTransform = Obj("PlayerSettingsView", null, new Vector3(30f, 2f, -10f)).transform;

		Transform map = Canvas("MapSettingsCanvas").transform;
		rsm.mapSettingsCanvas = map.gameObject;
		Label("Title", map, "Map settings");
		// Normal speed is the first selectable of the map page.
		rsm.firstMapSelectable = SoundButton("NormalSpeedButton", map, "Normal speed", () => rsm.SetDoubleSpeed(false));
		SoundButton("DoubleSpeedButton", map, "Double speed", () => rsm.SetDoubleSpeed(true));
		SoundButton("MagneticOffButton", map, "Magnetic off", () => rsm.SetMagnetic(false));
		SoundButton("MagneticOnButton", map, "Magnetic on", () => rsm.SetMagnetic(true));
		SoundButton("GamblingOffButton", map, "Gambling off", () => rsm.SetGambling(false));
		SoundButton("GamblingOnButton", map, "Gambling on", () => rsm.SetGambling(true));
		// These prompt names appear on both canvases, so Find needs a path such as
		// "PlayerSettingsCanvas/RedReturn" to reach the second.
		rsm.blackContinueMap = Prompt("BlackContinue", map);
		rsm.redContinueMap = Prompt("RedContinue", map);
		rsm.blackReturnMap = Prompt("BlackReturn", map);
		rsm.redReturnMap = Prompt("RedReturn", map);

		Transform players = Canvas("PlayerSettingsCanvas").transform;
		rsm.playerSettingsCanvas = players.gameObject;
		Label("Title", players, "Player settings");
		for (int d = 0; d < 4; d++)
		{
			// Copied because a for loop's variable is shared by every closure made in it; without
			// the copy all eight buttons would pass 4.
			int difficulty = d;
			Button b = SoundButton("BlackDifficulty" + d, players, "Black difficulty " + d, () => rsm.SetPlayer1Difficulty(difficulty));
			SoundButton("RedDifficulty" + d, players, "Red difficulty " + d, () => rsm.SetPlayer2Difficulty(difficulty));
			if (d == 0)
			{
				// Black difficulty 0 is the first selectable of the player page.
				rsm.firstPlayerSelectable = b;
			}
		}
		rsm.blackContinuePlayer = Prompt("BlackContinue", players);
		rsm.redContinuePlayer = Prompt("RedContinue", players);
		rsm.blackReturnPlayer = Prompt("BlackReturn", players);
		rsm.redReturnPlayer = Prompt("RedReturn", players);
	}

	static void InformativeIntroScene()
	{
		Transform black = Canvas("BlackCanvas").transform;
		Transform red = Canvas("RedCanvas").transform;
		// The main camera fades the black canvas and its secondary image fades the red one.
		CameraFadein fader = FadeCamera("Main Camera", black);
		fader.faderSecondaryImg = Fader(red);
		InformativeIntroMaster iim = Obj("InformativeIntroMaster", null, typeof(InformativeIntroMaster)).GetComponent<InformativeIntroMaster>();
		iim.newGameScene = "Level";
		iim.silence = Snapshot("Silence");
		iim.continueTextBlack = Label("SubmitHint", black);
		iim.continueTextRed = Label("SubmitHint", red);
		// Each block holds two objects, index 0 on the black canvas and 1 on the red; with null
		// text both are images whose sprite has the block's name.
		iim.fireplace = InfoBlock("Fireplace", black, red, null);
		iim.narrative1 = InfoBlock("Narrative1", black, red, "Two prospectors heard of gold in the hills.");
		iim.narrative2 = InfoBlock("Narrative2", black, red, "Whoever fills their safe with the most wins the area.");
		iim.arrow1 = InfoBlock("Arrow1", black, red, null);
		iim.arrow2 = InfoBlock("Arrow2", black, red, null);
		iim.arrow3 = InfoBlock("Arrow3", black, red, null);
		iim.thrownGold = InfoBlock("ThrownGold", black, red, null);
		iim.continue_black = Prompt("ContinueBlack", black);
		iim.continue_red = Prompt("ContinueRed", red);
		// Prompt returns the Text, so its parent Picture is the object listed here.
		iim.continueObjects = new[] { iim.continue_black.transform.parent.gameObject, iim.continue_red.transform.parent.gameObject };
		// The door sound object is built inactive.
		Sound("DoorSound", Obj("DoorAudio", null).transform, 3f).gameObject.SetActive(false);
		Door("DoorRed");
		Door("DoorBlack");
	}

	static void NarrativeIntroScene()
	{
		Canvas canvas = Canvas("NarrativeCanvas");
		FadeCamera("Main Camera", canvas.transform).gameObject.AddComponent<CursorLocker>();
		NarrativeIntroMaster nim = Obj("NarrativeIntroMaster", null, typeof(NarrativeIntroMaster)).GetComponent<NarrativeIntroMaster>();
		nim.newGameScene = "Level";
		nim.silence = Snapshot("Silence");
		// Index 0 is the black prompt, 1 the red.
		nim.continueTexts = new[] { Label("ContinueBlack", canvas.transform, "Space = start"), Label("ContinueRed", canvas.transform, "A = start") };
		TextSetter story = Obj("StoryText", null, new Vector3(0f, 2f, 5f), typeof(TextMesh), typeof(TextSetter)).GetComponent<TextSetter>();
		// The TextSetter's text field points at its own TextMesh.
		story.text = story.GetComponent<TextMesh>();
	}

	static void LoadingScene()
	{
		Canvas canvas = Canvas("LoadingCanvas");
		LoadingScreenMaster lsm = canvas.gameObject.AddComponent<LoadingScreenMaster>();
		Label("Title", canvas.transform, "Loading...");
		lsm.loadingBar = Picture("LoadingBar", canvas.transform);
		lsm.loadingBar.sprite = Sprite("LoadingBar");
		// Not tagged MainCamera; its fade lasts 0.5.
		lsm.fader = FadeCamera("LoadingCamera", canvas.transform, false);
		lsm.fader.fadeDuration = 0.5f;
		lsm.loadingSound = Sound("LoadingSound", canvas.transform, 30f);
		// The four instrument sources hang under the canvas next to the loading sound.
		lsm.instruments = new[] { Sound("Banjo", canvas.transform), Sound("Harmonica", canvas.transform), Sound("Washboard", canvas.transform), Sound("Jug", canvas.transform) };
	}

	static void WinScene()
	{
		WinMaster wm = Obj("WinMaster", null, typeof(WinMaster)).GetComponent<WinMaster>();
		wm.canvas_black = Canvas("Canvas1");
		wm.canvas_red = Canvas("Canvas2");
		// Neither win camera is tagged MainCamera.
		wm.cam_black = FadeCamera("Camera1", wm.canvas_black.transform, false).GetComponent<Camera>();
		wm.cam_red = FadeCamera("Camera2", wm.canvas_red.transform, false).GetComponent<Camera>();
		wm.winnerTextP1 = Label("WinnerText", wm.canvas_black.transform);
		wm.winnerTextP2 = Label("WinnerText", wm.canvas_red.transform);
		// The stored buttons are the Pictures around the prompt texts.
		wm.blackButton = Prompt("BlackContinue", wm.canvas_black.transform).transform.parent.gameObject;
		wm.redButton = Prompt("RedContinue", wm.canvas_red.transform).transform.parent.gameObject;
		// The prospectors stand 2 m either side of the centre line, 5 m ahead.
		wm.p1Animator = Prospector("BlackProspector", new Vector3(-2f, 0f, 5f));
		wm.p2Animator = Prospector("RedProspector", new Vector3(2f, 0f, 5f));

		TrelloEmailReporter reporter = Obj("FeedbackReporter", null, typeof(TrelloEmailReporter)).GetComponent<TrelloEmailReporter>();
		reporter.currentBoard = "Playtest";
		reporter.currentList = "Feedback";
		// The reporter shows this label itself; the button calls CreateCard with no other step.
		reporter.feedbackReportObj = Label("FeedbackSent", wm.canvas_black.transform, "Thanks! Your feedback report was sent.").gameObject;
		Button("SendReportButton", wm.canvas_black.transform, "Send feedback report", reporter.CreateCard);
	}

	static void CreditsScene()
	{
		Canvas canvas = Canvas("CreditsCanvas");
		FadeCamera("Main Camera", canvas.transform);
		CreditsMovement credits = Ui("Credits", canvas.transform, typeof(CreditsMovement)).GetComponent<CreditsMovement>();
		// The credits keep the silence and normal snapshots alongside their scroll speed.
		credits.speed = 60f;
		credits.silence = Snapshot("Silence");
		credits.normal = Snapshot("Normal");
		Label("Lines", credits.transform, "A two-player game of prospectors\n\nThanks for playing!");
		credits.p1InfoText = Label("BlackInfo", canvas.transform);
		credits.p2InfoText = Label("RedInfo", canvas.transform);
	}

	static AudioMixerSnapshot Snapshot(string name)
	{
		// Every call makes a new snapshot, so two scenes' "Silence" are separate objects sharing a
		// name.
		return new AudioMixerSnapshot { name = name };
	}

	static Image Fader(Transform canvas)
	{
		Image fader = Picture("Fader", canvas);
		fader.color = Color.black;
		return fader;
	}

	static CameraFadein FadeCamera(string name, Transform faderCanvas, bool mainCamera = true)
	{
		// Each fade camera stands at (0, 2, -10) and brings its own black Fader on the canvas it
		// is given.
		GameObject cam = Obj(name, null, new Vector3(0f, 2f, -10f), typeof(Camera), typeof(CameraFadein));
		if (mainCamera)
		{
			// Tagged only when mainCamera is true; the loading and win cameras pass false.
			cam.tag = "MainCamera";
		}
		CameraFadein fadein = cam.GetComponent<CameraFadein>();
		fadein.faderImg = Fader(faderCanvas);
		return fadein;
	}

	static Text Prompt(string name, Transform parent)
	{
		// Returns the Text, not the Picture around it.
		return Label("Text", Picture(name, parent).transform);
	}

	static Button SoundButton(string name, Transform parent, string label, UnityAction onClick)
	{
		Button b = Button(name, parent, label, onClick);
		// Every button gets its own click and select clips.
		ButtonSound sound = b.gameObject.AddComponent<ButtonSound>();
		sound.buttonClick = Clip("ButtonClick", 0.2f);
		sound.buttonSelect = Clip("ButtonSelect", 0.2f);
		return b;
	}

	static ButtonAnimation JoinButton(Transform parent, int player, Color idle, MenuNavigation nav)
	{
		// The lambda captures this call's player, so each join button confirms its own number.
		Button b = SoundButton("P" + player + "Button", parent, "Player " + player + ": join", () => nav.playerConfirmed(player));
		// Only the normal colour is set; the block's other fields keep their default values.
		b.colors = new ColorBlock { normalColor = idle };
		ButtonAnimation anim = b.gameObject.AddComponent<ButtonAnimation>();
		anim.PlayerNumber = player;
		return anim;
	}

	static GameObject[] InfoBlock(string name, Transform black, Transform red, string text)
	{
		// Index 0 is built on the black canvas, 1 on the red.
		return new[] { InfoPart(name, black, text), InfoPart(name, red, text) };
	}

	static GameObject InfoPart(string name, Transform canvas, string text)
	{
		if (text != null)
		{
			return Label(name, canvas, text).gameObject;
		}
		Image image = Picture(name, canvas);
		image.sprite = Sprite(name);
		return image.gameObject;
	}

	static void Door(string name)
	{
		Animator door = Obj(name, null, typeof(Animator)).GetComponent<Animator>();
		// Put in its Open state and then disabled, so it does not advance.
		door.Play("Open");
		door.enabled = false;
	}

	static Animator Prospector(string name, Vector3 position)
	{
		Animator animator = Obj(name, null, position, typeof(Animator)).GetComponent<Animator>();
		// Each prospector starts in its Idle state.
		animator.Play("Idle");
		return animator;
	}
}
