// Stand-in for the Unity engine (UnityEngine): Renderer and its kinds, kept as state (nothing is drawn).
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[NonSerialized] bool ownMaterial;

		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; }

		public Material material
		{
			get
			{
				if (!ownMaterial && sharedMaterial != null)
				{
					// The instance here copies only the shared material's name and color, while
					// Unity's instance copies all of its properties.
					sharedMaterial = new Material { name = sharedMaterial.name + " (Instance)", color = sharedMaterial.color };
				}
				ownMaterial = true;
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				ownMaterial = true;
			}
		}
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public sealed class SkinnedMeshRenderer : Renderer
	{
	}

	public sealed class LineRenderer : Renderer
	{
		Vector3[] positions = { Vector3.zero, Vector3.forward };

		public void SetVertexCount(int count)
		{
			Vector3[] p = new Vector3[count];
			Array.Copy(positions, p, Math.Min(count, positions.Length));
			positions = p;
		}

		public void SetPositions(Vector3[] positions)
		{
			Vector3[] p = (Vector3[])this.positions.Clone();
			Array.Copy(positions, p, Math.Min(p.Length, positions.Length));
			this.positions = p;
		}
	}
}
