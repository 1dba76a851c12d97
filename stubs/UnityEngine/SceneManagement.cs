// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes built by the host's registered builders, loaded and unloaded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool allowSceneActivation { get; set; } = true;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	internal sealed class SceneData
	{
		internal string name;
		internal bool loaded;
	}

	public struct Scene
	{
		internal SceneData data;

		public string name { get { return data == null ? null : data.name; } }
		public bool isLoaded { get { return data != null && data.loaded; } }

		public static bool operator ==(Scene a, Scene b)
		{
			return a.data == b.data;
		}

		public static bool operator !=(Scene a, Scene b)
		{
			return a.data != b.data;
		}

		public override bool Equals(object other)
		{
			return other is Scene s && s.data == data;
		}

		public override int GetHashCode()
		{
			return data == null ? 0 : data.GetHashCode();
		}
	}

	public class SceneManager
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<SceneData> scenes = new List<SceneData>();
		static SceneData active;
		static SceneData building;
		internal static readonly SceneData dontDestroyScene = new SceneData { name = "DontDestroyOnLoad", loaded = true };

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;

		internal static SceneData sceneForNewObjects
		{
			get
			{
				if (building == null && active == null)
				{
					active = new SceneData { name = "Untitled", loaded = true };
					scenes.Add(active);
				}
				return building ?? active;
			}
		}

		public static void RegisterBuilder(string name, Action build)
		{
			builders[name] = build;
		}

		public static Scene GetActiveScene()
		{
			// With no scene loaded, this gives a Scene with no data, whose name is null, while
			// Unity always has an active scene.
			return new Scene { data = active };
		}

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded)
			{
				return false;
			}
			active = scene.data;
			return true;
		}

		public static Scene GetSceneByName(string name)
		{
			return new Scene { data = scenes.Find(s => s.name == name) };
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			Engine.AtEndOfFrame(() => Load(sceneName, mode));
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			AsyncOperation op = new AsyncOperation();
			Action step = null;
			step = () =>
			{
				if (!op.allowSceneActivation)
				{
					op.progress = 0.9f;
					Engine.AtEndOfFrame(step, true);
					return;
				}
				Load(sceneName, mode);
				Engine.Complete(op);
			};
			Engine.AtEndOfFrame(step);
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.AtEndOfFrame(() =>
			{
				// Unlike Unity, a name that matches no loaded scene still completes the operation
				// here, and the last loaded scene can be unloaded, which leaves no active scene.
				// Unity throws an ArgumentException for an invalid scene and refuses to unload the
				// last one.
				SceneData s = scenes.Find(x => x.name == sceneName);
				if (s != null)
				{
					Unload(s);
				}
				Engine.Complete(op);
			});
			return op;
		}

		static void Load(string sceneName, LoadSceneMode mode)
		{
			Action build;
			if (!builders.TryGetValue(sceneName, out build))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			if (mode == LoadSceneMode.Single)
			{
				foreach (SceneData s in scenes.ToArray())
				{
					Unload(s);
				}
			}
			SceneData scene = new SceneData { name = sceneName, loaded = true };
			scenes.Add(scene);
			if (mode == LoadSceneMode.Single || active == null)
			{
				active = scene;
			}
			SceneData outer = building;
			building = scene;
			Engine.BeginDefer();
			try
			{
				build();
			}
			finally
			{
				building = outer;
			}
			Time.levelLoadTime = Time.time;
			Engine.EndDefer();
			sceneLoaded?.Invoke(new Scene { data = scene }, mode);
		}

		static void Unload(SceneData s)
		{
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.sceneData == s && go.transform.parent == null)
				{
					Engine.DestroyNow(go);
				}
			}
			s.loaded = false;
			scenes.Remove(s);
			if (active == s)
			{
				active = scenes.Count > 0 ? scenes[scenes.Count - 1] : null;
			}
			sceneUnloaded?.Invoke(new Scene { data = s });
		}

		internal static void Clear()
		{
			foreach (SceneData s in scenes.ToArray())
			{
				Unload(s);
			}
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.transform.parent == null)
				{
					Engine.DestroyNow(go);
				}
			}
			active = null;
		}
	}
}
