using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent singleton in PersistentScene: opens the start scene, switches scenes through the
/// loading screen, and keeps the match settings, the winner and the report data across scenes.
/// </summary>
public class GameMaster : MonoBehaviour {

	public static GameMaster Instance;
	public delegate void GameMasterAction(string sceneName);
	public static event GameMasterAction OnFinishedLoad;

	public string startScene = "MenuScene";
	public AudioSource FXMixer;

	[Header("Match settings")]
	public float gameSpeed = 1;
	public bool magneticMode;
	public bool gamblingMode;
	public int player1Difficulty;
	public int player2Difficulty;
	public PlayerID winner;

	[Header("Feedback report")]
	public string emailAdress;
	public bool hasSentEmail;
	[HideInInspector] public string heatmapData;
	[HideInInspector] public string metricsData;

	// Read by LoadingScreenMaster for its bar while the next scene loads.
	[System.NonSerialized] public AsyncOperation sceneLoadTask;

	void Awake()
	{
		CreateSingleton();
	}

	void Start()
	{
		SwitchScene(startScene);
	}

	/// <summary>
	/// Without a GameMaster (a scene opened on its own) the scene is loaded directly. Otherwise the
	/// current scene is unloaded and LoadingScene is shown while the new scene loads additively, so
	/// PersistentScene stays loaded.
	/// </summary>
	public static void SwitchScene(string sceneName)
	{
		if (Instance == null)
		{
			SceneManager.LoadScene(sceneName);
			return;
		}
		Instance.StartCoroutine(Instance.SwitchSceneCoroutine(sceneName));
	}

	IEnumerator SwitchSceneCoroutine(string sceneName)
	{
		Debug.Log("Switching to " + sceneName);
		// The match speed belongs to the level; the level sets it again when it starts.
		Time.timeScale = 1;
		Scene current = SceneManager.GetActiveScene();
		if (current != gameObject.scene)
		{
			yield return SceneManager.UnloadSceneAsync(current.name);
		}
		yield return SceneManager.LoadSceneAsync("LoadingScene", LoadSceneMode.Additive);

		sceneLoadTask = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
		yield return sceneLoadTask;
		SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
		if (OnFinishedLoad != null)
			OnFinishedLoad(sceneName);

		// The loading screen fades to black on its way to a full bar; it is kept until the bar is
		// full, so the new scene is revealed from black.
		LoadingScreenMaster loadingScreen = FindObjectOfType<LoadingScreenMaster>();
		while (loadingScreen != null && loadingScreen.loadingBar != null && loadingScreen.loadingBar.fillAmount < 1)
		{
			yield return null;
		}

		yield return SceneManager.UnloadSceneAsync("LoadingScene");
	}

	void CreateSingleton()
	{
		// A second GameMaster, as from a PersistentScene loaded twice, removes its whole object.
		if (Instance != null && Instance != this)
		{
			Destroy(this.gameObject);
		}
		else
		{
			Instance = this;
		}
	}
}
