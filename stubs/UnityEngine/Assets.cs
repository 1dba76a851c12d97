// Stand-in for the Unity engine (UnityEngine): the asset types the scripts hold (Material, Sprite, Texture2D, AudioClip).
namespace UnityEngine
{
	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
	}

	public sealed class Sprite : Object
	{
	}

	public sealed class Texture2D : Object
	{
	}

	public sealed class AudioClip : Object
	{
		public float length { get; set; }
	}
}
