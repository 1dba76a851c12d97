/*
 * Keeps a trigger volume invisible and marks characters inside it as on a platform. While they
 * stay inside, it copies the moving rigidbody's velocity to their CharacterMotor, and it clears
 * the flag when they leave.
 */
using UnityEngine;

public class Platform : MonoBehaviour {

	public Rigidbody movingRigidbody;
	
	// Use this for initialization
	void Start () {
		if(GetComponent<Renderer>()!=null){
			GetComponent<Renderer>().enabled = false;
		}
	}

	public void OnTriggerEnter(Collider other){
		if(other.GetComponent<CharacterMotor>()!=null){
			other.GetComponent<CharacterMotor>().onPlatform = true;
		}
	}

	public void OnTriggerStay(Collider other){
		if(other.GetComponent<CharacterMotor>()!=null){
			other.GetComponent<CharacterMotor>().platformVelocity = movingRigidbody.velocity;
		}
	}
	
	public void OnTriggerExit(Collider other){
		if(other.GetComponent<CharacterMotor>()!=null){
			other.GetComponent<CharacterMotor>().onPlatform = false;
		}
	}
}
