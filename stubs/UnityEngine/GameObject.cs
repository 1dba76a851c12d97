// Stand-in for the Unity engine (UnityEngine): GameObject, the holder of components in a scene.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal SceneData sceneData;
		[NonSerialized] internal bool activeSelfValue = true;

		/// <summary>
		/// Unity reports an error for a layer outside 0 to 31, while this field takes any int.
		/// </summary>
		public int layer;
		/// <summary>
		/// Any string is accepted here, while Unity throws when a tag not defined in the tag
		/// manager is set.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			sceneData = SceneManager.sceneForNewObjects;
			Engine.objects.Add(this);
			Attach(new Transform());
			Engine.BeginDefer();
			foreach (Type t in components)
			{
				AddComponent(t);
			}
			Engine.EndDefer();
		}

		internal GameObject(string name, SceneData scene)
		{
			this.name = name;
			sceneData = scene;
			Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public Scene scene { get { return new Scene { data = sceneData }; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !activeSelfValue || sceneData == null || !sceneData.loaded)
				{
					return false;
				}
				Transform p = transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue != value)
			{
				activeSelfValue = value;
				Engine.RefreshTree(this);
			}
		}

		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
			if (c is MonoBehaviour m)
			{
				Engine.behaviours.Add(m);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent r in componentType.GetCustomAttributes<RequireComponent>(true))
			{
				if (GetComponentOfType(r.requiredType) == null)
				{
					AddComponent(r.requiredType);
				}
			}
			if (componentType == typeof(RectTransform))
			{
				if (transform is RectTransform existing)
				{
					return existing;
				}
				RectTransform rt = new RectTransform();
				rt.owner = this;
				transform.ReplaceWith(rt);
				components[0] = rt;
				return rt;
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Serializer.ApplyDefaults(c);
			Attach(c);
			Engine.Refresh(c);
			return c;
		}

		Component GetComponentOfType(Type t)
		{
			foreach (Component c in components)
			{
				if (t.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T t && !c.destroyed)
				{
					return t;
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
			{
				if (c is T t && !c.destroyed)
				{
					found.Add(t);
				}
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			List<T> found = new List<T>(GetComponents<T>());
			foreach (Transform child in transform.children)
			{
				Collect(child.gameObject, found);
			}
			return found.Count > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			Collect(this, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> found)
		{
			if (!go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go.components)
			{
				if (c is T t && !c.destroyed)
				{
					found.Add(t);
				}
			}
			foreach (Transform child in go.transform.children)
			{
				Collect(child.gameObject, found);
			}
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null && t.gameObject.activeInHierarchy)
				{
					return c;
				}
			}
			return default(T);
		}

		public static GameObject Find(string name)
		{
			string[] path = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.name != path[0] || !go.activeInHierarchy)
				{
					continue;
				}
				Transform t = go.transform;
				for (int i = 1; i < path.Length && t != null; i++)
				{
					t = t.Find(path[i]);
					if (t != null && !t.gameObject.activeInHierarchy)
					{
						t = null;
					}
				}
				if (t != null)
				{
					return t.gameObject;
				}
			}
			return null;
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			if (activeInHierarchy)
			{
				foreach (Component c in components.ToArray())
				{
					if (c is MonoBehaviour m && !m.destroyed)
					{
						received |= Engine.Call(m, methodName, value);
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		internal void MoveToScene(SceneData target)
		{
			sceneData = target;
			foreach (Transform child in transform.children)
			{
				child.gameObject.MoveToScene(target);
			}
		}
	}
}
