// Stand-in for the Unity engine (UnityEngine): Rigidbody, a body moved by the physics step, and ForceMode.
using System;

namespace UnityEngine
{
	public sealed class Rigidbody : Component
	{
		public float mass = 1f;
		public bool useGravity = true;
		public bool isKinematic;
		[NonSerialized] public Vector3 velocity;
		[NonSerialized] Vector3? targetPosition;
		[NonSerialized] Quaternion? targetRotation;

		static Rigidbody()
		{
			Physics.Hook();
		}

		public Vector3 position
		{
			get { return transform.position; }
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (!isKinematic)
			{
				// Velocity changes at once here, while Unity applies an added force during the
				// next physics step.
				velocity += mode == ForceMode.VelocityChange ? force : mode == ForceMode.Impulse ? force / mass : force * (Time.fixedDeltaTime / mass);
			}
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			// The position is ignored, so no torque is added, unlike Unity.
			AddForce(force, mode);
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 p = transform.position;
			float distance = Vector3.Distance(p, explosionPosition);
			if (explosionRadius > 0f && distance > explosionRadius)
			{
				return;
			}
			float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
			AddForce((p - explosionPosition + Vector3.up * upwardsModifier).normalized * (explosionForce * falloff), mode);
		}

		public void MovePosition(Vector3 position)
		{
			targetPosition = position;
		}

		public void MoveRotation(Quaternion rot)
		{
			targetRotation = rot;
		}

		internal bool Advance(float dt)
		{
			bool moved = targetPosition.HasValue;
			if (moved)
			{
				velocity = (targetPosition.Value - transform.position) / dt;
				transform.position = targetPosition.Value;
				targetPosition = null;
			}
			if (targetRotation.HasValue)
			{
				transform.rotation = targetRotation.Value;
				targetRotation = null;
			}
			bool hinged = GetComponent<HingeJoint>() != null;
			if (hinged)
			{
				velocity = Vector3.zero;
			}
			if (isKinematic || hinged)
			{
				return false;
			}
			if (!moved)
			{
				if (useGravity)
				{
					velocity += Physics.gravity * dt;
				}
				transform.position += velocity * dt;
			}
			return true;
		}
	}

	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2
	}
}
