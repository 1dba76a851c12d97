// Stand-in for the Unity engine (UnityEngine): ParticleSystem, kept as its play state and emitted count.
using System;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		[NonSerialized] int emitted;
		[NonSerialized] bool playing;

		public int particleCount { get { return emitted; } }
		public bool isPlaying { get { return playing; } }

		public void Emit(int count)
		{
			emitted += count;
		}

		public void Play()
		{
			playing = true;
		}

		public void Stop()
		{
			playing = false;
		}
	}
}
