/*
 * Pulses a UI image's brightness, and optionally its alpha, for fadeOutDuration seconds. It then
 * eases the image back to its original colour at full opacity over one second. If no image can be
 * found, Start returns before launching the coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class HighlightSprite : MonoBehaviour {
	public Image imageToHighlight;

	public float startAlpha = 0.3f;
	public float fadeOutDuration = 10; 		// in seconds
	public float highlightSpeed = 3;

	public Color startColor;
	public bool lerpAlpha;

	private float fadeOutTimer = -1;

	private float brightnessVal;
	private float alphaVal;

	void Start () 
	{
		if (imageToHighlight == null) 
		{
			Debug.LogWarning ("Please assign image to highlight");
			if (GetComponent<Image> () != null) 
			{
				imageToHighlight = GetComponent<Image> ();
			} else {
				return;
			}
		}

		// Brightness is always added to this saved colour, not to the current one.
		startColor = imageToHighlight.color;

		imageToHighlight.color = new Color (
			startColor.r, 
			startColor.g, 
			startColor.b, 
			startAlpha);

		StartCoroutine (PingPongHighlightCoroutine ());
	}
		

	IEnumerator PingPongHighlightCoroutine ()
	{
		fadeOutTimer = fadeOutDuration;
		while (fadeOutTimer > 0) 
		{
			fadeOutTimer -= Time.deltaTime;

			// With highlightSpeed 3 this ramps at 0.3 per second between 0 and startAlpha, and the
			// clamp caps it at 0.2.
			brightnessVal = Mathf.Clamp (
								Mathf.PingPong (
									Time.time * (highlightSpeed * 0.1f), startAlpha), 
								0, 0.2f);

			// Offsetting by startAlpha shifts the phase, and alpha swings between 0 and 1.
			alphaVal = Mathf.PingPong (Time.time * (highlightSpeed * 0.1f) + startAlpha, 1);

			if (lerpAlpha) 
			{
				imageToHighlight.color = new Color (
					startColor.r + brightnessVal, 
					startColor.g + brightnessVal, 
					startColor.b + brightnessVal, 
					alphaVal);
			} 
			else 
			{
				imageToHighlight.color = new Color (
					startColor.r + brightnessVal, 
					startColor.g + brightnessVal, 
					startColor.b + brightnessVal, 
					1);
			}

			yield return 0;
		}

		// slowly fade out effect

		fadeOutTimer = 1;
		float oldAplha = lerpAlpha ? alphaVal : 1;
		float oldBrightness = brightnessVal;
		while (fadeOutTimer > 0)
		{
			fadeOutTimer -= Time.deltaTime;

			// The timer counts down from 1 to 0, so alpha moves toward 1 and brightness toward 0.
			alphaVal = Mathf.Lerp (1, oldAplha, fadeOutTimer);
			brightnessVal = Mathf.Lerp (0, oldBrightness, fadeOutTimer);

			imageToHighlight.color = new Color (
				startColor.r + brightnessVal, 
				startColor.g + brightnessVal, 
				startColor.b + brightnessVal, 
				alphaVal);
			
			yield return 0;
		}
		yield break;
	}
}
