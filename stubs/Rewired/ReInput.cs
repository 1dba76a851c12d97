// Stand-in for Rewired (Rewired_Core): ReInput, its configuration from ProjectSettings/RewiredInput.txt, the joysticks the host connects and the per-frame update.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Rewired
{
	public static class ReInput
	{
		internal static readonly Dictionary<string, int> actionIds = new Dictionary<string, int>();
		internal static readonly Dictionary<ControllerType, List<ActionElementMap>> defaultMaps = new Dictionary<ControllerType, List<ActionElementMap>>();
		internal static int mapCount;
		static readonly List<string[]> playerSettings = new List<string[]>();

		public static PlayerHelper players { get; } = new PlayerHelper();
		public static ControllerHelper controllers { get; } = new ControllerHelper();
		public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
		public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

		/// <summary>
		/// Rewired takes its actions, maps and players from the Rewired Input Manager in the scene,
		/// but this stub reads them from a text file the first time the class is used and keeps
		/// them across Engine.Reset.
		/// </summary>
		static ReInput()
		{
			foreach (ControllerType type in Enum.GetValues<ControllerType>())
			{
				defaultMaps[type] = new List<ActionElementMap>();
			}
			foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "RewiredInput.txt")))
			{
				string[] f = Array.ConvertAll(line.Split('|'), s => s.Trim());
				if (f.Length < 3 || line.StartsWith("#"))
				{
					continue;
				}
				if (f[0] == "action")
				{
					actionIds[f[2]] = int.Parse(f[1]);
				}
				else if (f[0] == "player")
				{
					playerSettings.Add(f);
				}
				else
				{
					defaultMaps[Enum.Parse<ControllerType>(f[0])].Add(new ActionElementMap(actionIds[f[1]], f[2], f[3], f.Length > 4 && f[4] == "-"));
				}
			}
			CreatePlayers();
			Engine.InputUpdate += Update;
			Engine.Resetting += () =>
			{
				controllers.joysticks.Clear();
				CreatePlayers();
			};
		}

		internal static int ActionId(string actionName)
		{
			return actionIds.TryGetValue(actionName, out int id) ? id : -1;
		}

		static void CreatePlayers()
		{
			mapCount = 0;
			players.all.Clear();
			foreach (string[] f in playerSettings)
			{
				players.all.Add(new Player(int.Parse(f[1]), f[2]));
			}
		}

		static void Update()
		{
			foreach (Player player in players.all)
			{
				player.UpdateActions();
			}
			foreach (Player player in players.all)
			{
				player.CallInputEventDelegates();
			}
		}

		public sealed class PlayerHelper
		{
			internal readonly List<Player> all = new List<Player>();

			public IList<Player> AllPlayers => all.AsReadOnly();

			public Player GetPlayer(int playerId)
			{
				return all.Find(p => p.id == playerId);
			}
		}

		public sealed class ControllerHelper
		{
			internal readonly List<Joystick> joysticks = new List<Joystick>();

			public IList<Joystick> Joysticks => joysticks.AsReadOnly();
			public int joystickCount => joysticks.Count;

			public void ConnectJoystick(string name)
			{
				int id = 0;
				while (joysticks.Exists(j => j.id == id))
				{
					id++;
				}
				Joystick joystick = new Joystick(id, name);
				joysticks.Add(joystick);
				players.all.Find(p => p.controllers.joystickCount == 0)?.controllers.AddController(joystick, false);
				ControllerConnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(name));
			}

			public void DisconnectJoystick(string name)
			{
				Joystick joystick = joysticks.Find(j => j.name == name);
				if (joystick == null)
				{
					return;
				}
				joysticks.Remove(joystick);
				foreach (Player player in players.all)
				{
					player.controllers.RemoveJoystick(joystick);
				}
				Input.ReleaseJoystick(joystick.id + 1);
				ControllerDisconnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(joystick.name));
			}
		}
	}
}
