// Stand-in for the Unity engine (UnityEngine): Animator, kept as its parameters and current state name (no clips play).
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
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		string stateName = "";

		public void SetFloat(string name, float value)
		{
			floats[name] = value;
		}

		public float GetFloat(string name)
		{
			return floats.TryGetValue(name, out float value) ? value : 0f;
		}

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
		}

		public bool GetBool(string name)
		{
			return bools.TryGetValue(name, out bool value) && value;
		}

		/// <summary>
		/// A trigger is kept as a bool that stays true here, while Unity resets a trigger once a
		/// transition consumes it.
		/// </summary>
		public void SetTrigger(string name)
		{
			bools[name] = true;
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
