/*
 * Slides the object along its local x and z axes each frame at per-second speeds, leaving y
 * unchanged.
 */
using UnityEngine;

public class CloudsControl : MonoBehaviour {
	
	[Range(-10.0f, 10.0f)]
	public float cloudsMoveSpeed_x;
	[Range(-10.0f, 10.0f)]
	public float cloudsMoveSpeed_z;
	
	private void Update() {
		gameObject.transform.Translate(	cloudsMoveSpeed_x * Time.deltaTime, 
										0.0f, 
										cloudsMoveSpeed_z * Time.deltaTime );
    }
}
