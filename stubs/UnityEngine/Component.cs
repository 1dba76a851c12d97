// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return owner.GetComponentInChildren<T>();
		}

		public T GetComponentInParent<T>()
		{
			return owner.GetComponentInParent<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return owner.GetComponentsInChildren<T>();
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			owner.SendMessage(methodName, value, options);
		}
	}

	public class Behaviour : Component
	{
		bool enabledSelf = true;

		public bool enabled
		{
			get { return enabledSelf; }
			set
			{
				if (enabledSelf != value)
				{
					enabledSelf = value;
					Engine.Refresh(this);
				}
			}
		}

		public bool isActiveAndEnabled { get { return enabledSelf && owner != null && owner.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;
		[NonSerialized] internal bool enabledCalled;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
			{
				routine.done = true;
			}
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.AddInvoke(this, methodName, time, -1f);
		}

		/// <summary>
		/// A repeatRate of zero or less is accepted here and the method runs only once, while Unity
		/// throws for a rate that is not above a small positive minimum.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.CancelInvoke(this, methodName);
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}
