// Stand-in for the Unity engine (UnityEngine, UnityEngine.Audio): AudioSource and the mixer objects, kept as state (no sound).
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		float volumeValue = 1f;
		float panValue;
		[NonSerialized] bool playing;
		[NonSerialized] float startTime;

		public AudioClip clip { get; set; }
		public AudioMixerGroup outputAudioMixerGroup { get; set; }
		public float pitch { get; set; } = 1f;

		public float volume
		{
			get { return volumeValue; }
			set { volumeValue = Mathf.Clamp01(value); }
		}

		public float panStereo
		{
			get { return panValue; }
			set { panValue = Mathf.Clamp(value, -1f, 1f); }
		}

		public bool isPlaying
		{
			get { return playing && clip != null && (Time.unscaledTime - startTime) * Math.Abs(pitch) < clip.length; }
		}

		public void Play()
		{
			playing = true;
			startTime = Time.unscaledTime;
		}

		public void Stop()
		{
			playing = false;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.Play();
			Destroy(go, clip.length * Math.Max(Time.timeScale, 0.01f));
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
	}

	public class AudioMixerSnapshot : Object
	{
		public static AudioMixerSnapshot current { get; private set; }

		/// <summary>
		/// The snapshot takes over at once here and timeToReach is ignored, while Unity blends the
		/// mixer toward it over that many seconds.
		/// </summary>
		public void TransitionTo(float timeToReach)
		{
			current = this;
		}
	}
}
