// Stand-in for the Unity engine (UnityEngine): Time, the game clock that the host's frame loop advances.
namespace UnityEngine
{
	public class Time
	{
		static float frameDelta;
		internal static bool inFixedStep;
		internal static float levelLoadTime;

		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;

		public static float deltaTime
		{
			get { return inFixedStep ? fixedDeltaTime : frameDelta; }
			internal set { frameDelta = value; }
		}

		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
	}
}
