// Stand-in for the Unity engine (UnityEngine): Animator, kept as its parameters and current state name (no clips play).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		readonly string stateName;

		internal AnimatorStateInfo(string stateName)
		{
			this.stateName = stateName;
		}

		public bool IsName(string name)
		{
			return name == stateName;
		}
	}

	public sealed class Animator : Behaviour
	{
		[NonSerialized] Dictionary<string, float> floats;
		[NonSerialized] Dictionary<string, bool> bools;
		string stateName = "";

		Dictionary<string, float> Floats { get { return floats ??= new Dictionary<string, float>(); } }
		Dictionary<string, bool> Bools { get { return bools ??= new Dictionary<string, bool>(); } }

		public void SetFloat(string name, float value)
		{
			Floats[name] = value;
		}

		public float GetFloat(string name)
		{
			return Floats.TryGetValue(name, out float value) ? value : 0f;
		}

		public void SetBool(string name, bool value)
		{
			Bools[name] = value;
		}

		public bool GetBool(string name)
		{
			return Bools.TryGetValue(name, out bool value) && value;
		}

		public void SetTrigger(string name)
		{
			Bools[name] = true;
		}

		public void Play(string stateName)
		{
			this.stateName = stateName;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(stateName);
		}
	}
}
