using UnityEngine;

/// <summary>
/// Disables colliders on start.
/// </summary>
public class HideCollidersOnStart : MonoBehaviour {

	void Start () {
		// Handles only the first Collider on this object; any others stay enabled.
		if(GetComponent<Collider>()!=null)
		{
			GetComponent<Collider>().enabled=false;
		}
	}
}
