// Stand-in for the Unity engine (UnityEngine): serialized fields as the loader leaves them, and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class Serializer
	{
		const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)
						&& (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || t.Assembly == typeof(Object).Assembly))
					{
						yield return f;
					}
				}
			}
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
				&& !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
				&& !(t.Namespace ?? "").StartsWith("System") && t.GetConstructor(Type.EmptyTypes) != null;
		}

		internal static void ApplyDefaults(object target, int depth = 0)
		{
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				if (f.GetValue(target) != null)
				{
					continue;
				}
				Type t = f.FieldType;
				object v = null;
				if (t == typeof(string))
				{
					v = "";
				}
				else if (t.IsArray)
				{
					v = Array.CreateInstance(t.GetElementType(), 0);
				}
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				{
					v = Activator.CreateInstance(t);
				}
				else if (depth < 7 && IsSerializableClass(t))
				{
					v = Activator.CreateInstance(t);
					ApplyDefaults(v, depth + 1);
				}
				if (v != null)
				{
					f.SetValue(target, v);
				}
			}
		}

		internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation, Transform parent) where T : Object
		{
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			Engine.BeginDefer();
			GameObject clone = CopyTree(source, SceneManager.sceneForNewObjects, map);
			clone.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component)
				{
					foreach (FieldInfo f in Fields(pair.Key.GetType()))
					{
						f.SetValue(pair.Value, Map(f.GetValue(pair.Key), map, 0));
					}
				}
			}
			if (parent != null)
			{
				clone.transform.SetParent(parent, false);
			}
			if (position.HasValue)
			{
				clone.transform.position = position.Value;
				clone.transform.rotation = rotation.Value;
			}
			Engine.RefreshTree(clone);
			Engine.EndDefer();
			return (T)map[original];
		}

		static GameObject CopyTree(GameObject source, SceneData scene, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name, scene);
			map[source] = go;
			go.layer = source.layer;
			go.tag = source.tag;
			go.activeSelfValue = source.activeSelf;
			foreach (Component c in source.components)
			{
				if (!c.destroyed)
				{
					Component n = (Component)Activator.CreateInstance(c.GetType(), true);
					go.Attach(n);
					map[c] = n;
				}
			}
			foreach (Transform child in source.transform.children)
			{
				go.transform.AttachChild(CopyTree(child.gameObject, scene, map).transform);
			}
			return go;
		}

		static object Map(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null)
			{
				return null;
			}
			Object o = value as Object;
			if (o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = value.GetType();
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(Map(array.GetValue(i), map, depth), i);
				}
				return copy;
			}
			if (t.IsGenericType)
			{
				Type def = t.GetGenericTypeDefinition();
				if (def == typeof(List<>))
				{
					IList copy = (IList)Activator.CreateInstance(t);
					foreach (object item in (IList)value)
					{
						copy.Add(Map(item, map, depth));
					}
					return copy;
				}
				// Dictionary and HashSet fields get a shallow copy in the clone here. Unity does
				// not serialize these types, so its clone keeps what the field initializer set.
				if (def == typeof(Dictionary<,>) || def == typeof(HashSet<>))
				{
					return Activator.CreateInstance(t, value);
				}
			}
			// Nesting of serializable classes stops at depth 7 here, short of Unity's
			// serialization depth limit of 10.
			if (depth < 7 && IsSerializableClass(t))
			{
				object copy = Activator.CreateInstance(t);
				foreach (FieldInfo f in Fields(t))
				{
					f.SetValue(copy, Map(f.GetValue(value), map, depth + 1));
				}
				return copy;
			}
			return value;
		}
	}
}
