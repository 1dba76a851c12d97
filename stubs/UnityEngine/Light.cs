// Stand-in for the Unity engine (UnityEngine): Light, kept as its intensity (nothing is lit).
namespace UnityEngine
{
	public sealed class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}
}
