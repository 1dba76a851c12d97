/*
 * Moves the object each frame along its own local axes, at a separate speed per axis in units per
 * second.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour {

	[Range(-10.0f, 10.0f)]
	public float cameraMoveSpeed_x;
	[Range(-10.0f, 10.0f)]
	public float cameraMoveSpeed_y;
	[Range(-10.0f, 10.0f)]
	public float cameraMoveSpeed_z;
	
	private void Update() {
		gameObject.transform.Translate(	cameraMoveSpeed_x * Time.deltaTime, 
										cameraMoveSpeed_y * Time.deltaTime, 
										cameraMoveSpeed_z * Time.deltaTime );
    }
}
