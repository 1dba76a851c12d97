/*
 * Hides and locks the cursor on start; setting locked switches visibility and lock mode together.
 */
using UnityEngine;

public class CursorLocker : MonoBehaviour {

	private bool wantLocked;

	public bool locked
	{
		get 
		{
			return wantLocked;
		}
		set 
		{
			wantLocked = value;
			Cursor.visible = !wantLocked;
			Cursor.lockState = wantLocked ? CursorLockMode.Locked : CursorLockMode.None;
		}
	}
	void Start(){
		locked = true;
	}
}
