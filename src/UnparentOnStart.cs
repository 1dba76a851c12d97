using UnityEngine;

public class UnparentOnStart : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Moves the object to the scene root. Its world position, rotation and scale are kept.
		transform.parent = null;
	}
}
