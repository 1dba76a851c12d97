/*
 * Drives a full-screen black fade on one or two UI Images: Start makes them opaque, then fades
 * them clear after half a second when no SceneMaster exists; otherwise the clear fade comes from
 * MultiScreenMaster's finished-initializing event one second later. Fades are CrossFadeAlpha
 * tweens, and the coroutines run to their end as soon as they start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CameraFadein : MonoBehaviour 
{
	public Image faderImg;
	public Image faderSecondaryImg;
	public float fadeDuration = 5;


	void Start () 
	{
		// When either image is missing, both are taken from SceneMaster wherever its fader exists,
		// replacing one already assigned.
		if (faderImg == null || faderSecondaryImg == null) 
		{
			if (SceneMaster.Instance != null) 
			{
				if (SceneMaster.Instance.faderPC != null) 
				{
					faderImg = SceneMaster.Instance.faderPC;
				}
				if (SceneMaster.Instance.faderController != null) 
				{
					faderSecondaryImg = SceneMaster.Instance.faderController;
				}
			}
		}
		SetToBlack ();
		if (SceneMaster.Instance == null) 
		{
			Invoke ("FadeToClear", 0.5f);
		}
	}

	void MultiScreenMaster_OnFinishedInitializing ()
	{
		Invoke ("FadeToClear", 1);
	}

	public void FadeToBlack()
	{
		StopAllCoroutines ();
		StartCoroutine (FadeToBlackCoroutine ());
	}

	public void SetToBlack()
	{
		if (faderImg == null) 
		{
			Debug.LogWarning ("No fader img assigned!");
			return;
		}
		faderImg.enabled = true;
		faderImg.color = Color.black;
		// The colour leaves the canvas alpha of an earlier fade to clear alone, so it is set too.
		faderImg.CrossFadeAlpha (1, 0, true);

		if (faderSecondaryImg != null) 
		{
			faderSecondaryImg.enabled = true;
			faderSecondaryImg.color = Color.black;
			faderSecondaryImg.CrossFadeAlpha (1, 0, true);
		}
	}

	public void FadeToClear()
	{
		StopAllCoroutines ();
		StartCoroutine (FadeInCoroutine ());
	}

	IEnumerator FadeInCoroutine()
	{
		if (faderImg == null) 
		{
			Debug.LogWarning ("No fader img assigned!");
			yield break;
		}
		// Snaps back to opaque first, so every fade to clear starts from full black.
		SetToBlack ();

		// This fade uses the current duration; with SceneMaster present, later fades in either
		// direction last 2 seconds.
		float storedFadetime = fadeDuration;
		if (SceneMaster.Instance != null) 
		{
			fadeDuration = 2;
		}
		faderImg.CrossFadeAlpha (0, storedFadetime, true);

		if (faderSecondaryImg != null) 
		{
			faderSecondaryImg.enabled = true;
			faderSecondaryImg.CrossFadeAlpha (0, storedFadetime, true);
		}
	}

	IEnumerator FadeToBlackCoroutine()
	{
		if (faderImg == null) 
		{
			Debug.LogWarning ("No fader img assigned!");
			yield break;
		}

		faderImg.enabled = true;
		faderImg.CrossFadeAlpha (1, fadeDuration, true);

		if (faderSecondaryImg != null) 
		{
			faderSecondaryImg.enabled = true;
			faderSecondaryImg.CrossFadeAlpha (1, fadeDuration, true);
		}
	}

	void OnEnable()
	{
		// Subscribing per enable and removing on disable keeps the static event from calling a
		// disabled or destroyed fader.
		MultiScreenMaster.OnFinishedInitializing += MultiScreenMaster_OnFinishedInitializing;
	}

	void OnDisable()
	{
		MultiScreenMaster.OnFinishedInitializing -= MultiScreenMaster_OnFinishedInitializing;
	}
}
