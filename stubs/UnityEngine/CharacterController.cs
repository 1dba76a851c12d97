// Stand-in for the Unity engine (UnityEngine): CharacterController, an upright collider moved by scripts and pushed out of what it walks into, and ControllerColliderHit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class CharacterController : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;
		public Vector3 center;
		[NonSerialized] Vector3 lastVelocity;
		[NonSerialized] float fallSpeed;
		[NonSerialized] bool onGround;

		public Vector3 velocity
		{
			get { return lastVelocity; }
		}

		internal override void Bounds(out Vector3 min, out Vector3 max)
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
			Vector3 e = new Vector3(r, Math.Max(height * Math.Abs(s.y) * 0.5f, r), r);
			Vector3 p = transform.TransformPoint(center);
			min = p - e;
			max = p + e;
		}

		/// <summary>
		/// Unity sweeps a capsule and returns CollisionFlags, but this stub returns nothing, treats
		/// the controller as a box and moves the vertical part first, then the horizontal part,
		/// pushing out of overlaps after each.
		/// </summary>
		public void Move(Vector3 motion)
		{
			Vector3 start = transform.position;
			List<Collider> others = Physics.Colliders(null).FindAll(o => !o.isTrigger && o != this && !Physics.Ignored(this, o));
			List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
			others.ForEach(o => o.Refresh());
			onGround = false;
			transform.position = start + new Vector3(0f, motion.y, 0f);
			Refresh();
			Resolve(others, hits, motion, true);
			transform.position += new Vector3(motion.x, 0f, motion.z);
			Refresh();
			Resolve(others, hits, motion, false);
			lastVelocity = Time.deltaTime > 0f ? (transform.position - start) / Time.deltaTime : Vector3.zero;
			foreach (ControllerColliderHit hit in hits)
			{
				gameObject.SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
			}
		}

		void Resolve(List<Collider> others, List<ControllerColliderHit> hits, Vector3 motion, bool vertical)
		{
			foreach (Collider o in others)
			{
				if (!Physics.Penetration(this, o, vertical ? 1 : 0, vertical ? 1 : 2, out Vector3 push) || vertical && Math.Abs(push.y) > Math.Abs(motion.y) + 1e-3f)
				{
					continue;
				}
				transform.position += push;
				Shift(push);
				onGround |= push.y > 0f;
				if (!hits.Exists(h => h.collider == o))
				{
					hits.Add(new ControllerColliderHit(o, Physics.Clamp((min + max) * 0.5f, o.min, o.max), push.normalized, motion.normalized, motion.magnitude));
				}
			}
		}

		/// <summary>
		/// Unity's SimpleMove returns whether the controller is grounded, but this one returns
		/// nothing.
		/// </summary>
		public void SimpleMove(Vector3 speed)
		{
			fallSpeed = onGround ? 0f : fallSpeed;
			fallSpeed += Physics.gravity.y * Time.deltaTime;
			Move(new Vector3(speed.x, fallSpeed, speed.z) * Time.deltaTime);
		}
	}

	public class ControllerColliderHit
	{
		internal ControllerColliderHit(Collider collider, Vector3 point, Vector3 normal, Vector3 moveDirection, float moveLength)
		{
			this.collider = collider;
			this.point = point;
			this.normal = normal;
			this.moveDirection = moveDirection;
			this.moveLength = moveLength;
		}

		public Collider collider { get; }
		public Vector3 point { get; }
		public Vector3 normal { get; }
		public Vector3 moveDirection { get; }
		public float moveLength { get; }
	}
}
