// Stand-in for Rewired (Rewired_Core): Player, its actions computed each frame from the enabled maps of the controllers it owns, and its controllers and maps.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public class Player
	{
		Dictionary<int, float> values = new Dictionary<int, float>();
		Dictionary<int, float> previous = new Dictionary<int, float>();
		readonly List<KeyValuePair<Action<InputActionEventData>, int>> inputEventDelegates = new List<KeyValuePair<Action<InputActionEventData>, int>>();

		internal Player(int id, string startEnabled)
		{
			this.id = id;
			controllers = new ControllerHelper(startEnabled);
		}

		public int id { get; }
		public ControllerHelper controllers { get; }

		public bool GetButton(int actionId)
		{
			return Value(values, actionId) != 0f;
		}

		public bool GetButton(string actionName)
		{
			return GetButton(ReInput.ActionId(actionName));
		}

		public bool GetButtonDown(int actionId)
		{
			return GetButton(actionId) && Value(previous, actionId) == 0f;
		}

		public bool GetButtonDown(string actionName)
		{
			return GetButtonDown(ReInput.ActionId(actionName));
		}

		public bool GetButtonUp(int actionId)
		{
			return !GetButton(actionId) && Value(previous, actionId) != 0f;
		}

		public bool GetButtonUp(string actionName)
		{
			return GetButtonUp(ReInput.ActionId(actionName));
		}

		public float GetAxis(int actionId)
		{
			return Value(values, actionId);
		}

		public float GetAxis(string actionName)
		{
			return GetAxis(ReInput.ActionId(actionName));
		}

		public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, int actionId)
		{
			// This stub ignores updateLoop, and every delegate is called from
			// CallInputEventDelegates; Rewired calls the delegate in the update loop given.
			inputEventDelegates.Add(new KeyValuePair<Action<InputActionEventData>, int>(callback, actionId));
		}

		public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, string actionName)
		{
			AddInputEventDelegate(callback, updateLoop, ReInput.ActionId(actionName));
		}

		public void RemoveInputEventDelegate(Action<InputActionEventData> callback)
		{
			inputEventDelegates.RemoveAll(d => d.Key == callback);
		}

		internal void UpdateActions()
		{
			(previous, values) = (values, previous);
			values.Clear();
			foreach (ControllerMap map in controllers.maps.all)
			{
				if (!map.enabled || map.type == ControllerType.Mouse && !controllers.hasMouse)
				{
					continue;
				}
				foreach (ActionElementMap element in map.elements)
				{
					float value = element.Read(map.type, map.controllerId);
					if (Math.Abs(value) > Math.Abs(Value(values, element.actionId)))
					{
						values[element.actionId] = value;
					}
				}
			}
		}

		public override string ToString()
		{
			return "player " + id + ", joysticks [" + string.Join(", ", controllers.Joysticks) + "]";
		}

		internal void CallInputEventDelegates()
		{
			foreach (KeyValuePair<Action<InputActionEventData>, int> d in inputEventDelegates.ToArray())
			{
				try
				{
					d.Key(new InputActionEventData(this, d.Value));
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		static float Value(Dictionary<int, float> actionValues, int actionId)
		{
			return actionValues.TryGetValue(actionId, out float value) ? value : 0f;
		}

		public sealed class ControllerHelper
		{
			readonly List<Joystick> joysticks = new List<Joystick>();

			internal ControllerHelper(string startEnabled)
			{
				maps.Add(ControllerType.Keyboard, 0, startEnabled.Contains("Keyboard"));
				maps.Add(ControllerType.Mouse, 0, startEnabled.Contains("Mouse"));
				hasMouse = startEnabled.Contains("Mouse");
			}

			public IList<Joystick> Joysticks => joysticks.AsReadOnly();
			public int joystickCount => joysticks.Count;
			public bool hasMouse { get; set; }
			public MapHelper maps { get; } = new MapHelper();

			public void AddController(Controller controller, bool removeFromOtherPlayers)
			{
				// This stub accepts only a Joystick here, while Rewired's AddController also takes
				// other controller types, such as custom controllers.
				Joystick joystick = (Joystick)controller;
				if (removeFromOtherPlayers)
				{
					foreach (Player player in ReInput.players.all)
					{
						if (player.controllers != this)
						{
							player.controllers.RemoveJoystick(joystick);
						}
					}
				}
				if (!joysticks.Contains(joystick) && ReInput.controllers.joysticks.Contains(joystick))
				{
					joysticks.Add(joystick);
					maps.Add(ControllerType.Joystick, joystick.id, true);
				}
			}

			internal void RemoveJoystick(Joystick joystick)
			{
				if (joysticks.Remove(joystick))
				{
					maps.all.RemoveAll(m => m.type == ControllerType.Joystick && m.controllerId == joystick.id);
				}
			}

			public sealed class MapHelper
			{
				internal readonly List<ControllerMap> all = new List<ControllerMap>();

				public void SetAllMapsEnabled(bool state)
				{
					foreach (ControllerMap map in all)
					{
						map.enabled = state;
					}
				}

				public void SetAllMapsEnabled(bool state, ControllerType controllerType)
				{
					foreach (ControllerMap map in all)
					{
						if (map.type == controllerType)
						{
							map.enabled = state;
						}
					}
				}

				public ActionElementMap GetFirstElementMapWithAction(ControllerType controllerType, int actionId, bool skipDisabledMaps)
				{
					foreach (ControllerMap map in all)
					{
						if (map.type == controllerType && (map.enabled || !skipDisabledMaps))
						{
							ActionElementMap element = map.elements.Find(e => e.actionId == actionId);
							if (element != null)
							{
								return element;
							}
						}
					}
					return null;
				}

				public ControllerMap GetMap(ControllerType controllerType, int controllerId, int mapId)
				{
					return all.Find(m => m.type == controllerType && m.controllerId == controllerId && m.id == mapId);
				}

				internal void Add(ControllerType type, int controllerId, bool enabled)
				{
					all.Add(new ControllerMap(type, controllerId, enabled));
				}
			}
		}
	}
}
