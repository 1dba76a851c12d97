/*
 * Runs one match scene as a static singleton: Awake locates the two player objects, their inputs
 * and cameras, makes sure a MultiInputMaster exists and raises OnFinishInitializing; Start sets up
 * UI and fade-in, applies GameMaster settings a second later and schedules the timed events. Areas
 * won are counted per player, and the final area decides the winner, which triggers a camera
 * sweep, summary panels and a switch to the win scene. Player positions are cached every frame so
 * other objects, such as safes, can ask for distances.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

public class SceneMaster : MonoBehaviour {
	public static SceneMaster Instance;

	public string winSceneName = "WinScene";
	public GameObject controlsInfoTextPC;
	public GameObject controlsInfoTextController;
	public GameObject rightInfoTextPC;
	public GameObject rightInfoTextController;
	public GameObject resourcesPanelPC;
	public GameObject resourcesPanelController;
	public GameObject helpPanelPC;
	public GameObject helpPanelController;
	public GameObject resourceUIPrefab;
	public GameObject sprintBarPC;
	public GameObject sprintBarController;
	public GameObject sprintOutOfBreathPC;
	public GameObject sprintOutOfBreathController;
	public GameObject player1;
	public GameObject player2;
	public DollarsUI player1DollarsUI;
	public DollarsUI player2DollarsUI;
	public Newspaper newspaperPC;
	public Newspaper newspaperController;
	public SummaryPanel summaryPC;
	public SummaryPanel summaryController;

	public Text shuffleTextPC;
	public Text shuffleTextController;
	public Image shuffleImagePC;
	public Image shuffleImageController;
	public AudioSource winAudio;
	public Canvas pcCanvas;
	public Canvas controllerCanvas;

	[HideInInspector] public CharacterInput player1Input;
	[HideInInspector] public CharacterInput player2Input;
	[HideInInspector] public Camera player1Camera;
	[HideInInspector] public Camera player2Camera;
	private Vector3 player1Position;
	private Vector3 player2Position;

	public float eventInterval = 5f;
	public int player1Wins = 0;
	public int player2Wins = 0;

	public Image faderPC;
	public Image faderController;

	public delegate void SceneMasterAction();
	public static event SceneMasterAction OnFinishInitializing;


	void Awake()
	{
		// Runs first so Instance is set before anything else in Awake; a duplicate destroys its
		// object but still finishes this Awake.
		CreateSingleton();
		// Players must be found before their cameras can be looked up on the next line.
		CheckPlayerInputSetup();
		FindPlayerCameras();

		if(MultiInputMaster.Instance == null)
		{
			Debug.LogWarning("No multiinputmaster was found. Creating one temporarily.");
			GameObject mim = new GameObject("MultiInputMaster", typeof(MultiInputMaster));

		}
		// Only handlers already subscribed when this Awake runs receive the notification.
		if(OnFinishInitializing != null)
			OnFinishInitializing();
		
		shuffleTextPC.enabled = shuffleTextController.enabled = shuffleImagePC.enabled = shuffleImageController.enabled = false;
	}

	void Start()
	{
		player1DollarsUI.EnableUI (false);
		player2DollarsUI.EnableUI (false);
		if(MultiScreenMaster.instance != null)
		{
			MultiScreenMaster.instance.Refresh();
			MultiInputMaster.Instance.SetAllUIInfos();
		}
		// Without a GameMaster, every camera carrying a CameraFadein is faded to clear here.
		if(GameMaster.Instance == null)
		{
			Camera[] cameras = GameObject.FindObjectsOfType<Camera>();
			foreach(Camera c in cameras)
			{
				if(c.GetComponent<CameraFadein>() != null)
				{
					c.GetComponent<CameraFadein>().FadeToClear();
				}
			}
		}
		
		// Delayed one second; with no GameMaster that call returns at once and scene defaults
		// stay.
		Invoke("ApplyPlayerSettings", 1);
		PrimeTimedEvents();
	}
	
	void Update()
	{
		
		// Positions update only while both players exist; until the first Update both are the zero
		// vector.
		if(player1 != null && player2 != null)
		{
			player1Position = player1.transform.position;
			player2Position = player2.transform.position;
		}
	}
	
	void ApplyPlayerSettings()
	{
		if(GameMaster.Instance == null)
			return;
	
		ApplySpeedSettings();
		ApplyMagnetismSettings();
		ApplyGamblingSettings();
		ApplyDifficultySettings();
	}
	
	void ApplySpeedSettings()
	{
		// WaitForSeconds and deltaTime scale with this value, so the win sequence runs faster at
		// higher game speeds.
		Time.timeScale = GameMaster.Instance.gameSpeed;
	}
	
	void ApplyMagnetismSettings()
	{
		
	}
	
	void ApplyGamblingSettings()
	{
		
		// FindObjectsOfType returns only active objects, so a machine disabled here will not be
		// found by a later call.
		GamblingMachine[] gamblers = GameObject.FindObjectsOfType<GamblingMachine>();
		foreach(GamblingMachine gm in gamblers)
		{
			gm.gameObject.SetActive(GameMaster.Instance.gamblingMode);
		}
	}

	void ApplyDifficultySettings()
	{
		player1.GetComponent<CharacterDifficulty>().SetDifficulty(GameMaster.Instance.player1Difficulty);
		player2.GetComponent<CharacterDifficulty>().SetDifficulty(GameMaster.Instance.player2Difficulty);
	}
	
	void SettingsMaster_OnChanged()
	{
	}

	void FindPlayerCameras()
	{
		player1Camera = player1.GetComponentInChildren<Camera>();
		player2Camera = player2.GetComponentInChildren<Camera>();
	}

	void CheckPlayerInputSetup()
	{
		if(player1 == null || player2 == null)
		{
			player1 = GameObject.Find("Player_1");
			player2 = GameObject.Find("Player_2");
		}
		player1Input = player1.GetComponent<CharacterInput>();
		player2Input = player2.GetComponent<CharacterInput>();
	}

	public void Player1WinArea(bool lastArea)
	{
		player1Wins += 1;
		if(lastArea)
		{
			CheckWhoWon();
		}
	}

	public void Player2WinArea(bool lastArea)
	{
		player2Wins += 1;
		if(lastArea)
		{
			CheckWhoWon();
		}
	}
	
	void CheckWhoWon()
	{
			// A tie goes to player 2 in the else branch; player 1 is recorded as Black and player
			// 2 as Red for the win scene.
			if(player1Wins > player2Wins)
			{ 
				if(GameMaster.Instance != null)
					GameMaster.Instance.winner = PlayerID.Black;
				StartCoroutine(WinCoroutine(player1));
				Debug.Log("Player1 wins");
			}
			else //Player 2 wins
			{
				if(GameMaster.Instance != null)
					GameMaster.Instance.winner = PlayerID.Red;
				StartCoroutine(WinCoroutine(player2));
				Debug.Log("Player2 wins");
			}
	}

	IEnumerator WinCoroutine(GameObject winner)
	{
		if(winAudio != null)
		{
			if(!winAudio.isPlaying)
			{
				winAudio.Play();
			}
		}
		
		DisableAllCharacters();
		Newspaper[] newspapers = GameObject.FindObjectsOfType<Newspaper>();
		foreach(Newspaper np in newspapers)
		{
			np.HideNewsPaper();
		}

		controlsInfoTextPC.SetActive(false);
		controlsInfoTextController.SetActive(false);

		Camera c1 = player1Camera;
		Camera c2 = player2Camera;
		yield return new WaitForEndOfFrame();
		
		// The target is 3 units in front of the winner and 2.5 up; both cameras end there looking
		// at the winner.
		Vector3 cameraTargetPos = winner.transform.position + winner.transform.forward * 3 + Vector3.up * 2.5f;
		float timer = 0;
		Vector3 c1Pos = c1.transform.position;
		Vector3 c2Pos = c2.transform.position;
		while(timer < 1)
		{
			// Dividing by 4 makes the sweep last 4 seconds of scaled time; at a game speed of 2 it
			// takes 2 real seconds.
			timer += Time.deltaTime / 4;
			c1.transform.position = Vector3.Lerp(c1Pos, cameraTargetPos, timer);
			c1.transform.LookAt(winner.transform.position);
			c2.transform.position = Vector3.Lerp(c2Pos, cameraTargetPos, timer);
			c2.transform.LookAt(winner.transform.position);
			yield return 0;
		}
		
		yield return new WaitForSeconds(3);
		
		summaryPC.gameObject.SetActive(true);
		summaryController.gameObject.SetActive(true);
		summaryPC.ShowSummaryPanel();
		summaryController.ShowSummaryPanel();
		// Summary panels stay 9 seconds before the scene switch, after which Instance is cleared
		// so the next scene's SceneMaster can claim it.
		yield return new WaitForSeconds(9);
		GameMaster.SwitchScene(winSceneName);
		Instance = null;
		Destroy(this);
	}

	void DisableAllCharacters()
	{
		player1.GetComponent<CharacterMotor>().aktiv = false;
		player2.GetComponent<CharacterMotor>().aktiv = false;
		player1.GetComponent<CharacterUI>().aktiv = false;
		player2.GetComponent<CharacterUI>().aktiv = false;
	}

	void PrimeTimedEvents()
	{
		if(TimedEvent.timedEvents == null)
			return;
			
		if(TimedEvent.timedEvents.Count > 0)
		{
			TimedEvent.timedEvents.Shuffle();
		}
		for (int i = 0; i < TimedEvent.timedEvents.Count; i++) {
			// Event i fires at eventInterval times (i + 1): with 5, the first three in the list
			// after Shuffle fire at 5, 10 and 15.
			TimedEvent.timedEvents[i].happensAt = eventInterval + eventInterval * i;
			TimedEvent.timedEvents[i].Prime();
		}
	}

	void OnEnable()
	{
		// A fresh delegate still works for removal because delegates compare equal by target and
		// method, so OnDisable's new one unsubscribes this one.
		SettingsMaster.SettingsAction settingsAction = SettingsMaster_OnChanged;
		SettingsMaster.OnChanged += settingsAction;
	}

	void OnDisable()
	{
		SettingsMaster.SettingsAction settingsAction = SettingsMaster_OnChanged;
		SettingsMaster.OnChanged -= settingsAction;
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
	
	public float GetDistanceToPlayer1(Transform comparedTransform)
	{
		if(comparedTransform != null)
		{
			return Vector3.Distance(player1Position, comparedTransform.position);
		}
		// 9999 for a missing transform exceeds any nearby threshold, such as the 10 units a safe
		// waits for.
		return 9999;
	}
	
	public float GetDistanceToPlayer2(Transform comparedTransform)
	{
		if(comparedTransform != null)
		{
			return Vector3.Distance(player2Position, comparedTransform.position);
		}
		return 9999;
	}
}
