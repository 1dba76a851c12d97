using UnityEngine;

public class FireLightControl : MonoBehaviour {
	
	private Light fireLight;
	private float randomValue;
	
	[Range(0.0f, 8.0f)]
	public float minIntensity = 1.5f;
	[Range(0.0f, 8.0f)]
	public float maxIntensity = 2.5f;
	
	private void Start() {
		//Get a reference to the Light component
		fireLight = GetComponent<Light>();
		//Set off-set value to something random 
        randomValue = Random.Range(0.0f, 65000.0f);
	}

	private void Update () 
	{
		// A random fixed x gives each light its own noise row, so several fires flicker out of
		// step. Lerp clamps the noise, keeping intensity within min to max.
		float noise = Mathf.PerlinNoise (randomValue, Time.time);
		fireLight.intensity = Mathf.Lerp (minIntensity, maxIntensity, noise);
	}
}
