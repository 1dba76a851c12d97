// Stand-in for the Unity engine (UnityEngine): Gizmos, editor scene-view drawing (nothing is drawn).
namespace UnityEngine
{
	public class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawSphere(Vector3 center, float radius)
		{
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}
	}
}
