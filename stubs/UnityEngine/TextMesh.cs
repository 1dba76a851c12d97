// Stand-in for the Unity engine (UnityEngine): TextMesh, 3D text kept as its string.
namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
	}
}
