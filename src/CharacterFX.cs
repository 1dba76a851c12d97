/*
 * Drives a character's visual feedback: footstep particles chosen by ground material, a timed
 * startled effect, a sprint-fatigue vignette and an out-of-breath prompt. SurfaceChanged is fed by
 * CharacterCollision.OnColliderChanged. It swaps the current step particle instance for one made
 * from the prefab mapped to the new material, or from the default prefab. The footstep and jump
 * methods emit bursts from whichever instance is current. Update reads CharacterMotor's sprint
 * timer every frame to set the vignette and the prompt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One inspector row mapping a set of materials to the step particle prefab used on them.
/// </summary>
[System.Serializable]
public class MaterialWithParticles
{
	public Material[] materials;
	public GameObject stepParticle;
	public ParticleSystem hitParticle;
}

public class CharacterFX : MonoBehaviour
{
	//Particleholders
	public GameObject stepParticleInstance;

	public GameObject defaultStepParticle;

	//Startled
	public GameObject startledParticle;

	//Vignette
	public UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration vignette;
	bool isVignetting = false;
	float vignetteStartIntensity;

	CharacterMotor charMotor;

	[Header("CHOOSE PARTICLE PREFABS")]
	//Material to Particle mapping
	public MaterialWithParticles[] materialToParticleList;
	#region Initialization
	CharacterInput cInput;
	GameObject outOfBreathText;
	#endregion

	void Start()
	{
		startledParticle.SetActive(false);
		vignetteStartIntensity = vignette.intensity;
		charMotor = GetComponent<CharacterMotor>();

		OutOfBreathInitialize();

	}

	void OutOfBreathInitialize()
	{
		cInput = GetComponent<CharacterInput>();

		// Player id 0 gets the sprintOutOfBreathPC object and any other id gets the controller
		// one; both come from SceneMaster.Instance.
		if (cInput.PlayerInput.id == 0)
		{
			outOfBreathText = SceneMaster.Instance.sprintOutOfBreathPC;
		}
		else
		{
			outOfBreathText = SceneMaster.Instance.sprintOutOfBreathController;
		}

		outOfBreathText.SetActive(false);
	}

	public void FootstepWalk()
	{
		if (stepParticleInstance != null)
		{
			stepParticleInstance.GetComponent<ParticleSystem>().Emit(5);
		}

	}

	public void FootstepRun()
	{
		if (stepParticleInstance != null)
		{
			stepParticleInstance.GetComponent<ParticleSystem>().Emit(8);
		}
	}
	public void FootstepTurn()
	{
		if (stepParticleInstance != null)
		{
			stepParticleInstance.GetComponent<ParticleSystem>().Emit(2);
		}
	}

	public void JumpEvent()
	{
		if (stepParticleInstance != null)
		{
			stepParticleInstance.GetComponent<ParticleSystem>().Emit(8);
		}
	}

	public void LandEvent()
	{
		if (stepParticleInstance != null)
		{
			stepParticleInstance.GetComponent<ParticleSystem>().Emit(12);
		}
	}

	public void StartledParticles()
	{
		startledParticle.SetActive(true);
		// Cancelling first restarts the 5 second timer, so repeated startles keep the effect
		// visible until 5 seconds after the last one.
		CancelInvoke("HideStartledParticle");
		Invoke("HideStartledParticle", 5);
	}

	void HideStartledParticle()
	{
		startledParticle.SetActive(false);
	}

	public void SurfaceChanged(Material m, GameObject owner)
	{

		if (owner != gameObject) return;
		bool materialMatched = false;

		for (int parentIndex = 0; parentIndex < materialToParticleList.Length; parentIndex++) //for each row in materialToParticleList
		{
			for (int childIndex = 0; childIndex < materialToParticleList[parentIndex].materials.Length; childIndex++) //for each material in the row
			{
				// Null entries are skipped, so an unassigned slot never matches a null material.
				if (materialToParticleList[parentIndex].materials[childIndex] == null) continue;

				if (materialToParticleList[parentIndex].materials[childIndex] == m) //If mats match
				{
					//Is match
					materialMatched = true;
					SetToParticle(ref stepParticleInstance, ref materialToParticleList[parentIndex].stepParticle);
				}
			}
		}

		if (materialMatched)
		{
			return;
		}
		else
		{
			//No match was found, fall back on default particles
			SetAllToDefaultParticles();
			return;
		}
	}

	void SetAllToDefaultParticles()
	{
		SetToParticle(ref stepParticleInstance, ref defaultStepParticle);
	}

	/// <summary>
	/// Keeps the current instance when no prefab is given. Otherwise the old instance is destroyed
	/// after 2 seconds, giving its particles time to play out. The new one goes under the old one's
	/// parent, or the scene root if there was none, and is moved .66 units down in world space.
	/// </summary>
	void SetToParticle(ref GameObject particleHolder, ref GameObject particleToInstantiateInstead)
	{
		Transform tempHolderTransform = null;

		if (particleToInstantiateInstead == null) return;

		if (particleHolder != null)
		{
			tempHolderTransform = particleHolder.transform.parent;
			Destroy(particleHolder.gameObject, 2f);
		}

		particleHolder = null;

		particleHolder = Instantiate(particleToInstantiateInstead);

		particleHolder.transform.SetParent(tempHolderTransform, false);

		particleHolder.transform.position -= Vector3.up * .66f;
	}

	public void OutOfBreath(float duration)
	{
		// isVignetting stops a second call from starting an overlapping coroutine while one is
		// running.
		if (!isVignetting)
		{
			StartCoroutine(OutOfBreathCoroutine(duration));
		}
	}

	void Update()
	{
		// The vignette reacts once sprintTimer drops below maxSprintDuration / 1.2, about 3.33
		// with the default 4. At a timer of 1 the added intensity is (4 - 1) / 4 / 2 = .375, and
		// it reaches .5 when the timer is empty.
		if(charMotor.sprintTimer < charMotor.maxSprintDuration / 1.2f)
		{
			float sinceLastSprint = charMotor.maxSprintDuration - charMotor.sprintTimer;
			float intensity = sinceLastSprint / charMotor.maxSprintDuration;
			vignette.intensity = vignetteStartIntensity + (intensity/2);

			if(charMotor.sprintTimer < 0.05f)
			{
				outOfBreathText.SetActive(true);
			}
			else
			{
				outOfBreathText.SetActive(false);
			}

		}
		else
		{
			outOfBreathText.SetActive(false);
		}
	}

	IEnumerator OutOfBreathCoroutine(float duration)
	{
		isVignetting = true;
		vignette.intensity = vignetteStartIntensity + .4f;
		yield return new WaitForSeconds(duration);
		vignette.intensity = vignetteStartIntensity;
		isVignetting = false;
	}

	#region ONSCENELOAD

	void OnEnable()
	{
		CharacterCollision.OnColliderChanged += SurfaceChanged;

	}

	void OnDisable()
	{
		CharacterCollision.OnColliderChanged -= SurfaceChanged;

	}

	#endregion
}
