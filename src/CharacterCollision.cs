/*
 * Tracks which collider the character stands on and pushes rigidbodies it walks into. Each frame,
 * Update reads CharacterMotor's ground hit. Only when that collider changes and has a Renderer
 * does it raise the static OnColliderChanged event, passing the renderer's shared material and
 * this GameObject as owner.
 */
using UnityEngine;

public class CharacterCollision : MonoBehaviour
{
	
	Collider previousGroundCollider;
	CharacterMotor characterMotor;
	CharacterInput charInput;
	[Header("Readonly")]

	public Material currentGroundMaterial;
	Vector3 impactForce;
	public float pushAwayPower = 15f;
	#region DELEGATES (EVENTS)

	public static event GroundColliderAction OnColliderChanged;

	public delegate void GroundColliderAction(Material m, GameObject owner);

	#endregion

	void Start()
	{
		charInput = GetComponent<CharacterInput>();
		characterMotor = GetComponent<CharacterMotor>();
	}

	/// <summary>
	/// Only bodies with a Rigidbody are pushed; the push runs along the move direction, plus an
	/// upward part equal to the normal's y of the ground within 10 units below.
	/// </summary>
	public void OnControllerColliderHit(ControllerColliderHit hit)
	{
		if (hit.collider.GetComponent<Rigidbody>() != null)
		{
			RaycastHit groundBelow;
			Vector3 upwardForce = Vector3.zero;
			if (Physics.Raycast(transform.position, Vector3.down, out groundBelow, 10f))
			{
				// On flat ground the normal's y is 1, so with the default pushAwayPower of 15 the
				// impulse is 15 along the move direction plus 1 upward.
				upwardForce = Vector3.up * groundBelow.normal.y;
			}
			impactForce = hit.moveDirection.normalized * pushAwayPower + upwardForce;
			hit.collider.GetComponent<Rigidbody>().AddForceAtPosition(impactForce, hit.point, ForceMode.Impulse);

			//Collision Sound
			if (hit.collider.GetComponent<CollisionSound>() != null)
			{
				hit.collider.GetComponent<CollisionSound>().AddPlayerCollision(hit.moveDirection.magnitude);
				charInput.SoftVibrate();
			}

		}

	}

	void Update()
	{
		if (characterMotor.grounded && characterMotor.lastGroundHit.collider != null)
		{
			// The collider is remembered even when it has no Renderer, so such a surface raises no
			// event and currentGroundMaterial keeps its last value.
			if (characterMotor.lastGroundHit.collider == previousGroundCollider) return;

			previousGroundCollider = characterMotor.lastGroundHit.collider;

			if (characterMotor.lastGroundHit.collider.GetComponent<Renderer>() != null)
			{
				currentGroundMaterial = characterMotor.lastGroundHit.collider.GetComponent<Renderer>().sharedMaterial;

				if (OnColliderChanged != null)
				{
					OnColliderChanged(currentGroundMaterial, gameObject); //Notifies CharacterFX and CharacterAudio
				}
			}

		}
	}


}
