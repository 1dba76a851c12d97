// Stand-in for the Unity engine (UnityEngine): the frame loop and script lifecycle, driven by the host (the example and the tests).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		sealed class Invocation
		{
			internal MonoBehaviour owner;
			internal string method;
			internal float due;
			internal float repeat;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static event Action PhysicsStep;
		internal static event Action InputUpdate;
		internal static event Action Resetting;

		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invocations = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<Action> endOfFrame = new List<Action>();
		static readonly List<Action> nextFrame = new List<Action>();
		static readonly List<GameObject> deferred = new List<GameObject>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static int deferDepth;
		static bool inFrame;
		static bool inEndPhase;
		static float fixedAccumulator;

		/// <summary>
		/// Each frame advances by the given dt, 0.02 seconds by default, and not by measured real
		/// time as in Unity; there is also no rendering step between LateUpdate and the
		/// end-of-frame actions.
		/// </summary>
		public static void Frame(float dt = 0.02f)
		{
			inFrame = true;
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			Time.unscaledTime += dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			endOfFrame.AddRange(nextFrame);
			nextFrame.Clear();
			RunStarts();
			fixedAccumulator += Time.deltaTime;
			// Fixed steps run until the accumulated time is used up, with no cap, while Unity
			// limits this catch-up with Time.maximumDeltaTime.
			while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				try
				{
					Broadcast("FixedUpdate");
					PhysicsStep?.Invoke();
				}
				finally
				{
					Time.inFixedStep = false;
				}
			}
			InputUpdate?.Invoke();
			Broadcast("Update");
			RunInvokes();
			RunCoroutines(false);
			Broadcast("LateUpdate");
			RunCoroutines(true);
			foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
			{
				if (d.Value <= Time.time + 1e-4f)
				{
					destroyQueue.Remove(d);
					DestroyNow(d.Key);
				}
			}
			inEndPhase = true;
			Action[] actions = endOfFrame.ToArray();
			endOfFrame.Clear();
			try
			{
				foreach (Action a in actions)
				{
					a();
				}
			}
			finally
			{
				inEndPhase = false;
				inFrame = false;
			}
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / 0.02f);
			for (int i = 0; i < frames; i++)
			{
				Frame();
			}
		}

		public static void Reset()
		{
			SceneManager.Clear();
			coroutines.Clear();
			invocations.Clear();
			destroyQueue.Clear();
			endOfFrame.Clear();
			nextFrame.Clear();
			deferred.Clear();
			deferDepth = 0;
			fixedAccumulator = 0f;
			Time.time = 0f;
			Time.unscaledTime = 0f;
			Time.frameCount = 0;
			Time.levelLoadTime = 0f;
			Time.timeScale = 1f;
			Resetting?.Invoke();
		}

		internal static void AtEndOfFrame(Action action, bool waitForNextFrame = false)
		{
			if (waitForNextFrame || inEndPhase)
			{
				nextFrame.Add(action);
			}
			else if (inFrame)
			{
				endOfFrame.Add(action);
			}
			else
			{
				action();
			}
		}

		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour m in behaviours.ToArray())
				{
					if (m.enabledCalled && !m.started && !m.destroyed)
					{
						m.started = true;
						any = true;
						Call(m, "Start", null);
					}
				}
			}
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour m in behaviours.ToArray())
			{
				if (m.started && m.enabledCalled && !m.destroyed)
				{
					Call(m, message, null);
				}
			}
		}

		static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
			{
				return found;
			}
			for (Type t = type; found == null && t != null && t != typeof(Behaviour); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsAbstract)
					{
						found = mi;
						break;
					}
				}
			}
			methods[key] = found;
			return found;
		}

		internal static bool Call(MonoBehaviour m, string name, object arg)
		{
			MethodInfo mi = FindMethod(m.GetType(), name);
			if (mi == null)
			{
				return false;
			}
			ParameterInfo[] ps = mi.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				object a = arg;
				if (a != null && !pt.IsInstanceOfType(a))
				{
					a = pt.IsEnum ? Enum.Parse(pt, a.ToString()) : Convert.ChangeType(a, pt, CultureInfo.InvariantCulture);
				}
				else if (a == null && pt.IsValueType)
				{
					a = Activator.CreateInstance(pt);
				}
				args = new object[] { a };
			}
			try
			{
				IEnumerator routine = mi.Invoke(m, args) as IEnumerator;
				if (routine != null)
				{
					StartCoroutine(m, routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		internal static void BeginDefer()
		{
			deferDepth++;
		}

		internal static void EndDefer()
		{
			if (--deferDepth > 0)
			{
				return;
			}
			GameObject[] list = deferred.ToArray();
			deferred.Clear();
			foreach (GameObject go in list)
			{
				foreach (Component c in go.components.ToArray())
				{
					Refresh(c);
				}
			}
		}

		internal static void Refresh(Component c)
		{
			if (deferDepth > 0)
			{
				if (!deferred.Contains(c.gameObject))
				{
					deferred.Add(c.gameObject);
				}
				return;
			}
			MonoBehaviour m = c as MonoBehaviour;
			if (m == null || m.destroyed)
			{
				return;
			}
			GameObject go = m.gameObject;
			if (go.activeInHierarchy && !m.awoken)
			{
				m.awoken = true;
				Call(m, "Awake", null);
			}
			bool on = go.activeInHierarchy && m.enabled && !m.destroyed;
			if (on && !m.enabledCalled)
			{
				m.enabledCalled = true;
				Call(m, "OnEnable", null);
			}
			else if (!on && m.enabledCalled)
			{
				m.enabledCalled = false;
				Call(m, "OnDisable", null);
			}
			if (!go.activeInHierarchy)
			{
				StopCoroutines(m);
			}
		}

		internal static void RefreshTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				Refresh(c);
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				RefreshTree(child.gameObject);
			}
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj))
			{
				return;
			}
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (component is Transform)
			{
				go = component.gameObject;
			}
			if (go != null)
			{
				List<GameObject> tree = new List<GameObject>();
				CollectTree(go, tree);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.components.ToArray())
					{
						Disable(c);
					}
				}
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.components.ToArray())
					{
						Remove(c);
					}
					g.destroyed = true;
					objects.Remove(g);
				}
				Transform p = go.transform.parent;
				if (p != null)
				{
					p.children.Remove(go.transform);
				}
			}
			else if (component != null)
			{
				Disable(component);
				Remove(component);
				component.gameObject.components.Remove(component);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void CollectTree(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.transform.children.ToArray())
			{
				CollectTree(child.gameObject, tree);
			}
		}

		static void Disable(Component c)
		{
			MonoBehaviour m = c as MonoBehaviour;
			if (m != null && m.enabledCalled)
			{
				m.enabledCalled = false;
				Call(m, "OnDisable", null);
			}
		}

		static void Remove(Component c)
		{
			MonoBehaviour m = c as MonoBehaviour;
			if (m != null)
			{
				if (m.awoken)
				{
					Call(m, "OnDestroy", null);
				}
				behaviours.Remove(m);
				StopCoroutines(m);
				invocations.RemoveAll(i => i.owner == m);
			}
			c.destroyed = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine(owner, routine);
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines)
			{
				if (co.owner == owner)
				{
					co.done = true;
				}
			}
		}

		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.done = true;
					return;
				}
				if (!moved)
				{
					co.stack.Pop();
					co.done = co.stack.Count == 0;
					continue;
				}
				object yielded = top.Current;
				IEnumerator nested = yielded as IEnumerator;
				if (nested != null)
				{
					co.stack.Push(nested);
					continue;
				}
				co.waitingFor = yielded;
				co.yieldFrame = Time.frameCount;
				WaitForSeconds wait = yielded as WaitForSeconds;
				if (wait != null)
				{
					co.resumeTime = Time.time + wait.seconds;
				}
				return;
			}
		}

		internal static void Complete(AsyncOperation op)
		{
			op.progress = 1f;
			op.isDone = true;
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!co.done && co.waitingFor == op)
				{
					Step(co);
				}
			}
		}

		static bool Ready(Coroutine co, bool endPhase)
		{
			object y = co.waitingFor;
			if (y is WaitForEndOfFrame)
			{
				return endPhase;
			}
			if (endPhase || Time.frameCount <= co.yieldFrame)
			{
				return false;
			}
			if (y is WaitForSeconds)
			{
				return Time.time >= co.resumeTime - 1e-4f;
			}
			if (y is Coroutine)
			{
				return ((Coroutine)y).done;
			}
			if (y is AsyncOperation)
			{
				return ((AsyncOperation)y).isDone;
			}
			return true;
		}

		static void RunCoroutines(bool endPhase)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!co.done && (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy))
				{
					co.done = true;
				}
				if (!co.done && Ready(co, endPhase))
				{
					Step(co);
				}
				if (co.done)
				{
					coroutines.Remove(co);
				}
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invocations.Add(new Invocation { owner = owner, method = method, due = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invocations.RemoveAll(i => i.owner == owner && i.method == method);
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invocations.ToArray())
			{
				if (!invocations.Contains(i) || i.due > Time.time + 1e-4f)
				{
					continue;
				}
				if (i.repeat > 0f)
				{
					i.due += i.repeat;
				}
				else
				{
					invocations.Remove(i);
				}
				if (!Call(i.owner, i.method, null))
				{
					Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				}
			}
		}
	}
}
