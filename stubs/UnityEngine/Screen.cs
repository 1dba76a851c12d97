// Stand-in for the Unity engine (UnityEngine): the cursor state and the displays the host reports.
using System;

namespace UnityEngine
{
	public enum CursorLockMode
	{
		None,
		Locked,
		Confined
	}

	public class Cursor
	{
		public static bool visible { get; set; } = true;
		/// <summary>
		/// Locking leaves visible as it is, while Unity hides a locked cursor whatever visible
		/// holds.
		/// </summary>
		public static CursorLockMode lockState { get; set; }
	}

	public class Display
	{
		public delegate void DisplaysUpdatedDelegate();

		public static Display[] displays = { new Display { active = true } };
		public static event DisplaysUpdatedDelegate onDisplaysUpdated;

		public bool active { get; private set; }

		public void Activate()
		{
			active = true;
		}

		public static void SetDisplayCount(int count)
		{
			Display[] list = new Display[Math.Max(1, count)];
			for (int i = 0; i < list.Length; i++)
			{
				list[i] = i < displays.Length ? displays[i] : new Display();
			}
			displays = list;
			onDisplaysUpdated?.Invoke();
		}
	}
}
