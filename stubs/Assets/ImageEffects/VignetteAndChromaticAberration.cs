// Stand-in for the Standard Assets image effects (UnityStandardAssets.ImageEffects): VignetteAndChromaticAberration, holding its intensity and drawing nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class VignetteAndChromaticAberration : MonoBehaviour
	{
		public float intensity = 0.036f;
	}
}
