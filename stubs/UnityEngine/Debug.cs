// Stand-in for the Unity engine (UnityEngine): Debug and Application; log lines go to Application.logMessageReceived for the host to print.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}

	public class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		public static bool isEditor { get { return false; } }

		internal static void Emit(string condition, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}
	}

	public class Debug
	{
		/// <summary>
		/// Fixed to true here, while Unity reports whether the player is a development build.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message)
		{
			Application.Emit(Text(message), "", LogType.Log);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Application.Emit(string.Format(format, args), "", LogType.Log);
		}

		public static void LogWarning(object message)
		{
			Application.Emit(Text(message), "", LogType.Warning);
		}

		public static void LogError(object message)
		{
			Application.Emit(Text(message), "", LogType.Error);
		}

		public static void LogException(Exception exception)
		{
			Application.Emit(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
		}

		/// <summary>
		/// The drawing calls do nothing here, while Unity draws these lines in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color)
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}
	}
}
