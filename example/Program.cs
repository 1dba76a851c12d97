// The start: does the engine's part for the game's scripts — registers the scenes, loads PersistentScene,
// runs frames of 0.02 s, feeds the typed commands to the stand-in devices and prints the console.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Arguments are read left to right: "--displays N" sets the display count and every other
	/// argument replaces the start scene, so the last one wins; "Level --displays 2" starts Level
	/// on two displays.
	/// </summary>
	public static int Main(string[] args)
	{
		string startScene = "MenuScene";
		int displays = 1;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--displays" && i + 1 < args.Length)
			{
				displays = int.Parse(args[++i]);
			}
			else
			{
				startScene = args[i];
			}
		}
		// The log hooks go in before Start, so the first scene loads and the messages of the first
		// frame are already printed.
		Host.PrintConsole();
		Host.Start(startScene, displays);
		string line;
		// Each line runs one command; the loop ends at end of input or when Execute returns false,
		// which only "quit" does.
		while ((line = Console.ReadLine()) != null && Host.Execute(line))
		{
		}
		return 0;
	}
}

public static class Host
{
	/// <summary>
	/// Set once the handlers are attached, so a second call cannot attach them again and print
	/// every message twice.
	/// </summary>
	static bool printing;

	public static void PrintConsole()
	{
		if (printing)
		{
			return;
		}
		printing = true;
		Application.logMessageReceived += (text, stack, type) =>
		{
			// Plain Log messages get no prefix; other types get their lowercased name, such as
			// "warning: ".
			string kind = type == LogType.Log ? "" : type.ToString().ToLowerInvariant() + ": ";
			// Drops these four rich-text tags with or without a value, e.g.
			// "<color=red>Hit</color>" prints as "Hit".
			text = Regex.Replace(text, "</?(color|b|i|size)(=[^>]*)?>", "");
			if (type == LogType.Exception)
			{
				// Only the first stack line is kept, so an exception still prints on one line.
				text += " " + stack.Split('\n')[0].Trim();
			}
			// The time column is seven characters wide with two decimals: Time.time 1.5 prints as
			// "[   1.50]".
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[{0,7:0.00}] {1}{2}", Time.time, kind, text));
		};
		SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[{0,7:0.00}] scene loaded: {1}", Time.time, scene.name));
		SceneManager.sceneUnloaded += scene => Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[{0,7:0.00}] scene unloaded: {1}", Time.time, scene.name));
	}

	public static void Start(string startScene, int displays = 1)
	{
		// Display count and start scene are set before PersistentScene loads, and one frame runs
		// before the first command is read.
		Engine.Reset();
		Display.SetDisplayCount(displays);
		Scenes.Register(startScene);
		SceneManager.LoadScene("PersistentScene");
		Engine.Frame();
	}

	public static bool Execute(string line)
	{
		// Empty entries are dropped, so runs of spaces make no empty words; rest rejoins the later
		// words with single spaces, e.g. "click  Play   Button" gives "Play Button".
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines whose first word starts with # do nothing and advance no frame.
		if (w.Length == 0 || w[0].StartsWith("#"))
		{
			return true;
		}
		if (w[0] == "quit")
		{
			return false;
		}
		string rest = string.Join(" ", w, 1, w.Length - 1);
		try
		{
			if (!Run(w, rest))
			{
				return true;
			}
		}
		catch (UsageException e)
		{
			// Bad input prints only its message and advances no frame.
			Console.WriteLine(e.Message);
			return true;
		}
		catch (Exception e)
		{
			// Other failures go through the engine log, so the handler above prints them with
			// their first stack line, and the frame below still runs.
			Debug.LogException(e);
		}
		Engine.Frame();
		return true;
	}

	// False when no frame follows the command: wait runs its own, show and an unknown command none.
	static bool Run(string[] w, string rest)
	{
		// Checked before the switch, so axis and send can index their name, value, object and
		// message words without running past the array.
		if ((w[0] == "axis" || w[0] == "send") && w.Length < 3)
		{
			throw new UsageException(w[0] == "axis" ? "usage: axis NAME VALUE" : "usage: send OBJECT MESSAGE [ARG]");
		}
		switch (w[0])
		{
			case "press":
			case "release":
				// The key keeps this state through every later frame until the opposite command.
				Input.SetKey(Key(rest), w[0] == "press");
				break;
			case "tap":
				// Down for exactly one frame, then up for the frame Execute runs next, so a tap
				// spans two frames.
				Input.SetKey(Key(rest), true);
				Engine.Frame();
				Input.SetKey(Key(rest), false);
				break;
			case "axis":
				// Every word between the command and the last one is the axis name: "axis Move
				// Horizontal 0.5" sets "Move Horizontal" to 0.5.
				Input.SetAxis(string.Join(" ", w, 1, w.Length - 2), Number(w[w.Length - 1]));
				break;
			case "wait":
				// Runs its own frames for the given seconds, so no frame is added after it.
				Engine.Run(Number(rest));
				return false;
			case "connect":
				ReInput.controllers.ConnectJoystick(rest);
				break;
			case "disconnect":
				ReInput.controllers.DisconnectJoystick(rest);
				break;
			case "click":
				Click(Find(rest));
				break;
			case "send":
				// The object name is only the second word, so unlike click and show it cannot hold
				// spaces; words after the message become one string argument, else null is sent;
				// an object Find misses skips the send.
				Find(w[1])?.SendMessage(w[2], w.Length > 3 ? string.Join(" ", w, 3, w.Length - 3) : null);
				break;
			case "show":
				Show(Find(rest));
				return false;
			default:
				Console.WriteLine("unknown command: " + w[0] + " (press, release, tap, axis, wait, connect, disconnect, click, send, show, quit)");
				return false;
		}
		return true;
	}

	static KeyCode Key(string name)
	{
		KeyCode key;
		// IsDefined is needed because Enum.TryParse also takes numbers, so "99999" would parse to
		// a value no KeyCode has; names match case-insensitively.
		if (!Enum.TryParse(name, true, out key) || !Enum.IsDefined(typeof(KeyCode), key))
		{
			throw new UsageException("no key named " + name + " (a KeyCode name: W, Space, LeftShift, Mouse0, Joystick1Button0…)");
		}
		return key;
	}

	class UsageException : Exception
	{
		public UsageException(string message) : base(message)
		{
		}
	}

	static float Number(string text)
	{
		float value;
		// Invariant culture makes "0.5" parse the same on any system locale.
		if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
		{
			throw new UsageException("not a number: " + text);
		}
		return value;
	}

	static void Click(GameObject go)
	{
		if (go == null)
		{
			return;
		}
		Button button = go.GetComponent<Button>();
		if (button == null)
		{
			Console.WriteLine(go.name + " has no button");
		}
		else if (!button.isActiveAndEnabled)
		{
			Console.WriteLine(go.name + " can't be clicked now (inactive or not interactable)");
		}
		else
		{
			// Listeners run directly, with no pointer event or selection change.
			button.onClick.Invoke();
		}
	}

	public static GameObject Find(string nameOrPath)
	{
		// GameObject.Find sees only active objects; it takes a name or a slash path.
		GameObject found = GameObject.Find(nameOrPath);
		if (found != null)
		{
			return found;
		}
		// The fallback also reaches inactive objects, matching a bare name or a path suffix after
		// a slash, so "HelpPanelPC/Text" finds a Text under HelpPanelPC; the first hit wins, so
		// duplicate names need a longer path.
		foreach (GameObject go in Resources.FindObjectsOfTypeAll<GameObject>())
		{
			if (go.name == nameOrPath || Path(go).EndsWith("/" + nameOrPath))
			{
				return go;
			}
		}
		Console.WriteLine("no object named " + nameOrPath);
		return null;
	}

	static string Path(GameObject go)
	{
		// Recurses to the root, giving "/Root/Child/Leaf".
		return go.transform.parent == null ? "/" + go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
	}

	static void Show(GameObject go)
	{
		if (go == null)
		{
			return;
		}
		RectTransform rect = go.transform as RectTransform;
		Console.WriteLine(Path(go) + (go.activeInHierarchy ? " (active)" : " (inactive)") + " at " + (rect != null ? rect.anchoredPosition.ToString() : go.transform.position.ToString()));
		foreach (Component c in go.GetComponents<Component>())
		{
			Console.WriteLine("  " + c.GetType().Name + (c is Behaviour b && !b.enabled ? " (disabled)" : ""));
			if (c is Transform)
			{
				continue;
			}
			// True for engine built-in components; for those, non-public fields are also shown
			// when they hold a string or collection and their name has no '<'.
			bool engine = c.GetType().Assembly == typeof(Component).Assembly;
			// Climbs from the component's type through its bases, stopping at Component, Behaviour
			// and MonoBehaviour; DeclaredOnly lists each member once, at its declaring class.
			for (Type t = c.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MemberInfo m in t.GetMembers(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				{
					object value;
					try
					{
						if (m is FieldInfo f && (f.IsPublic || (engine && !f.Name.Contains("<") && (f.FieldType == typeof(string) || typeof(ICollection).IsAssignableFrom(f.FieldType)))))
						{
							value = f.GetValue(c);
						}
						else if (m is PropertyInfo p && p.GetMethod != null && p.GetMethod.IsPublic && p.GetIndexParameters().Length == 0 && !(c is Renderer && p.Name == "material"))
						{
							value = p.GetValue(c);
						}
						else
						{
							continue;
						}
					}
					catch (TargetInvocationException)
					{
						continue;
					}
					Console.WriteLine("    " + m.Name + " = " + Format(value));
				}
			}
		}
	}

	static string Format(object value)
	{
		// A destroyed engine object compares equal to null and prints "null".
		if (value is UnityEngine.Object o)
		{
			return o == null ? "null" : o.name;
		}
		if (value is string s)
		{
			return "\"" + s.Replace("\n", "\\n") + "\"";
		}
		string text = "";
		// Dictionaries are tested first because every IDictionary is also an ICollection.
		if (value is IDictionary map)
		{
			foreach (DictionaryEntry e in map)
			{
				text += (text.Length > 0 ? ", " : "") + e.Key + ": " + Format(e.Value);
			}
			return "{" + text + "}";
		}
		if (value is ICollection list)
		{
			foreach (object item in list)
			{
				text += (text.Length > 0 ? ", " : "") + Format(item);
			}
			return "[" + text + "]";
		}
		// A struct that keeps ValueType's ToString is spelled out: fields a = 1 and b = 2 print
		// "(a: 1, b: 2)"; Vector3 has its own ToString and uses it.
		if (value != null && value.GetType().IsValueType && value.GetType().GetMethod("ToString", Type.EmptyTypes).DeclaringType == typeof(ValueType))
		{
			foreach (PropertyInfo p in value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				text += (text.Length > 0 ? ", " : "") + p.Name + ": " + Format(p.GetValue(value));
			}
			foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				text += (text.Length > 0 ? ", " : "") + f.Name + ": " + Format(f.GetValue(value));
			}
			return "(" + text + ")";
		}
		// Invariant culture keeps the decimal dot, so 0.5 prints "0.5".
		return value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture);
	}
}
