/*
 * Rotates the object each frame about its local x and y axes at set degrees per second.
 */
using UnityEngine;

public class SunControl : MonoBehaviour {

	[Range(-10.0f, 10.0f)]
	public float sunRotationSpeed_x;
	[Range(-10.0f, 10.0f)]
	public float sunRotationSpeed_y;
	
	private void Update() {
		gameObject.transform.Rotate(sunRotationSpeed_x * Time.deltaTime, sunRotationSpeed_y * Time.deltaTime, 0.0f);
    }
}
