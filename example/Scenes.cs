// The scenes, which Unity would load from scene files: one builder per scene name, registered with the
// stand-in SceneManager as a build's scene list would be. Each builder makes only the objects, components
// and field values that the scene's scripts read; missing art is a blank placeholder with a name.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Name of the scene to open first; Register replaces the default "MenuScene" with its
	/// argument.
	/// </summary>
	public static string startScene = "MenuScene";

	/// <summary>
	/// Stores the start scene, then pairs each scene name in SceneManager with the builder method
	/// of the same name.
	/// </summary>
	public static void Register(string start)
	{
		startScene = start;
		SceneManager.RegisterBuilder("PersistentScene", PersistentScene);
		SceneManager.RegisterBuilder("MenuScene", MenuScene);
		SceneManager.RegisterBuilder("RoundSettings", RoundSettings);
		SceneManager.RegisterBuilder("InformativeIntroScene", InformativeIntroScene);
		SceneManager.RegisterBuilder("NarrativeIntroScene", NarrativeIntroScene);
		SceneManager.RegisterBuilder("LoadingScene", LoadingScene);
		SceneManager.RegisterBuilder("Level", Level);
		SceneManager.RegisterBuilder("WinScene", WinScene);
		SceneManager.RegisterBuilder("CreditsScene", CreditsScene);
	}

	/// <summary>
	/// SetParent with worldPositionStays false keeps the new object's local values, so it sits
	/// relative to its parent; a null parent leaves it at the scene root.
	/// </summary>
	public static GameObject Obj(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
		}
		return go;
	}

	/// <summary>
	/// The position is set after parenting and is in world space, so the object lands on that world
	/// point whatever the parent's transform is.
	/// </summary>
	public static GameObject Obj(string name, Transform parent, Vector3 position, params Type[] components)
	{
		GameObject go = Obj(name, parent, components);
		go.transform.position = position;
		return go;
	}

	/// <summary>
	/// RectTransform is given to the constructor, so it is in place before the listed components
	/// are added one by one.
	/// </summary>
	public static GameObject Ui(string name, Transform parent, params Type[] components)
	{
		GameObject go = Obj(name, parent, typeof(RectTransform));
		foreach (Type t in components)
		{
			go.AddComponent(t);
		}
		return go;
	}

	public static Text Label(string name, Transform parent, string text = "")
	{
		Text t = Ui(name, parent, typeof(Text)).GetComponent<Text>();
		t.text = text;
		return t;
	}

	public static Image Picture(string name, Transform parent)
	{
		return Ui(name, parent, typeof(Image)).GetComponent<Image>();
	}

	/// <summary>
	/// The button's graphic is an Image, and a child Text named "Text" holds the label; a null
	/// onClick adds no listener.
	/// </summary>
	public static Button Button(string name, Transform parent, string label, UnityAction onClick)
	{
		Button b = Ui(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
		Label("Text", b.transform, label);
		if (onClick != null)
		{
			b.onClick.AddListener(onClick);
		}
		return b;
	}

	public static Canvas Canvas(string name, Transform parent = null)
	{
		return Ui(name, parent, typeof(Canvas), typeof(CanvasScaler)).GetComponent<Canvas>();
	}

	/// <summary>
	/// The clip takes the object's name and lasts clipLength seconds, which is 1 by default.
	/// </summary>
	public static AudioSource Sound(string name, Transform parent, float clipLength = 1f)
	{
		AudioSource a = Obj(name, parent, typeof(AudioSource)).GetComponent<AudioSource>();
		a.clip = Clip(name, clipLength);
		return a;
	}

	public static AudioClip Clip(string name, float length = 1f)
	{
		return new AudioClip { name = name, length = length };
	}

	/// <summary>
	/// Sprite and Material below are blank placeholders that carry only a name.
	/// </summary>
	public static Sprite Sprite(string name)
	{
		return new Sprite { name = name };
	}

	public static Material Material(string name)
	{
		return new Material { name = name };
	}
}
