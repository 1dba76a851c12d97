/*
 * Each enable instantly adds forward velocity of force plus one unit upward, ignoring mass.
 */
using UnityEngine;

public class AddForceOnStart : MonoBehaviour
{
	public float force = 30f;

	void OnEnable()
	{
		GetComponent<Rigidbody>().AddForce (transform.forward * force + Vector3.up, ForceMode.VelocityChange);
	}
	void Update()
	{

	}
}
