// Stand-in for the Unity engine (UnityEngine): CanvasRenderer, the alpha a UI graphic is drawn with on top of its color, which CrossFadeAlpha tweens.
namespace UnityEngine
{
	public sealed class CanvasRenderer
	{
		float alpha = 1f;

		public float GetAlpha()
		{
			return alpha;
		}

		public void SetAlpha(float alpha)
		{
			this.alpha = alpha;
		}

		public override string ToString()
		{
			return "alpha " + alpha.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
