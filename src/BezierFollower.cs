/*
 * Loops a Rigidbody along a BezierCurve: the normalized progress currentPos advances each physics
 * step, scaled by speedCurve, and the body steps toward the curve point there while turning to
 * face its motion.
 */
using UnityEngine;

public class BezierFollower : MonoBehaviour 
{
	public BezierCurve bezierCurve;
	public AnimationCurve speedCurve;
	[Header ("Readonly")]
	public float currentPos;
	public AudioSource audioLoop;

	private Rigidbody r;
	public float accuracy = 10;
	public float speed = 5;
	private Vector3 newPos;
	private Quaternion newRot;

	void Start () 
	{
		r = GetComponent<Rigidbody>();
		transform.position = bezierCurve.GetPointAt(0);
	}

	void FixedUpdate () 
	{
		// Pitch rises 0.1 for each multiple of speed in velocity: at speed 5 and moving 10 units
		// per second, pitch is 0.9.
		audioLoop.pitch = 0.7f + (r.velocity.magnitude / speed) * 0.1f;

		newPos = Vector3.MoveTowards (r.position, bezierCurve.GetPointAt (currentPos), (Time.fixedDeltaTime * accuracy) * speedCurve.Evaluate(currentPos));

		Vector3 targetDir = newPos - r.position;
		float step = speed * Time.deltaTime * 0.3f;
		Vector3 newDirection = Vector3.RotateTowards (transform.forward, targetDir, step, Time.deltaTime);
		Debug.DrawRay (transform.position, newDirection, Color.red);

		r.MovePosition (newPos);
		r.MoveRotation (Quaternion.LookRotation(newDirection));
		currentPos += Time.deltaTime * (0.01f * speed * speedCurve.Evaluate(currentPos));
		if (currentPos > 1) 
		{
			currentPos = 0;
		}
	}
}
