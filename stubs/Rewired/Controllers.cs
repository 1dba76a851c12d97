// Stand-in for Rewired (Rewired_Core): controllers and maps — Controller, Joystick (read from the engine's Input), ControllerMap, ActionElementMap, ControllerType and the connection event data.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public enum ControllerType
	{
		Keyboard = 0,
		Mouse = 1,
		Joystick = 2
	}

	/// <summary>
	/// This stub's Controller has no members, unlike Rewired's Controller, which exposes the
	/// controller's id, name and type.
	/// </summary>
	public abstract class Controller
	{
	}

	public sealed class Joystick : Controller
	{
		readonly float[] levels = new float[2];
		readonly float[] ends = new float[2];
		internal readonly int id;

		internal Joystick(int id, string name)
		{
			this.id = id;
			this.name = name;
		}

		public string name { get; }
		public bool supportsVibration => vibrationMotorCount > 0;
		/// <summary>
		/// Every joystick here reports two vibration motors whatever the device, while Rewired
		/// reports the count the hardware supports.
		/// </summary>
		public int vibrationMotorCount => levels.Length;

		public float GetVibration(int motorIndex)
		{
			return Time.unscaledTime < ends[motorIndex] ? levels[motorIndex] : 0f;
		}

		public void SetVibration(int motorIndex, float motorLevel, float duration)
		{
			levels[motorIndex] = motorLevel;
			ends[motorIndex] = duration > 0f ? Time.unscaledTime + duration : float.PositiveInfinity;
		}

		public void StopVibration()
		{
			Array.Clear(ends);
		}

		public override string ToString()
		{
			return name + " (vibration " + GetVibration(0) + ", " + GetVibration(1) + ")";
		}
	}

	public class ControllerMap
	{
		internal readonly ControllerType type;
		internal readonly int controllerId;
		internal readonly int id = ReInput.mapCount++;
		internal readonly List<ActionElementMap> elements;

		internal ControllerMap(ControllerType type, int controllerId, bool enabled)
		{
			this.type = type;
			this.controllerId = controllerId;
			this.enabled = enabled;
			elements = ReInput.defaultMaps[type];
		}

		public bool enabled { get; internal set; }
	}

	public class ActionElementMap
	{
		internal readonly int actionId;
		readonly KeyCode key;
		readonly string axis;
		readonly float sign;

		internal ActionElementMap(int actionId, string elementIdentifierName, string source, bool negative)
		{
			this.actionId = actionId;
			this.elementIdentifierName = elementIdentifierName;
			if (!Enum.TryParse(source, out key))
			{
				axis = source;
			}
			sign = negative ? -1f : 1f;
		}

		public string elementIdentifierName { get; }

		internal float Read(ControllerType type, int controllerId)
		{
			bool joystick = type == ControllerType.Joystick;
			if (axis == null)
			{
				return Input.GetKey(joystick ? key + 20 * (controllerId + 1) : key) ? sign : 0f;
			}
			Input.axes.TryGetValue(joystick ? "Joystick" + (controllerId + 1) + " " + axis : axis, out float value);
			return value * sign;
		}
	}

	public class ControllerStatusChangedEventArgs : EventArgs
	{
		internal ControllerStatusChangedEventArgs(string name)
		{
			this.name = name;
		}

		public string name { get; }
	}
}
