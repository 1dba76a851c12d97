// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform, the object hierarchy and its space.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		[NonSerialized] Transform parentTransform;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		Vector3 localPositionValue;
		Quaternion localRotationValue = Quaternion.identity;
		Vector3 localScaleValue = Vector3.one;

		public Vector3 localPosition
		{
			get { return localPositionValue; }
			set { localPositionValue = value; }
		}

		public Quaternion localRotation
		{
			get { return localRotationValue; }
			set { localRotationValue = value; }
		}

		public Vector3 localScale
		{
			get { return localScaleValue; }
			set { localScaleValue = value; }
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPositionValue : parentTransform.TransformPoint(localPositionValue); }
			set { localPositionValue = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotationValue : parentTransform.rotation * localRotationValue; }
			set { localRotationValue = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotationValue.eulerAngles; }
			set { localRotationValue = Quaternion.Euler(value); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }

		/// <summary>
		/// A bad index throws the list's ArgumentOutOfRangeException here, instead of Unity's
		/// 'Transform child out of bounds' exception.
		/// </summary>
		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// <summary>
		/// Only a direct child's exact name matches here, while Unity's Find also takes a
		/// slash-separated path through descendants.
		/// </summary>
		public Transform Find(string n)
		{
			foreach (Transform child in children)
			{
				if (child.name == n)
				{
					return child;
				}
			}
			return null;
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if (parentTransform != null)
			{
				parentTransform.children.Remove(this);
			}
			parentTransform = p;
			if (p != null)
			{
				p.children.Add(this);
				gameObject.MoveToScene(p.gameObject.sceneData);
			}
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				localScaleValue = p == null ? scale : Divide(scale, p.lossyScale);
			}
			Engine.RefreshTree(gameObject);
		}

		internal void ReplaceWith(Transform t)
		{
			t.parentTransform = parentTransform;
			t.children = children;
			t.localPositionValue = localPositionValue;
			t.localRotationValue = localRotationValue;
			t.localScaleValue = localScaleValue;
			if (parentTransform != null)
			{
				parentTransform.children[parentTransform.children.IndexOf(this)] = t;
			}
			foreach (Transform child in children)
			{
				child.parentTransform = t;
			}
			destroyed = true;
		}

		internal void AttachChild(Transform child)
		{
			child.parentTransform = this;
			children.Add(child);
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			// Here scale is applied per axis through lossyScale before rotating. Unity uses the
			// full local-to-world matrix, so the two differ under a rotated, non-uniformly scaled
			// parent.
			return position + rotation * Vector3.Scale(lossyScale, p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			return Divide(Quaternion.Inverse(rotation) * (p - position), lossyScale);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public Vector3 InverseTransformDirection(Vector3 direction)
		{
			return Quaternion.Inverse(rotation) * direction;
		}

		public Vector3 InverseTransformVector(Vector3 vector)
		{
			return Divide(Quaternion.Inverse(rotation) * vector, lossyScale);
		}

		public void Translate(Vector3 translation)
		{
			position += rotation * translation;
		}

		public void Translate(float x, float y, float z)
		{
			Translate(new Vector3(x, y, z));
		}

		public void Rotate(Vector3 eulers)
		{
			localRotationValue = localRotationValue * Quaternion.Euler(eulers);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle));
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-10f)
			{
				rotation = Quaternion.LookRotation(d);
			}
		}
	}

	public sealed class RectTransform : Transform
	{
		/// <summary>
		/// This value is stored on its own and never moves localPosition, unlike Unity, where it
		/// places the rect relative to its anchors.
		/// </summary>
		public Vector2 anchoredPosition { get; set; }
	}
}
