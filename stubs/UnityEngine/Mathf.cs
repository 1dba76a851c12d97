// Stand-in for the Unity engine (UnityEngine): Mathf, float maths helpers and Perlin noise.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		static readonly int[] perm = Permutation();

		public static float Abs(float f)
		{
			return Math.Abs(f);
		}

		public static float Sin(float f)
		{
			return (float)Math.Sin(f);
		}

		public static float Clamp(float value, float min, float max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static int Clamp(int value, int min, int max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static float Clamp01(float value)
		{
			return Clamp(value, 0f, 1f);
		}

		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp01(t);
		}

		public static float MoveTowards(float current, float target, float maxDelta)
		{
			return Math.Abs(target - current) <= maxDelta ? target : current + (target > current ? maxDelta : -maxDelta);
		}

		public static float PingPong(float t, float length)
		{
			float r = t - (float)Math.Floor(t / (length * 2f)) * length * 2f;
			return length - Math.Abs(r - length);
		}

		/// <summary>
		/// Noise from its own seeded table with four diagonal gradients, so the values do not match
		/// Unity's for the same inputs.
		/// </summary>
		public static float PerlinNoise(float x, float y)
		{
			float fx = (float)Math.Floor(x), fy = (float)Math.Floor(y);
			int xi = (int)((long)fx & 255), yi = (int)((long)fy & 255);
			x -= fx;
			y -= fy;
			float u = x * x * x * (x * (x * 6f - 15f) + 10f), v = y * y * y * (y * (y * 6f - 15f) + 10f);
			int a = perm[xi] + yi, b = perm[xi + 1] + yi;
			float bottom = Mix(Grad(perm[a], x, y), Grad(perm[b], x - 1f, y), u);
			float top = Mix(Grad(perm[a + 1], x, y - 1f), Grad(perm[b + 1], x - 1f, y - 1f), u);
			return (Mix(bottom, top, v) + 1f) * 0.5f;
		}

		static float Mix(float a, float b, float t)
		{
			return a + (b - a) * t;
		}

		static float Grad(int hash, float x, float y)
		{
			return ((hash & 1) == 0 ? x : -x) + ((hash & 2) == 0 ? y : -y);
		}

		static int[] Permutation()
		{
			int[] p = new int[512];
			for (int i = 0; i < 256; i++)
			{
				p[i] = i;
			}
			new System.Random(0).Shuffle(new Span<int>(p, 0, 256));
			Array.Copy(p, 0, p, 256, 256);
			return p;
		}
	}
}
