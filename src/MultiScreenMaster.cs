/*
 * Keeps a single instance that lays out two players' cameras and canvases, either split-screen on
 * one display or one player per display. It also shows timed controller messages on two input
 * canvases. Start hides those canvases, refreshes, then picks the display type from the number of
 * displays, and setting DisplayType to a new value refreshes again. Refresh finds the two cameras
 * through SceneMaster or WinMaster and applies, in order, canvas scaling, per-scene display
 * routing and fader wiring, the last of which raises OnFinishedInitializing. Scene loads,
 * SceneMaster initialisation and Rewired connect or disconnect events drive further refreshes and
 * messages.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MultiScreenMaster : MonoBehaviour
{
    /// <summary>
    /// Set in Awake by the first instance; any later instance removes its own component.
    /// </summary>
    public static MultiScreenMaster instance;

    public Canvas player1InputCanvas;
    public Canvas player2InputCanvas;

    /// <summary>
    /// Assigning the current value does nothing; a new value hides the input canvases and refreshes
    /// the layout immediately.
    /// </summary>
    public DisplayType DisplayType
    {
        get
        {
            return displayType;
        }
        set
        {
            if (value != displayType)
            {
                displayType = value;
                Debug.Log("DisplayType was changed, refreshing.");
                InitializeInputCanvases();
                Refresh();
            }
        }
    }
    public delegate void MultiScreenAction();
    /// <summary>
    /// Raised at the end of every HandleCameraFaders call, that is, after each Refresh that found a
    /// SceneMaster or WinMaster and at least one camera.
    /// </summary>
    public static event MultiScreenAction OnFinishedInitializing;

    [Header("Readonly")]
    DisplayType displayType;
    /// <summary>
    /// Name of the active scene, rewritten at the start of Refresh; the per-scene handlers use it
    /// to choose their layout.
    /// </summary>
    string currentScene;
    /// <summary>
    /// Handle of the running message coroutine, kept so that a new message can stop the old one;
    /// the coroutine clears it when it finishes.
    /// </summary>
    Coroutine controllerMsgCoroutine;

    /// <summary>
    /// Refresh runs before SetDefaultDisplayType, so the first layout uses the field's default
    /// value. If SetDefaultDisplayType then picks a different type, the property setter refreshes a
    /// second time.
    /// </summary>
    void Start()
    {
        InitializeInputCanvases();
        Refresh();
        SetDefaultDisplayType();
    }
    #region Controller msg
    /// <summary>
    /// Only one message shows at a time: a running one is stopped before the new coroutine starts
    /// and its handle is stored.
    /// </summary>
    public void ShowControllerMessage(ControllerMessageType c)
    {
        if (controllerMsgCoroutine != null)
        {
            StopCoroutine(controllerMsgCoroutine);
        }
        controllerMsgCoroutine = StartCoroutine(ControllerMessageCoroutine(c, string.Empty));
    }
    /// <summary>
    /// Works like the overload above but puts the controller name into the connect or disconnect
    /// text.
    /// </summary>
    public void ShowControllerMessage(ControllerMessageType c, string name)
    {
        if (controllerMsgCoroutine != null)
        {
            StopCoroutine(controllerMsgCoroutine);
        }
        controllerMsgCoroutine = StartCoroutine(ControllerMessageCoroutine(c, name));
    }
    #endregion




    #region Events
    /// <summary>
    /// Refresh is delayed 0.7 seconds through Invoke by method name; Refresh reads the active scene
    /// itself, so the name stored here is overwritten.
    /// </summary>
    private void OnSceneFinishedLoading(string sceneN)
    {
        currentScene = sceneN;
        Debug.Log("Scene finished loading, refreshing screens");
        Invoke("Refresh", 0.7f);
    }
    private void SceneMaster_OnFinishInitializing()
    {
        Refresh();
    }
    private void Display_onDisplaysUpdated()
    {
    }
    #endregion
    #region Refresh screen
    /// <summary>
    /// Does nothing unless a SceneMaster or WinMaster exists, and stops early when both cameras are
    /// missing. Otherwise the three handlers run in this order, and the last one raises
    /// OnFinishedInitializing.
    /// </summary>
    public void Refresh()
    {
        currentScene = SceneManager.GetActiveScene().name;
        if (SceneMaster.Instance != null || WinMaster.Instance != null)
        {
            Camera c0 = null, c1 = null;
            FindCameras(ref c0, ref c1);
            if (c0 == null && c1 == null) { Debug.Log("No cameras found.."); return; }
            HandleCanvasScaling(DisplayType, currentScene, c0, c1);
            HandleCanvasDisplays(DisplayType, currentScene, c0, c1);
            HandleCameraFaders(DisplayType, currentScene, c0, c1);
        }
    }
    #endregion


    #region Controller connected/disconnected
    /// <summary>
    /// StopAllCoroutines ends any running message, including the long not-enough-controllers wait,
    /// before the new message starts with the controller's name.
    /// </summary>
    void OnControllerConnected(Rewired.ControllerStatusChangedEventArgs args)
    {
        StopAllCoroutines();
        ShowControllerMessage(ControllerMessageType.ControllerConnect, args.name);
    }
    void OnControllerDisconnected(Rewired.ControllerStatusChangedEventArgs args)
    {
        StopAllCoroutines();
        ShowControllerMessage(ControllerMessageType.ControllerDisconnect, args.name);
    }

    /// <summary>
    /// Shows the same text on both input canvases, which each need a Text child, then hides them
    /// after 3 seconds. The not-enough-controllers message first waits 120 seconds, so it stays up
    /// for 123 seconds in all. An empty name gives the generic wording.
    /// </summary>
    IEnumerator ControllerMessageCoroutine(ControllerMessageType c, string n)
    {
        player1InputCanvas.gameObject.SetActive(true);
        player2InputCanvas.gameObject.SetActive(true);
        Text t1 = player1InputCanvas.GetComponentInChildren<Text>();
        Text t2 = player2InputCanvas.GetComponentInChildren<Text>();
        switch (c)
        {
            case ControllerMessageType.ControllerConnect:
                if (n == string.Empty)
                {
                    t1.text = t2.text = "A controller was connected.";
                }
                else
                {
                    t1.text = t2.text = "A controller (" + n + ") was connected.";
                }

                break;
            case ControllerMessageType.ControllerDisconnect:
                if (n == string.Empty)
                {
                    t1.text = t2.text = "A controller was disconnected.";
                }
                else
                {
                    t1.text = t2.text = "A controller (" + n + ") was disconnected.";
                }
                break;
            case ControllerMessageType.NotEnoughControllers:
                t1.text = t2.text = "Not enough controllers connected. Please connect a controller to be able to play the game.";
                yield return new WaitForSeconds(120f);
                break;
        }
        yield return new WaitForSeconds(3f);
        player1InputCanvas.gameObject.SetActive(false);
        player2InputCanvas.gameObject.SetActive(false);
        // Clearing the handle tells ShowControllerMessage that there is nothing left to stop.
        controllerMsgCoroutine = null;
    }
    #endregion
    #region Handle screen scaling/displaying


    /// <summary>
    /// With two screens, both cameras get the full viewport and every CanvasScaler gets a 1920x1080
    /// reference matched on width. With split-screen, camera 0 takes the left half and camera 1 the
    /// right, and every scaler gets 960x1080 matched on height, which is half of a 1920-wide
    /// screen.
    /// </summary>
    void HandleCanvasScaling(DisplayType displayType, string newScene, Camera c0, Camera c1)
    {
        if (displayType == DisplayType.TwoScreens)
        {
            c0.rect = new Rect(0, 0, 1, 1);
            c1.rect = new Rect(0, 0, 1, 1);
            CanvasScaler[] canvasScalers = FindObjectsOfType<CanvasScaler>();
            foreach (CanvasScaler c in canvasScalers)
            {
                c.referenceResolution = new Vector2(1920, 1080);
                c.matchWidthOrHeight = 0;
            }
        }
        else if (displayType == DisplayType.Splitscreen)
        {
            c1.rect = new Rect(0.5f, 0, 0.5f, 1);
            c0.rect = new Rect(0, 0, 0.5f, 1);
            CanvasScaler c0CScaler = null, c1CScaler = null;

            if (SceneMaster.Instance != null)
            {
                c0CScaler = SceneMaster.Instance.pcCanvas.GetComponent<CanvasScaler>();
                c1CScaler = SceneMaster.Instance.controllerCanvas.GetComponent<CanvasScaler>();
            }
            if (WinMaster.Instance != null)
            {
                c0CScaler = WinMaster.Instance.canvas_black.GetComponent<CanvasScaler>();
                c1CScaler = WinMaster.Instance.canvas_red.GetComponent<CanvasScaler>();
            }
            CanvasScaler[] canvasScalers = FindObjectsOfType<CanvasScaler>();
            foreach (CanvasScaler c in canvasScalers)
            {
                c.referenceResolution = new Vector2(960, 1080);
                c.matchWidthOrHeight = 1;
            }
        }

    }

    void HandleCanvasDisplays(DisplayType displayType, string newScene, Camera c0, Camera c1)
    {
        Debug.Log("Handling canvas displays for scene " + newScene);
        // These menu and loading scenes keep their own canvas setup and are left untouched.
        if (newScene == "SplashScene" || newScene == "InformativeIntroScene" || newScene == "CreditsScene" || newScene == "LoadingScene" || newScene == "MenuScene" || newScene == "RoundSettings")
        {
            return;
        }
        // The win scene finds its cameras and canvases by object name, so Camera1, Camera2,
        // Canvas1 and Canvas2 must exist there.
        if (newScene == "WinScene")
        {
            #region WinScene
            Camera winScene_Cam_Black = GameObject.Find("Camera1").GetComponent<Camera>(),
                winScene_Cam_Red = GameObject.Find("Camera2").GetComponent<Camera>();
            Canvas winScene_Canvas_Black = GameObject.Find("Canvas1").GetComponent<Canvas>(),
                winScene_Canvas_Red = GameObject.Find("Canvas2").GetComponent<Canvas>();


            // Both win canvases render in screen-space-camera mode at 0.6 units before the
            // display-specific settings are applied.
            winScene_Canvas_Black.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
            winScene_Canvas_Black.GetComponent<Canvas>().planeDistance = 0.6f;
            winScene_Canvas_Red.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
            winScene_Canvas_Red.GetComponent<Canvas>().planeDistance = 0.6f;
            // In split-screen, both win cameras stay on display 0, each on one half, with
            // half-width canvas references.
            if (DisplayType == DisplayType.Splitscreen)
            {

                winScene_Cam_Black.targetDisplay = 0;
                winScene_Cam_Red.targetDisplay = 0;
                winScene_Cam_Black.rect = new Rect(0, 0, 0.5f, 1);
                winScene_Canvas_Black.GetComponent<CanvasScaler>().referenceResolution = new Vector2(960, 1080);
                winScene_Canvas_Black.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
                winScene_Canvas_Black.GetComponent<Canvas>().targetDisplay = 0;

                winScene_Cam_Red.rect = new Rect(0.5f, 0, 0.5f, 1);
                winScene_Canvas_Red.GetComponent<CanvasScaler>().referenceResolution = new Vector2(960, 1080);
                winScene_Canvas_Red.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
                winScene_Canvas_Red.GetComponent<Canvas>().targetDisplay = 0;
            }
            else if (DisplayType == DisplayType.TwoScreens)
            {
                // With two screens, the cameras found by Refresh go to displays 0 and 1 together
                // with the two win canvases; only the black camera and canvas get their viewport
                // and scaler set in this branch.
                c0.targetDisplay = 0;
                c1.targetDisplay = 1;

                winScene_Canvas_Black.GetComponent<Canvas>().targetDisplay = 0;
                winScene_Canvas_Red.GetComponent<Canvas>().targetDisplay = 1;

                winScene_Cam_Black.rect = new Rect(0, 0, 1, 1);
                winScene_Canvas_Black.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);
                winScene_Canvas_Black.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
                winScene_Canvas_Black.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
                winScene_Canvas_Black.GetComponent<Canvas>().planeDistance = 0.6f;


            }
            #endregion
            return;
        }
        #region Normal scenes
        // Normal scenes use SceneMaster: its two canvases are bound to the player cameras at plane
        // distance 1.
        SceneMaster.Instance.pcCanvas.worldCamera = c0;
        SceneMaster.Instance.pcCanvas.planeDistance = 1f;
        SceneMaster.Instance.controllerCanvas.worldCamera = c1;
        SceneMaster.Instance.controllerCanvas.planeDistance = 1f;
        // Split-screen shares display 0 and moves the panels to positions tuned for half-width
        // canvases, scaling summaries to 0.6 and newspapers to 0.85.
        if (displayType == DisplayType.Splitscreen)
        {
            Debug.Log("Setting canvases to splitscreen");
            c0.targetDisplay = 0;
            c1.targetDisplay = 0;
            Debug.Log("Setting camera 0 to target display 0 " + c0 + "camera 1 to 0 too: " + c1);

            RectTransform helpPanelPCRC = SceneMaster.Instance.helpPanelPC.GetComponent<RectTransform>();
            RectTransform helpPanelControllerRC = SceneMaster.Instance.helpPanelController.GetComponent<RectTransform>();
            RectTransform rightInfoTextControllerRC = SceneMaster.Instance.rightInfoTextController.GetComponent<RectTransform>();
            RectTransform rightInfoTextPCRC = SceneMaster.Instance.rightInfoTextPC.GetComponent<RectTransform>();
            RectTransform resourcesPanelControllerRC = SceneMaster.Instance.resourcesPanelController.GetComponent<RectTransform>();
            RectTransform resourcesPanelPCRC = SceneMaster.Instance.resourcesPanelPC.GetComponent<RectTransform>();
            RectTransform controlsInfoTextControllerRC = SceneMaster.Instance.controlsInfoTextController.GetComponent<RectTransform>();
            RectTransform controlsInfoTextPCRC = SceneMaster.Instance.controlsInfoTextPC.GetComponent<RectTransform>();

            helpPanelPCRC.anchoredPosition = new Vector2(0, 450);
            helpPanelControllerRC.anchoredPosition = new Vector2(0, 450);
            rightInfoTextControllerRC.anchoredPosition = new Vector2(-25, 63);
            rightInfoTextPCRC.anchoredPosition = new Vector2(-25, 63);
            resourcesPanelControllerRC.anchoredPosition = new Vector2(-25, 117);
            resourcesPanelPCRC.anchoredPosition = new Vector2(-25, 117);
            controlsInfoTextControllerRC.anchoredPosition = new Vector2(0, 65);
            controlsInfoTextPCRC.anchoredPosition = new Vector2(0, 65);
            var summaryControllerRc = SceneMaster.Instance.summaryController.GetComponent<RectTransform>();
            summaryControllerRc.localScale = Vector3.one * 0.6f;
            var summaryPcRc = SceneMaster.Instance.summaryPC.GetComponent<RectTransform>();
            summaryPcRc.localScale = Vector3.one * 0.6f;
            var newspaperControllerRc = SceneMaster.Instance.newspaperController.GetComponent<RectTransform>();
            newspaperControllerRc.localScale = Vector3.one * 0.85f;
            var newspaperPcRc = SceneMaster.Instance.newspaperPC.GetComponent<RectTransform>();
            newspaperPcRc.localScale = Vector3.one * 0.85f;


        }
        else if (displayType == DisplayType.TwoScreens)
        {
            // Two screens send each camera to its own display and restore full-width positions and
            // unit scales. Both branches set the same elements, so switching either way fully
            // replaces the other layout.
            c0.targetDisplay = 0;
            c1.targetDisplay = 1;
            RectTransform helpPanelPCRC = SceneMaster.Instance.helpPanelPC.GetComponent<RectTransform>();
            RectTransform helpPanelControllerRC = SceneMaster.Instance.helpPanelController.GetComponent<RectTransform>();
            RectTransform rightInfoTextControllerRC = SceneMaster.Instance.rightInfoTextController.GetComponent<RectTransform>();
            RectTransform rightInfoTextPCRC = SceneMaster.Instance.rightInfoTextPC.GetComponent<RectTransform>();
            RectTransform resourcesPanelControllerRC = SceneMaster.Instance.resourcesPanelController.GetComponent<RectTransform>();
            RectTransform resourcesPanelPCRC = SceneMaster.Instance.resourcesPanelPC.GetComponent<RectTransform>();
            RectTransform controlsInfoTextControllerRC = SceneMaster.Instance.controlsInfoTextController.GetComponent<RectTransform>();
            RectTransform controlsInfoTextPCRC = SceneMaster.Instance.controlsInfoTextPC.GetComponent<RectTransform>();

            helpPanelPCRC.anchoredPosition = new Vector2(0, 97);
            helpPanelControllerRC.anchoredPosition = new Vector2(0, 97);
            rightInfoTextControllerRC.anchoredPosition = new Vector2(-92, 63);
            rightInfoTextPCRC.anchoredPosition = new Vector2(-92, 63);
            resourcesPanelControllerRC.anchoredPosition = new Vector2(-92, 117);
            resourcesPanelPCRC.anchoredPosition = new Vector2(-92, 117);
            controlsInfoTextControllerRC.anchoredPosition = new Vector2(40, 65);
            controlsInfoTextPCRC.anchoredPosition = new Vector2(40, 65);
            var summaryControllerRc = SceneMaster.Instance.summaryController.GetComponent<RectTransform>();
            summaryControllerRc.localScale = Vector3.one;
            var summaryPcRc = SceneMaster.Instance.summaryPC.GetComponent<RectTransform>();
            summaryPcRc.localScale = Vector3.one;
            var newspaperControllerRc = SceneMaster.Instance.newspaperController.GetComponent<RectTransform>();
            newspaperControllerRc.localScale = Vector3.one;
            var newspaperPcRc = SceneMaster.Instance.newspaperPC.GetComponent<RectTransform>();
            newspaperPcRc.localScale = Vector3.one;
        }
        #endregion
    }

    void HandleCameraFaders(DisplayType displayType, string newScene, Camera c0, Camera c1)
    {
        Debug.Log("Handling camera faders.");
        // Fader images are assigned only when both cameras, their CameraFadein components and
        // SceneMaster all exist; the event below is raised either way.
        if (c0 != null && c1 != null && (c0.GetComponent<CameraFadein>() != null && c1.GetComponent<CameraFadein>() != null) && SceneMaster.Instance != null)
        {
            c0.GetComponent<CameraFadein>().faderImg = SceneMaster.Instance.faderPC;
            c1.GetComponent<CameraFadein>().faderImg = SceneMaster.Instance.faderController;
        }
        // The null check skips raising the event when it has no subscribers.
        if (OnFinishedInitializing != null)
        {
            OnFinishedInitializing();
        }
    }

    #endregion
    #region Attach/detach
    /// <summary>
    /// Every subscription made here is removed in OnDisable, so no handler outlives the enabled
    /// component.
    /// </summary>
    private void OnEnable()
    {
        Display.onDisplaysUpdated += ActivateAdditionalDisplayIfMultiscreen;
        GameMaster.OnFinishedLoad += OnSceneFinishedLoading;
        Rewired.ReInput.ControllerConnectedEvent += OnControllerConnected;
        Rewired.ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;
        SceneMaster.OnFinishInitializing += SceneMaster_OnFinishInitializing;
        Display.onDisplaysUpdated += Display_onDisplaysUpdated;
    }
    private void OnDisable()
    {
        Display.onDisplaysUpdated -= ActivateAdditionalDisplayIfMultiscreen;
        GameMaster.OnFinishedLoad -= OnSceneFinishedLoading;
        Rewired.ReInput.ControllerConnectedEvent -= OnControllerConnected;
        Rewired.ReInput.ControllerDisconnectedEvent -= OnControllerDisconnected;
        SceneMaster.OnFinishInitializing -= SceneMaster_OnFinishInitializing;
        Display.onDisplaysUpdated -= Display_onDisplaysUpdated;
    }
    #endregion
    /// <summary>
    /// Takes the cameras from SceneMaster first and falls back to WinMaster; if neither exists both
    /// stay null, and Refresh returns early.
    /// </summary>
    void FindCameras(ref Camera c0, ref Camera c1)
    {
        if (SceneMaster.Instance != null)
        {
            c0 = SceneMaster.Instance.player1Camera;
            c1 = SceneMaster.Instance.player2Camera;
        }
        else if (WinMaster.Instance != null)
        {
            c0 = WinMaster.Instance.cam_black;
            c1 = WinMaster.Instance.cam_red;
        }
        else
        {
            Debug.Log("No scene/winmaster was found...");
            return;
        }
    }
    #region Init
    /// <summary>
    /// Hides both input canvases; ControllerMessageCoroutine shows them again for each message.
    /// </summary>
    void InitializeInputCanvases()
    {
        player1InputCanvas.gameObject.SetActive(false);
        player2InputCanvas.gameObject.SetActive(false);
    }



    /// <summary>
    /// With more than one connected display, the second one is activated and two-screen mode is
    /// selected; otherwise split-screen is used. Assigning through the property refreshes only if
    /// the type actually changes.
    /// </summary>
    void SetDefaultDisplayType()
    {
        Debug.Log("Setting default displayType: This should only be called on starting game. Current displays: " + Display.displays.Length);
        if (Display.displays.Length > 1)
        {
            Display.displays[1].Activate();
            DisplayType = DisplayType.TwoScreens;
        }
        else
        {
            DisplayType = DisplayType.Splitscreen;
        }
    }
    void ActivateAdditionalDisplayIfMultiscreen()
    {

    }

    /// <summary>
    /// A second instance destroys only this component, not its GameObject, and the first instance
    /// stays as the static instance.
    /// </summary>
    private void Awake()
    {
        if (instance != null)
        {
            Destroy(this);
        }
        else
        {
            instance = this;
        }
    }


    #endregion
}
