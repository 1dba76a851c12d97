/*
 * Plays a character's footstep, jump, landing, breathing, hit and wind sounds, choosing clips by
 * the ground under it. SurfaceChanged listens to the static CharacterCollision.OnColliderChanged
 * event and ignores other characters. It then swaps the five current clip arrays for the matching
 * row of materialSoundAndParticleData, or for copies of the defaults when no row matches. The
 * footstep and jump methods pick a random clip from those current arrays and randomize pitch and
 * volume. Update drives the wind loop from the CharacterMotor's goingFast flag and in-air timer.
 */
using UnityEngine;

/// <summary>
/// One inspector row: every material listed here shares the clip arrays below, and a null or empty
/// array falls back to the matching default array.
/// </summary>
[System.Serializable]
public class MaterialWithSounds
{
	public Material[] materials;

	public AudioClip[] walkAudioClips;
	public AudioClip[] jumpAudioClips;
	public AudioClip[] landAudioClips;
	public AudioClip[] runAudioClips;
	public AudioClip[] hitAudioClips;
}

public class CharacterAudio : MonoBehaviour
{
	public AudioSource airWindAudioSource;
	public AudioClip airWindAudioClip;
	public AudioSource dropAudioSource;
	CharacterMotor charMotor;

	//Footsteps
	[Header("Footsteps")]
	public AudioSource walkAudioSource;

	public AudioSource runAudioSource;

	public AudioSource jumpAudioSource;

	public AudioSource landAudioSource;

	public AudioSource hitAudioSource;

	public AudioSource breatheAudioSource;

	public AudioClip[] defaultWalkAudioClips;

	public AudioClip[] defaultRunAudioClips;

	public AudioClip[] defaultJumpAudioClips;
	public AudioClip[] defaultLandAudioClips;
	public AudioClip[] defaultHitAudioClips;

	[Header("Declare what sound to play on what material here.")]
	public MaterialWithSounds[] materialSoundAndParticleData;

	/// <summary>
	/// Filled by Start and SurfaceChanged; each array is either a row's own array or a fresh copy
	/// of a default array, never the default array itself.
	/// </summary>
	[Header("Readonly")]
	public AudioClip[] currentWalkAudioClips;

	public AudioClip[] currentRunAudioClips;

	public AudioClip[] currentJumpAudioClips;

	public AudioClip[] currentLandAudioClips;

	public AudioClip[] currentHitAudioClips;

	public float minAirTimeForSound = .5f; 

	void Start()
	{
		// Fills the current arrays before any footstep or surface event can read them.
		SetAllToDefaultAudioClips();
		charMotor = GetComponent<CharacterMotor>();
	}

	void Update()
	{
		HandleInAir();

	}

	public void HeavyBreathing()
	{
		Debug.Log("playing heavy breather");

		if(!breatheAudioSource.isPlaying)
			breatheAudioSource.Play();
	}

	public void FootstepWalk()
	{
		if (currentWalkAudioClips.Length > 0)
		{
			walkAudioSource.clip = currentWalkAudioClips[Random.Range(0, currentWalkAudioClips.Length)];
			walkAudioSource.pitch = Random.Range(.8f, 1f);
			walkAudioSource.volume = Random.Range(.6f, .8f);
			// Scales volume by forward speed as a fraction of speedForward: at
			// controllerVelocity.z 4 and speedForward 8, a rolled .7 becomes .35.
			walkAudioSource.volume *= (charMotor.controllerVelocity.z / charMotor.speedForward);

			walkAudioSource.Play();
		}
	}



	public void FootstepRun()
	{
		runAudioSource.volume = Random.Range(0.8f, 1f);
		runAudioSource.volume *= (charMotor.controllerVelocity.z / charMotor.speedForward);
		runAudioSource.pitch = Random.Range(1f, 1.2f);

		// With no run clips the run step reuses a walk clip, keeping the run pitch and volume set
		// above; with neither array filled it stays silent.
		if (currentRunAudioClips.Length < 1)
		{

			if (currentWalkAudioClips.Length > 0)
			{
				runAudioSource.clip = currentWalkAudioClips[Random.Range(0, currentWalkAudioClips.Length)];
				runAudioSource.Play();
			}

		}
		else
		{
			runAudioSource.clip = currentRunAudioClips[Random.Range(0, currentRunAudioClips.Length)];
			runAudioSource.Play();
		}
	}

	public void FootstepTurn()
	{
		// Unlike FootstepWalk, the turn step's volume is not scaled by forward speed, so it stays
		// loud at zero forward speed.
		if (currentWalkAudioClips.Length > 0)
		{
			walkAudioSource.clip = currentWalkAudioClips[Random.Range(0, currentWalkAudioClips.Length)];
			walkAudioSource.pitch = Random.Range(.8f, 1.2f);
			walkAudioSource.volume = Random.Range(.9f, 1f);

			walkAudioSource.Play();
		}
	}

	public void JumpEvent()
	{
		if (currentJumpAudioClips.Length > 0)
		{
			jumpAudioSource.clip = currentJumpAudioClips[Random.Range(0, currentJumpAudioClips.Length)];
			jumpAudioSource.pitch = Random.Range(.6f, 1f);
			jumpAudioSource.volume = Random.Range(.9f, 1f);
			jumpAudioSource.Play();
		}
	}

	public void LandEvent()
	{
		// Without land clips the landing plays a jump clip through JumpEvent, with jump pitch and
		// volume, and returns before the land settings below; with neither array filled it plays
		// nothing.
		if (currentLandAudioClips.Length > 0)
		{
			landAudioSource.clip = currentLandAudioClips[Random.Range(0, currentLandAudioClips.Length)];
		}
		else if (currentJumpAudioClips.Length > 0)
		{
			JumpEvent();		//Plays Jump Event
			return;
		}
		else
		{
			return;
		}
		
		landAudioSource.pitch = Random.Range(.6f, .8f);
		landAudioSource.volume = Random.Range(.9f, 1f);

		landAudioSource.Play();
	}

	public void SurfaceChanged(Material m, GameObject owner)
	{
		// OnColliderChanged is static and shared by every character, so events for other owners
		// are ignored.
		if (owner != gameObject) return;

		bool materialMatched = false;

		for (int parentIndex = 0; parentIndex < materialSoundAndParticleData.Length; parentIndex++) //for each row in materialSoundAndParticleData
		{
			for (int childIndex = 0; childIndex < materialSoundAndParticleData[parentIndex].materials.Length; childIndex++) //for each material in the row
			{
				// Every matching entry reassigns all five arrays, so when a material appears in
				// several rows the last row wins.
				if(materialSoundAndParticleData[parentIndex].materials[childIndex] == m) //If mats match
				{
					//Is match
					materialMatched = true;

					AssignNewAudioClip(ref currentWalkAudioClips, materialSoundAndParticleData[parentIndex].walkAudioClips, defaultWalkAudioClips);
					AssignNewAudioClip(ref currentRunAudioClips, materialSoundAndParticleData[parentIndex].runAudioClips, defaultRunAudioClips);
					AssignNewAudioClip(ref currentJumpAudioClips, materialSoundAndParticleData[parentIndex].jumpAudioClips, defaultJumpAudioClips);
					AssignNewAudioClip(ref currentLandAudioClips, materialSoundAndParticleData[parentIndex].landAudioClips, defaultLandAudioClips);
					AssignNewAudioClip(ref currentHitAudioClips, materialSoundAndParticleData[parentIndex].hitAudioClips, defaultHitAudioClips);
				}
			}
		}

		if (materialMatched)
		{
			return;
		}
		else
		{
			//No match was found, fall back on default audio
			SetAllToDefaultAudioClips();
			return;
		}
	}
	/// <summary>
	/// A non-empty newClips array is used as is, by reference; otherwise the defaults are copied
	/// element by element into a new array, so the current array never shares storage with the
	/// default one.
	/// </summary>
	void AssignNewAudioClip(ref AudioClip[] currentClips, AudioClip[] newClips, AudioClip[] fallbackDefaultClips)
	{
		if (newClips != null && newClips.Length > 0)
		{
			currentClips = newClips;
		}
		else
		{
			currentClips = new AudioClip[fallbackDefaultClips.Length];

			for (int i = 0; i < fallbackDefaultClips.Length; i++)
			{
				currentClips[i] = fallbackDefaultClips[i];
			}
		}
	}
	void SetAllToDefaultAudioClips()
	{
		// Passing null forces every category onto a copy of its defaults.
		AssignNewAudioClip(ref currentWalkAudioClips, null, defaultWalkAudioClips);
		AssignNewAudioClip(ref currentRunAudioClips, null, defaultRunAudioClips);
		AssignNewAudioClip(ref currentJumpAudioClips, null, defaultJumpAudioClips);
		AssignNewAudioClip(ref currentLandAudioClips, null, defaultLandAudioClips);
		AssignNewAudioClip(ref currentHitAudioClips, null, defaultHitAudioClips);
	}

	#region AIR
	void HandleInAir()
	{
		if (airWindAudioSource.clip == null)
		{
			airWindAudioSource.clip = airWindAudioClip;
		}

		if (charMotor.goingFast)
		{
			if (!airWindAudioSource.isPlaying)
			{
				airWindAudioSource.Play();
			}

			// Volume rises with time in the air and reaches full volume after 4 seconds: 2 seconds
			// gives .5.
			float windVolume = charMotor.inAirTimer / 4f;
			airWindAudioSource.volume = Mathf.Clamp(windVolume, 0, 1);
		}
		else
		{
			airWindAudioSource.Stop();
		}
	}

	public void PlayHitAudio()
	{
		if (!dropAudioSource.isPlaying)
		{
			dropAudioSource.Play();
		}
	}


	#endregion

	#region ONSCENELOAD

	void OnEnable()
	{
		// Subscribing on enable and unsubscribing on disable keeps a disabled character from
		// reacting and drops the static event's reference to this component.
		CharacterCollision.OnColliderChanged += SurfaceChanged;

	}

	void OnDisable()
	{
		CharacterCollision.OnColliderChanged -= SurfaceChanged;

	}

	#endregion
}
