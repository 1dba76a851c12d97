// Stand-in for the Unity engine (UnityEngine): HingeJoint turning its body about the local Y axis, JointMotor and JointLimits.
using System;

namespace UnityEngine
{
	[RequireComponent(typeof(Rigidbody))]
	public sealed class HingeJoint : Component
	{
		public bool useMotor;
		public JointMotor motor;
		public bool useLimits;
		public JointLimits limits;
		[NonSerialized] bool started;
		[NonSerialized] Quaternion rest;
		[NonSerialized] float angle;
		[NonSerialized] float speed;

		public float velocity
		{
			get { return speed; }
		}

		internal void Turn(float dt)
		{
			if (!started)
			{
				started = true;
				rest = transform.localRotation;
			}
			float next = angle;
			if (useMotor && !GetComponent<Rigidbody>().isKinematic)
			{
				// motor.force is never read: the angle moves at exactly targetVelocity, while
				// Unity's motor is bounded by that force.
				next += motor.targetVelocity * dt;
				if (useLimits)
				{
					next = Math.Max(limits.min, Math.Min(next, limits.max));
				}
			}
			speed = (next - angle) / dt;
			if (next != angle)
			{
				angle = next;
				transform.localRotation = rest * Quaternion.AngleAxis(angle, Vector3.up);
			}
		}
	}

	public struct JointMotor
	{
		public float force;
		public float targetVelocity;
	}

	public struct JointLimits
	{
		public float min;
		public float max;
	}
}
