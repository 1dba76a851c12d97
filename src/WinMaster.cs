/*
 * Runs the win scene: it shows the winning and losing text and animations for each player, then
 * returns to the menu once both players have pressed Start. The winner comes from GameMaster, with
 * player 1 winning only when it is recorded as Black; screens and UI hints are refreshed shortly
 * after start and whenever a controller connects or disconnects. Instance is a static singleton
 * set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class WinMaster : MonoBehaviour {

	public static WinMaster Instance;
	public string menuSceneName = "MenuScene";
	
	public Text winnerTextP1;
	public Text winnerTextP2;
	
	public Animator p1Animator;
	public Animator p2Animator;
	
	private bool keyboardSkipped;
	private bool controllerSkipped;
	
	public GameObject blackButton;
	public GameObject redButton;
	public Canvas canvas_black;
	public Canvas canvas_red;
	public Camera cam_black;
	public Camera cam_red;
	
	private Player p1;
	private Player p2;
	
	private bool returningToMenu = false;

	// Use this for initialization
	void Start () {
		
		Cursor.visible = true;
		Cursor.lockState = CursorLockMode.Confined;
		p1 = ReInput.players.GetPlayer(0);
		p2 = ReInput.players.GetPlayer(1);
		
		// Playing the scene in the editor without a GameMaster shows player 2 as the winner.
		if(Application.isEditor && GameMaster.Instance == null)
		{
			SetWinner("Player2");
		}
		else
		{
			if(GameMaster.Instance.winner == PlayerID.Black)
			{
				SetWinner("Player1");
			}
			else
			{
				SetWinner("Player2");
			}
		}

		Invoke("UpdateButtons", .3f);
	}

	void UpdateButtons()
	{
		Debug.Log ("Winmaster is updating canvas/cameras");
		MultiScreenMaster.instance.Refresh();
		MultiInputMaster.Instance.SetAllUIInfos();
	}
	
	void SetWinner(string winner)
	{
		if(winner == "Player1")
		{
			winnerTextP1.text = "You beat the odds and struck it rich!";
			p1Animator.SetTrigger("Win");
			winnerTextP2.text = "You may have lost but you're not defeated yet...";
			p2Animator.SetTrigger("Lose");

		}
		else
		{
			winnerTextP2.text = "You beat the odds and struck it rich!";
			p2Animator.SetTrigger("Win");
			winnerTextP1.text = "You may have lost but you're not defeated yet...";
			p1Animator.SetTrigger("Lose");
		}
	}
	
	public void ReturnMenu()
	{
		if(!returningToMenu)
		{
			returningToMenu = true;
			Debug.Log("Trying to exit scene.");
			GameMaster.SwitchScene(menuSceneName);
		}
	}

	// Update is called once per frame
	void Update () {
		
			// Each press hides that player's button and sets a flag that stays set, so the two
			// players may press Start at different times.
			if(p1.GetButtonDown(RewiredConsts.Action.StartButton))
			{
				keyboardSkipped = true;
				blackButton.SetActive(false);
			}
			
			if(p2.GetButtonDown(RewiredConsts.Action.StartButton))
			{
				redButton.SetActive(false);
				controllerSkipped = true;
			}
		 

		// Once both flags are set this is true every frame, which ReturnMenu's returningToMenu
		// guard turns into a single scene switch.
		if(keyboardSkipped & controllerSkipped)
		{
			ReturnMenu();
		}
	}
	
	void ReInput_ControllerConnectedEvent(ControllerStatusChangedEventArgs obj)
	{
		UpdateButtons();
	}
	
	void OnEnable()
	{
		ReInput.ControllerConnectedEvent += ReInput_ControllerConnectedEvent;
		// Disconnects use the same handler, so any controller change refreshes canvases and
		// inputs.
		ReInput.ControllerDisconnectedEvent += ReInput_ControllerConnectedEvent;
	}
	
	void OnDisable()
	{
		ReInput.ControllerConnectedEvent -= ReInput_ControllerConnectedEvent;
		ReInput.ControllerDisconnectedEvent -= ReInput_ControllerConnectedEvent;
	}
	
	void Awake()
	{
		CreateSingleton();
	}
	
	void CreateSingleton()
	{
		if(Instance != null && Instance != this)
		{
			Destroy(this.gameObject);
		}
		else
		{
			Instance = this;
		}
	}

}
