// Stand-in for the Unity engine (UnityEngine): Canvas, the root of a UI, with its display settings.
namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay,
		ScreenSpaceCamera
	}

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public float planeDistance { get; set; } = 100f;
		public Camera worldCamera { get; set; }
		public int targetDisplay { get; set; }
	}
}
