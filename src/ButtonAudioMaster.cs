using UnityEngine;

/// <summary>
/// Persistent singleton that plays the menu buttons' sounds on one shared AudioSource.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class ButtonAudioMaster : MonoBehaviour {

	public static ButtonAudioMaster Instance;

	private AudioSource audioSource;

	void Awake()
	{
		CreateSingleton();
		audioSource = GetComponent<AudioSource>();
	}

	public void Play(AudioClip clip)
	{
		audioSource.clip = clip;
		audioSource.Play();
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
