// Stand-in for the Unity engine (UnityEngine): Input, the device state the host sets and the legacy buttons of ProjectSettings/InputManager.txt.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> thisFrame = new HashSet<KeyCode>();
		static HashSet<KeyCode> lastFrame = new HashSet<KeyCode>();
		static readonly Dictionary<string, KeyCode> buttons = new Dictionary<string, KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		static Input()
		{
			foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "InputManager.txt")))
			{
				string[] parts = line.Split('=');
				if (parts.Length == 2 && !line.StartsWith("#"))
				{
					buttons[parts[0].Trim()] = Enum.Parse<KeyCode>(parts[1].Replace(" ", ""), true);
				}
			}
			Engine.InputUpdate += () =>
			{
				lastFrame = thisFrame;
				thisFrame = new HashSet<KeyCode>(held);
			};
			Engine.Resetting += () =>
			{
				held.Clear();
				axes.Clear();
				thisFrame.Clear();
				lastFrame.Clear();
			};
		}

		public static bool GetKey(KeyCode key)
		{
			// Reads held keys live, so SetKey shows at once, while Unity's GetKey stays fixed
			// within a frame.
			return Held(held, key);
		}

		public static bool GetButtonDown(string buttonName)
		{
			// An unknown name throws KeyNotFoundException here, where Unity throws
			// ArgumentException, and each button maps to just one key.
			KeyCode key = buttons[buttonName];
			return Held(thisFrame, key) && !Held(lastFrame, key);
		}

		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
			{
				held.Add(key);
			}
			else
			{
				held.Remove(key);
			}
		}

		public static void SetAxis(string axisName, float value)
		{
			axes[axisName] = value;
		}

		internal static void ReleaseJoystick(int number)
		{
			held.RemoveWhere(k => k >= KeyCode.Joystick1Button0 && (k - KeyCode.Joystick1Button0) / 20 == number - 1);
			foreach (string axis in new List<string>(axes.Keys))
			{
				if (axis.StartsWith("Joystick" + number + " "))
				{
					axes.Remove(axis);
				}
			}
		}

		static bool Held(HashSet<KeyCode> keys, KeyCode key)
		{
			if (key < KeyCode.JoystickButton0 || key > KeyCode.JoystickButton19)
			{
				return keys.Contains(key);
			}
			foreach (KeyCode k in keys)
			{
				if (k == key || k >= KeyCode.Joystick1Button0 && (k - KeyCode.Joystick1Button0) % 20 == key - KeyCode.JoystickButton0)
				{
					return true;
				}
			}
			return false;
		}
	}
}
