/*
 * Runs a two-stage pre-round setup, map settings and then player settings. Both Rewired players
 * toggle ready with Start to advance, and both must hold Cancel to go back. Update reads input
 * each frame against CurrentStage, whose setter resets readiness, restores the prompts and moves
 * the main camera and the active canvas to the new stage. When both players are ready on the
 * player stage, a coroutine fades audio and camera and loads InformativeIntroScene; both
 * cancelling on the map stage returns to MenuScene. The public setters, called from UI controls,
 * write round options to GameMaster.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.Audio;

public class RoundSettingsMaster : MonoBehaviour
{
    public static RoundSettingsMaster Instance;

    /// <summary>
    /// Speed is 2 when enabled and 1 otherwise; without a GameMaster the call only logs.
    /// </summary>
    public void SetDoubleSpeed(bool yesno)
	{
		Debug.Log( "Trying to set double speed to " + yesno );
	    if( GameMaster.Instance != null )
	        GameMaster.Instance.gameSpeed = yesno ? 2 : 1;
	}
	
	public void SetMagnetic(bool yesno)
	{
		Debug.Log( "Trying to set magnetic to " + yesno );
	    if( GameMaster.Instance != null )
		    GameMaster.Instance.magneticMode = yesno;
	}

	public void SetGambling(bool yesno)
	{
		Debug.Log( "Trying to set gambling to " + yesno );
	    if( GameMaster.Instance != null )
		    GameMaster.Instance.gamblingMode = yesno;
	}
	
	/// <summary>
	/// Precondition: GameMaster.Instance must exist. The value is stored as given, with no range
	/// check.
	/// </summary>
	public void SetPlayer1Difficulty( int i )
	{
		Debug.Log( "Trying to set p1 difficulty to " + i );
	    GameMaster.Instance.player1Difficulty = i;
	}
	
	public void SetPlayer2Difficulty( int i )
	{
		Debug.Log( "Trying to set p2 difficulty to " + i );
	    GameMaster.Instance.player2Difficulty = i;
	}
    
    //Enum declare
    public enum EnvironmentalRoundSettingsStage {MapSettings, PlayerSettings, None};
    
    
    /// <summary>
    /// Starts as None, so the first assignment in Start is a real change and runs the setter's
    /// camera and canvas setup.
    /// </summary>
    private EnvironmentalRoundSettingsStage currentStage = EnvironmentalRoundSettingsStage.None;
    
    //POSITIONS & CANVAS OBJECTS
    public Transform mapSettingsTransform;
    public Transform playerSettingsTransform;

    public GameObject mapSettingsCanvas;
    public GameObject playerSettingsCanvas;

    //Selectables in UI
    public Selectable firstMapSelectable;
    public Selectable firstPlayerSelectable;
    /// <summary>
    /// The last object passed to ButtonSelected; Update reselects it when the EventSystem loses its
    /// selection.
    /// </summary>
    public GameObject previouslySelected;

    public Text blackContinueMap;
    public Text redContinueMap;
    public Text blackContinuePlayer;
    public Text redContinuePlayer;

    public Text blackReturnPlayer;
    public Text redReturnPlayer;
    public Text blackReturnMap;
    public Text redReturnMap;

    //mixer
    public AudioMixerSnapshot silence;

    private MultiInputMaster m;

    private Rewired.Player p1Input;
    private Rewired.Player p2Input;
    
    
    /// <summary>
    /// Seconds that must pass before Cancel is read; while it is positive, both return wishes are
    /// forced false.
    /// </summary>
    float returnTimer = 0.3f;
    
    /// <summary>
    /// Toggled by each player's Start press and cleared by the CurrentStage setter on every stage
    /// change.
    /// </summary>
    private bool player1Ready;
    private bool player2Ready;
    //The state of the return buttons
    bool p1WantsReturn;
    bool p2WantsReturn;
    bool gameStarting;

    //Private
    void Start()
    {
        // Assigning through the property rather than the field applies the map stage's camera and
        // canvas.
        CurrentStage = EnvironmentalRoundSettingsStage.MapSettings;
        m = MultiInputMaster.Instance;
        
        // Players 0 and 1 are fixed here; only these two take part in the ready and return checks.
        p1Input = Rewired.ReInput.players.GetPlayer(0);
        p2Input = Rewired.ReInput.players.GetPlayer(1);

	    // Resets the round options to defaults whenever this scene starts.
	    if( GameMaster.Instance != null )
	    {
		    //default settings
		    GameMaster.Instance.gameSpeed = 1; //double speed
		    GameMaster.Instance.magneticMode = false; //magnetize
		    GameMaster.Instance.gamblingMode = false;
		    GameMaster.Instance.player1Difficulty = GameMaster.Instance.player2Difficulty = 0; //easy
		}
    }
    void Update()
    {
        //It loses focus, just drag it back in. This counts when the whole game loses the joystick but doesn't go into pause for interactive purposes
        if( SettingsMaster.Instance != null && !SettingsMaster.Instance.settingsOpen && SettingsMaster.Instance.eventS.currentSelectedGameObject == null )
            PointerSelect( previouslySelected );
        
        //Clean GUI
        Cursor.visible = true;
        // Set every frame, so any other hiding or locking of the cursor is overridden while this
        // scene runs.
        Cursor.lockState = CursorLockMode.Confined;


        //Return logic according to timer
        HandleReturnLogic();


        switch (CurrentStage)
        {
            case EnvironmentalRoundSettingsStage.MapSettings:
                // Uses activeInHierarchy, so a prompt whose parent is hidden counts as inactive.
                // Input is read while at least one prompt shows, which lets a ready player press
                // Start again to cancel readiness.
                if (blackContinueMap.gameObject.activeInHierarchy || redContinueMap.gameObject.activeInHierarchy)
                {
				    if (p1Input.GetButtonDown(RewiredConsts.Action.StartButton))
				        player1Ready = !player1Ready;
				    if (p2Input.GetButtonDown(RewiredConsts.Action.StartButton))
					    player2Ready = !player2Ready;
                }
                
				// Each prompt's parent hides while that player is ready; e.g. if P1 is ready and
				// P2 is not, only the red prompt shows.
				blackContinueMap.transform.parent.gameObject.SetActive(!player1Ready);
				redContinueMap.transform.parent.gameObject.SetActive(!player2Ready);

                // The stage change clears both ready flags in the setter, so players must ready
                // again on the next screen.
                if (player1Ready && player2Ready)
					CurrentStage = EnvironmentalRoundSettingsStage.PlayerSettings;
					

                if (p1WantsReturn && p2WantsReturn)
                {
					// Both players holding Cancel after the delay leaves for the menu; the timer
					// is set to 3, so Cancel is ignored for three seconds afterwards.
					GameMaster.SwitchScene("MenuScene");
                    p1WantsReturn = p2WantsReturn = false;
                    returnTimer = 3;
                }

                break;



            case EnvironmentalRoundSettingsStage.PlayerSettings:
                if (blackContinuePlayer.gameObject.activeInHierarchy || redContinuePlayer.gameObject.activeInHierarchy)
                {
				    if (p1Input.GetButtonDown(RewiredConsts.Action.StartButton))
				        player1Ready = !player1Ready;
				    if (p2Input.GetButtonDown(RewiredConsts.Action.StartButton))
					    player2Ready = !player2Ready;
                }
                
				blackContinuePlayer.transform.parent.gameObject.SetActive(!player1Ready);
				redContinuePlayer.transform.parent.gameObject.SetActive(!player2Ready);
				
                if (player1Ready && player2Ready)
                {
                    // The stage becomes None before the game starts, which stops further ready
                    // checks; StartTheDamnGame also guards against a second start.
                    CurrentStage = EnvironmentalRoundSettingsStage.None;
	                StartTheDamnGame();
                }

                if (p1WantsReturn && p2WantsReturn)
                {
                    // Going back clears the ready flags through the setter and waits 0.3 seconds
                    // before Cancel counts again, so the held button does not also trigger the map
                    // stage's return to the menu.
                    CurrentStage = EnvironmentalRoundSettingsStage.MapSettings;
                    p1WantsReturn = p2WantsReturn = false;
                    returnTimer = 0.3f;
                }
                break;
            
            case EnvironmentalRoundSettingsStage.None:
				// Hides the player prompts during the fade, because the setter turned them all
				// back on when entering None.
				blackContinuePlayer.transform.parent.gameObject.SetActive(false);
				redContinuePlayer.transform.parent.gameObject.SetActive(false);
                break;
        }
    }
    
    
    void HandleReturnLogic()
    {
        // Once the delay has run out, Cancel is read as held state each frame, so both players
        // must hold it on the same frame; each return prompt hides while its player holds Cancel.
        if (returnTimer < 0)
        {
            p1WantsReturn = p1Input.GetButton(RewiredConsts.Action.UICancel);
            p2WantsReturn = p2Input.GetButton(RewiredConsts.Action.UICancel);
            
            blackReturnPlayer.transform.parent.gameObject.SetActive(!p1WantsReturn);
            redReturnPlayer.transform.parent.gameObject.SetActive(!p2WantsReturn);
            blackReturnMap.transform.parent.gameObject.SetActive(!p1WantsReturn);
            redReturnMap.transform.parent.gameObject.SetActive(!p2WantsReturn);
        }
        else
        {
            // During the delay both wishes stay false; e.g. starting from 0.3 at 60 fps, about 18
            // frames pass before Cancel counts.
            p1WantsReturn = p2WantsReturn = false;
            returnTimer -= Time.deltaTime;
        }
    }
    
    void StartTheDamnGame()
    {
        if( !gameStarting )
        {
        	gameStarting = true;
		    StartCoroutine( GameStartCoroutine() );
		}
    }
    
    IEnumerator GameStartCoroutine()
    {
        // Without a GameMaster the fade is skipped, but the scene switch still happens.
        if( GameMaster.Instance != null )
        {
            //fade out music and camera, declare number of players, playerIndices are already done as of Monday dec 5th
            silence.TransitionTo( 1.5f );
            CameraFadein c = FindObjectOfType<CameraFadein>();
            // The duration is set to 1 so the wait below matches the fade; the audio transition
            // takes 1.5 s, so the music is still fading when SwitchScene is called.
            c.fadeDuration = 1;
            c.FadeToBlack();
            yield return new WaitForSeconds( c.fadeDuration );
        }
        
        GameMaster.SwitchScene("InformativeIntroScene");
    }
    
    
    /// <summary>
    /// Called only from the CurrentStage setter, so the camera pose and the visible canvas stay in
    /// step with the stage.
    /// </summary>
    void SetCameraAndCanvas(Transform transformToSetTo, GameObject canvasToActivate, Selectable firstSelectable)
    {
        DisableAllCanvases();
        Camera.main.transform.position = transformToSetTo.position;
        Camera.main.transform.rotation = transformToSetTo.rotation;
        canvasToActivate.SetActive(true);

        PointerSelect(firstSelectable.gameObject);
    }



    void DisableAllCanvases()
    {
        mapSettingsCanvas.SetActive(false);
        playerSettingsCanvas.SetActive(false);
    }

    public void PointerSelect( GameObject g )
    {
        ButtonSelected( g );
    }
    public void PointerDeselect( GameObject g )
    {
        g.GetComponent<Selectable>().OnDeselect(null);
    }
    
    /// <summary>
    /// Clears the hover state of the previous element, then moves the EventSystem selection to g
    /// only if g is not already selected; previouslySelected is updated either way.
    /// </summary>
    public void ButtonSelected( GameObject g )
    {
        if (previouslySelected != null)
        {
            previouslySelected.GetComponent<Selectable>().OnPointerExit(null);
        }

        if (SettingsMaster.Instance != null && SettingsMaster.Instance.eventS.currentSelectedGameObject != g)
        {
            SettingsMaster.Instance.eventS.SetSelectedGameObject(null);
            SettingsMaster.Instance.eventS.SetSelectedGameObject(g);
        }        
        
	    previouslySelected = g;
    }
    

    void Awake()
    {
        CreateSingleton();
    }

    void CreateSingleton()
    {
        // A second instance destroys its whole GameObject and leaves the first one as Instance.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }
    }

    public EnvironmentalRoundSettingsStage CurrentStage 
    {
        get
        {
            return currentStage;
        }
        set
        {
            // Assigning the current stage does nothing, so resets and camera moves happen only on
            // a real change.
            if (currentStage != value)
            {
                currentStage = value;
                
                //prepare all for refresh
                blackContinuePlayer.transform.parent.gameObject.SetActive(true);
                redContinuePlayer.transform.parent.gameObject.SetActive(true);
                blackContinueMap.transform.parent.gameObject.SetActive(true);
                redContinueMap.transform.parent.gameObject.SetActive(true);
                
                player1Ready = false;
                player2Ready = false;
                
                switch (currentStage)
                {
                    case EnvironmentalRoundSettingsStage.MapSettings:
                        SetCameraAndCanvas(mapSettingsTransform, mapSettingsCanvas, firstMapSelectable);
                        break;
                        
                    case EnvironmentalRoundSettingsStage.PlayerSettings:
                        SetCameraAndCanvas(playerSettingsTransform, playerSettingsCanvas, firstPlayerSelectable);
                        break;

                    case EnvironmentalRoundSettingsStage.None:
                        break;
                }
            }
        }
    }
}
