using UnityEngine;

/// <summary>
/// Persistent singleton playing the music clip of the current music state.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioMaster : MonoBehaviour {

	public static AudioMaster Instance;

	public AudioClip introMusic;
	public AudioClip explorationMusic;
	public AudioClip competitionMusic;

	private AudioSource music;
	private GameMusicState musicState;

	void Awake()
	{
		CreateSingleton();
		music = GetComponent<AudioSource>();
	}

	/// <summary>
	/// Switching to the state already playing keeps the music running; None stops it.
	/// </summary>
	public void SwitchToMusicState(GameMusicState state)
	{
		if (state == musicState)
			return;
		musicState = state;
		Debug.Log("Music state: " + state);
		if (state == GameMusicState.None)
		{
			music.Stop();
			return;
		}
		music.clip = state == GameMusicState.GameplayIntro ? introMusic : state == GameMusicState.GameplayExploration ? explorationMusic : competitionMusic;
		music.Play();
	}

	void CreateSingleton()
	{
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
