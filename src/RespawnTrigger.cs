/*
 * Sends a character that enters the trigger to the first respawn location. It cuts that player's
 * camera to black, plays this object's sound and fades the camera back in after one second.
 */
using UnityEngine;
using System.Collections;

public class RespawnTrigger : MonoBehaviour {

	public Transform[] respawnLocations;

	void OnTriggerEnter(Collider other){
		if(other.gameObject.GetComponent<CharacterInput>() != null){
			StartCoroutine(RespawnCoroutine(other));
		}
	}

	IEnumerator RespawnCoroutine(Collider other){
		if(other.gameObject.GetComponent<CharacterInput>()){
			// Player id 0 uses player1Camera and any other id uses player2Camera; both branches
			// move the character to respawnLocations[0].
			if(other.gameObject.GetComponent<CharacterInput>().PlayerInput.id == 0){
				SceneMaster.Instance.player1Camera.GetComponent<CameraFadein>().SetToBlack();
				playAudio();
				other.transform.position = respawnLocations[0].position;
				yield return new WaitForSeconds(1.0f);
				SceneMaster.Instance.player1Camera.GetComponent<CameraFadein>().FadeToClear();
			}else{
				SceneMaster.Instance.player2Camera.GetComponent<CameraFadein>().SetToBlack();
				playAudio();
				other.transform.position = respawnLocations[0].position;
				yield return new WaitForSeconds(1.0f);
				SceneMaster.Instance.player2Camera.GetComponent<CameraFadein>().FadeToClear();
			}
		}
	}

	void playAudio(){
		AudioSource s = GetComponent<AudioSource>();
		// Stopping first makes a clip that is already playing restart from the beginning.
		s.Stop();
		s.Play();
	}
}
