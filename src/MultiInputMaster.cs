/*
 * A singleton that hands Rewired input devices to two players and turns their control maps into
 * button-prompt strings for whichever menu or game scene is loaded. A scene load, a controller
 * connect or a disconnect each schedule AssignDefaultPlayers after 0.3 s and SetAllUIInfos after
 * 0.5 s, so the prompts are read from the assignment just made. SetAllUIInfos fills the string
 * fields from the maps, writes them into each scene master that exists and then raises OnChanged.
 * Player 1 always gets keyboard and mouse, and joysticks go to player 2 first.
 */
using UnityEngine;
using Rewired;
using UnityEngine.UI;
using System;

public class MultiInputMaster : MonoBehaviour {

	public InputMapType defaultMapType;
    public bool assignedCustomControls = false;

    // infoTexts that are shown in the scenes
	[HideInInspector] public string controlsInfo_P1;
	[HideInInspector] public string controlsInfo_P2;
	[HideInInspector] public string primaryInteract_P1;
	[HideInInspector] public string primaryInteract_P2;
	[HideInInspector] public string secondaryInteract_P1;
	[HideInInspector] public string secondaryInteract_P2;
	[HideInInspector] public string continue_P1;
	[HideInInspector] public string continue_P2;
	[HideInInspector] public string cancel_P1;
	[HideInInspector] public string cancel_P2;
	[HideInInspector] public string rightInfoText_black;
	[HideInInspector] public string rightInfoText_red;
	[HideInInspector] public string sprint_black;
	[HideInInspector] public string sprint_red;

	[HideInInspector] public string jumpP1;
	[HideInInspector] public string sprintP1;
	[HideInInspector] public string movementP1;
	[HideInInspector] public string jumpP2;
	[HideInInspector] public string sprintP2;
	[HideInInspector] public string movementP2;
	[HideInInspector] public string shuffleP1;
	[HideInInspector] public string shuffleP2;
	[HideInInspector] public string startP1;
	[HideInInspector] public string startP2;

	/// <summary>
	/// Rewired players 0 and 1, fetched in Awake; every later method relies on both.
	/// </summary>
	private Player p1;
	private Player p2;

	public static MultiInputMaster Instance;
	public delegate void InputMapAction();
	/// <summary>
	/// Raised last in SetAllUIInfos, after all prompt strings and scene texts have been updated.
	/// </summary>
	public static event InputMapAction OnChanged;


	void Awake ()
	{
		CreateSingleton();
		p1 = ReInput.players.GetPlayer(0);
		p2 = ReInput.players.GetPlayer(1);
	}

	void Start()
    {
        // The handler ignores its scene name, so passing an empty string gives the first scene the
        // same setup as later loads.
        GameMaster_OnSceneFinishedLoading(string.Empty);
    }

    private void AssignDefaultPlayers()
    {
        Debug.Log("<color=cyan>Assigning default controls.</color>");

        // Every map is switched off first so that only the maps enabled below remain active.
        DisableMapsForAllPlayers();

        AssignKeyboardToPlayer(p1);

        int controllersConnected = ReInput.controllers.joystickCount;
        // Three or more joysticks are treated as two, which also keeps the Joysticks index below
        // within range.
        controllersConnected = Mathf.Clamp(controllersConnected, 0, 2);

        // With one joystick, it goes to player 2 and player 1 stays on keyboard; with two,
        // joystick 0 goes to player 2 and joystick 1 to player 1, whose keyboard maps also stay
        // on; with none, only a message is shown and player 2 has no enabled maps.
        switch (controllersConnected)
        {
            case 0:
                if (MultiScreenMaster.instance != null)
                {
                    MultiScreenMaster.instance.ShowControllerMessage(ControllerMessageType.NotEnoughControllers);
                }
                break;
            case 1:
                AssignJoystickToPlayer(0, p2);
                break;
            case 2:
                AssignJoystickToPlayer(0, p2);
                AssignJoystickToPlayer(1, p1);
                break;
        }

        // Format slot 0 is the total joystick count, slots 1 and 2 the per-player counts.
        Debug.Log(string.Format("<color=cyan>Player 1 joysticks:<b>{1}</b> , Player 2 joysticks:<b>{2}</b>. (Total:{0})  </color>", ReInput.controllers.joystickCount, ReInput.players.GetPlayer(0).controllers.joystickCount, ReInput.players.GetPlayer(1).controllers.joystickCount));
    }

    public void CustomInputsAssigned()
    {
        assignedCustomControls = true;
        // Turns the joystick maps of both players back on once custom assignments are in place.
        p1.controllers.maps.SetAllMapsEnabled(true, ControllerType.Joystick);
        p2.controllers.maps.SetAllMapsEnabled(true, ControllerType.Joystick);

    }

    void GameMaster_OnSceneFinishedLoading(string sceneN)
    {
		CharacterInput[] characterInputs = FindObjectsOfType<CharacterInput>();
		// Player ids are assigned at once, before the delayed device assignment.
		if (characterInputs != null) foreach (var ci in characterInputs) ci.AssignPlayerIds();

		// Invoke calls by method name, so renaming AssignDefaultPlayers or SetAllUIInfos would
		// stop these calls without a compile error; the later delay makes the strings follow the
		// assignment. Several events inside the delay each queue their own pair of calls.
		Invoke("AssignDefaultPlayers", 0.3f);
		Invoke("SetAllUIInfos", 0.5f);

    }

    void ReInput_ControllerConnectedEvent(ControllerStatusChangedEventArgs obj)
    {
		Invoke("AssignDefaultPlayers", 0.3f);
		Invoke("SetAllUIInfos", 0.5f);
    }

    void ReInput_ControllerDisconnectedEvent(ControllerStatusChangedEventArgs obj)
    {
		Invoke("AssignDefaultPlayers", 0.3f);
		Invoke("SetAllUIInfos", 0.5f);
    }

    void SceneMaster_OnFinishInitializing()
    {
        // Only rewrites the game-level texts from strings already built; nothing is re-read from
        // the maps.
        SetUI_GameLevel();
    }

	void AssignJoystickToPlayer(int controllerToAssign, Player playerToAssignTo)
    {
		// The true argument is Rewired's removeFromOtherPlayers, so a joystick moved here is taken
		// away from whoever held it.
		ReInput.players.GetPlayer(playerToAssignTo.id).controllers.AddController(ReInput.controllers.Joysticks[controllerToAssign], true);
        playerToAssignTo.controllers.maps.SetAllMapsEnabled(true, ControllerType.Joystick);
	}

	void AssignKeyboardToPlayer(Player playerToAssignTo)
	{
		playerToAssignTo.controllers.maps.SetAllMapsEnabled(true, ControllerType.Keyboard);
		playerToAssignTo.controllers.maps.SetAllMapsEnabled(true, ControllerType.Mouse);
		// Marks the player as owning the mouse, alongside the keyboard and mouse maps enabled
		// above.
		playerToAssignTo.controllers.hasMouse = true;
        Debug.Log("<color=cyan>Enabling mouse for player 1.</color>");
	}

	void DisableMapsForAllPlayers()
	{
        Debug.Log("<color=cyan>Disabling maps for all players.</color>");
        // With no controller type given, maps of every type are disabled.
        p1.controllers.maps.SetAllMapsEnabled(false);
		p2.controllers.maps.SetAllMapsEnabled(false);
	}

	public void SetAllUIInfos()
	{
		SetInfoStrings();

		if (InformativeIntroMaster.Instance != null)
		{
			SetUI_IntroLevel();
		}

		if (WinMaster.Instance != null)
		{
			SetUI_WinLevel();
		}

		if (RoundSettingsMaster.Instance != null)
		{
			SetUI_RoundSettingsLevel();
		}

		if (SceneMaster.Instance != null)
		{
			SetUI_GameLevel();
		}

		if (OnChanged != null) OnChanged();
	}

	void SetUI_RoundSettingsLevel ()
	{
		RoundSettingsMaster rsm = RoundSettingsMaster.Instance;

		string _continue = startP1 + " to continue";
		// Chained assignment gives the player and map texts the same prompt.
		rsm.blackContinueMap.text = rsm.blackContinuePlayer.text = _continue;

		_continue = startP2 + " to continue";
		rsm.redContinueMap.text = rsm.redContinuePlayer.text = _continue;

		_continue = "Hold " + cancel_P1 + " to return";
		rsm.blackReturnPlayer.text = rsm.blackReturnMap.text = _continue;

		_continue = "Hold " + cancel_P2 + " to return";
		rsm.redReturnPlayer.text = rsm.redReturnMap.text = _continue;
	}

	void SetUI_WinLevel()
	{
		WinMaster wm = WinMaster.Instance;

        Debug.Log("Winsettings ui is being set.");

		wm.blackButton.GetComponentInChildren<Text>().text = startP1 + " to continue";
		wm.redButton.GetComponentInChildren<Text>().text = startP2 + " to continue";
	}

	void SetUI_IntroLevel()
	{
		InformativeIntroMaster iim = InformativeIntroMaster.Instance;

		iim.continue_black.text = startP1 + " to continue";
		iim.continue_red.text = startP2 + " to continue";
	}

	void SetUI_GameLevel()
	{
        SceneMaster sm = SceneMaster.Instance;

        // Each prompt goes into the first Text found under the given object.
        sm.controlsInfoTextPC.GetComponentInChildren<Text>().text = controlsInfo_P1;
        sm.controlsInfoTextController.GetComponentInChildren<Text>().text = controlsInfo_P2;

        sm.shuffleTextPC.text = shuffleP1;
        sm.shuffleTextController.text = shuffleP2;
		sm.newspaperPC.continueText.text = continue_P1;
		sm.newspaperController.continueText.text = continue_P2;

		sm.rightInfoTextPC.GetComponentInChildren<Text>().text = this.rightInfoText_black;
		sm.rightInfoTextController.GetComponentInChildren<Text>().text = this.rightInfoText_red;

	}

	void SetInfoStrings()
	{
		// Each ref argument is a field of this class, so the strings are written straight into the
		// fields the scenes read.
		if (p1 != null) SetStringsAndDoNullCheck(p1, ref jumpP1, ref sprintP1, ref movementP1, ref controlsInfo_P1, ref primaryInteract_P1, ref secondaryInteract_P1, ref continue_P1, ref cancel_P1, ref shuffleP1, ref startP1);
		else Debug.Log("<color=cyan>No player 1 found.. Maybe this got called too early.</color>");
		if (p2 != null) SetStringsAndDoNullCheck(p2, ref jumpP2, ref sprintP2, ref movementP2, ref controlsInfo_P2, ref primaryInteract_P2, ref secondaryInteract_P2, ref continue_P2, ref cancel_P2, ref shuffleP2, ref startP2);
		else Debug.Log("<color=cyan>No player 2 found.. Maybe this got called too early.</color>");
	}

	void SetStringsAndDoNullCheck(Player pla, ref string jump_, ref string sprint_, ref string movement_, ref string controlsInfo_, ref string primaryInteract_, ref string secondaryInteract_, ref string continue_, ref string cancel_, ref string shuffle_, ref string _start)
	{
		// A player holding any joystick is labelled from joystick maps, otherwise from keyboard
		// maps.
		ControllerType controllerType = ControllerType.Keyboard;

        bool gamepadConnected = pla.controllers.joystickCount > 0;

		if (gamepadConnected) controllerType = ControllerType.Joystick;

		pla.controllers.maps.GetFirstElementMapWithAction(controllerType, 2, true) ;

        // Action id 2 feeds jump_, 9 sprint_, 15 shuffle_ and 16 _start; each element name has "+"
        // and "Button" removed, so a name like "Button X" becomes " X", and a missing mapping
        // yields an empty string.
        if (pla.controllers.maps.GetFirstElementMapWithAction(controllerType, 2, true) != null) jump_ = pla.controllers.maps.GetFirstElementMapWithAction(controllerType, 2, true).elementIdentifierName.Replace("+", string.Empty).Replace("Button", string.Empty);//Button Jump
		else jump_ = string.Empty;

		if (pla.controllers.maps.GetFirstElementMapWithAction(controllerType, 9, true) != null) sprint_ = pla.controllers.maps.GetFirstElementMapWithAction(controllerType, 9, true).elementIdentifierName.Replace("+", string.Empty).Replace("Button", string.Empty);
		else sprint_ = string.Empty;

		if (pla.controllers.maps.GetFirstElementMapWithAction(controllerType, 15, true) != null) shuffle_ = pla.controllers.maps.GetFirstElementMapWithAction(controllerType, 15, true).elementIdentifierName.Replace("+", string.Empty).Replace("Button", string.Empty);
		else shuffle_ = string.Empty;

		if (pla.controllers.maps.GetFirstElementMapWithAction(controllerType, 16, true) != null) _start = pla.controllers.maps.GetFirstElementMapWithAction(controllerType, 16, true).elementIdentifierName.Replace("+", string.Empty).Replace("Button", string.Empty);
		else _start = string.Empty;

		// Without a joystick, "W,A,S,D" is shown only when the GetMap lookup with the player's id
		// and 0 finds an enabled keyboard map.
		if (gamepadConnected) movement_ = "Left Joystick";
		else if (pla.controllers.maps.GetMap(ControllerType.Keyboard, pla.id, 0) != null && pla.controllers.maps.GetMap(ControllerType.Keyboard, pla.id, 0).enabled) movement_ = "W,A,S,D";
		else movement_ = string.Empty;

		// An empty movement label blanks the whole controls text, which is the case for player 2
		// without a joystick because its keyboard maps stay disabled.
		if (movement_ != string.Empty) controlsInfo_ = movement_ + " = move\n" + jump_ + " = jump\n" + sprint_ + " = sprint";
		else controlsInfo_ = string.Empty;

		// Unlike the other prompts, this one already carries its " = continue" suffix.
		if (pla.controllers.maps.GetFirstElementMapWithAction(controllerType, 5, true) != null) continue_ = pla.controllers.maps.GetFirstElementMapWithAction(controllerType, 5, true).elementIdentifierName.Replace("+", string.Empty).Replace("Button", string.Empty) + " = continue";
		else continue_ = string.Empty;

		if (pla.controllers.maps.GetFirstElementMapWithAction(controllerType, 6, true) != null) cancel_ = pla.controllers.maps.GetFirstElementMapWithAction(controllerType, 6, true).elementIdentifierName.Replace("+", string.Empty).Replace("Button", string.Empty);
		else cancel_ = string.Empty;

		// Keyboard players take their interact prompts from mouse maps; joystick players keep
		// joystick maps.
		if (controllerType == ControllerType.Keyboard) controllerType = ControllerType.Mouse;

		if (pla.controllers.maps.GetFirstElementMapWithAction(controllerType, 12, true) != null) primaryInteract_ = pla.controllers.maps.GetFirstElementMapWithAction(controllerType, 12, true).elementIdentifierName.Replace("+", string.Empty).Replace("Button", string.Empty);
		else primaryInteract_ = string.Empty;

		if (pla.controllers.maps.GetFirstElementMapWithAction(controllerType, 13, true) != null) secondaryInteract_ = pla.controllers.maps.GetFirstElementMapWithAction(controllerType, 13, true).elementIdentifierName.Replace("+", string.Empty).Replace("Button", string.Empty);
		else secondaryInteract_ = string.Empty;
	}

	void SetAudioDifferences ()
	{
		if (SceneMaster.Instance == null) return;
		
		AudioSource[] p1Audios = SceneMaster.Instance.player1.GetComponentsInChildren<AudioSource>();
		foreach (var aS in p1Audios) 
		{
			// Pans every audio source under player 1 towards the left and those under player 2
			// towards the right.
			aS.panStereo = -0.8f;
		}

		AudioSource[] p2Audios = SceneMaster.Instance.player2.GetComponentsInChildren<AudioSource>();
		foreach (var aS in p2Audios) 
		{
			aS.panStereo = 0.8f;
		}
	}
		
	#region event subscription
	void OnEnable()
	{
		GameMaster.OnFinishedLoad += GameMaster_OnSceneFinishedLoading;
		ReInput.ControllerConnectedEvent += ReInput_ControllerConnectedEvent;
		ReInput.ControllerDisconnectedEvent += ReInput_ControllerDisconnectedEvent;
		SceneMaster.OnFinishInitializing += SceneMaster_OnFinishInitializing;
	}

	void OnDisable()
	{
		GameMaster.OnFinishedLoad -= GameMaster_OnSceneFinishedLoading;
		ReInput.ControllerConnectedEvent -= ReInput_ControllerConnectedEvent;
		ReInput.ControllerDisconnectedEvent -= ReInput_ControllerDisconnectedEvent;
		SceneMaster.OnFinishInitializing -= SceneMaster_OnFinishInitializing;
	}
	#endregion

	#region singleton methods
	void CreateSingleton()
	{
		// A second instance destroys its whole GameObject, and the first one stays registered.
		if (Instance != null && Instance != this)
		{
			Destroy(this.gameObject);
		}
		else
		{
			Instance = this;
		}
	}
	#endregion
}
