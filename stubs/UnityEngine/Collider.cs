// Stand-in for the Unity engine (UnityEngine): Collider, BoxCollider and SphereCollider as world axis-aligned boxes.
using System;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		static int lastId;

		public bool enabled = true;
		public bool isTrigger;
		[NonSerialized] internal Rigidbody body;
		[NonSerialized] internal Vector3 min;
		[NonSerialized] internal Vector3 max;
		[NonSerialized] int id;

		static Collider()
		{
			Physics.Hook();
		}

		internal int Id
		{
			get { return id != 0 ? id : (id = ++lastId); }
		}

		internal abstract void Bounds(out Vector3 min, out Vector3 max);

		internal void Refresh()
		{
			Bounds(out min, out max);
		}

		internal void Shift(Vector3 offset)
		{
			min += offset;
			max += offset;
		}

		/// <summary>
		/// Bounds are the world axis-aligned box around the rotated box, so a rotated collider
		/// covers more space here than Unity's oriented box, and spheres likewise become cubes.
		/// </summary>
		internal void Box(Vector3 localCenter, Vector3 half, out Vector3 min, out Vector3 max)
		{
			Quaternion r = transform.rotation;
			Vector3 a = r * new Vector3(half.x, 0f, 0f);
			Vector3 b = r * new Vector3(0f, half.y, 0f);
			Vector3 c = r * new Vector3(0f, 0f, half.z);
			Vector3 e = new Vector3(Math.Abs(a.x) + Math.Abs(b.x) + Math.Abs(c.x), Math.Abs(a.y) + Math.Abs(b.y) + Math.Abs(c.y), Math.Abs(a.z) + Math.Abs(b.z) + Math.Abs(c.z));
			Vector3 p = transform.TransformPoint(localCenter);
			min = p - e;
			max = p + e;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override void Bounds(out Vector3 min, out Vector3 max)
		{
			Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
			Box(center, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)), out min, out max);
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override void Bounds(out Vector3 min, out Vector3 max)
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			Vector3 p = transform.TransformPoint(center);
			min = p - new Vector3(r, r, r);
			max = p + new Vector3(r, r, r);
		}
	}
}
