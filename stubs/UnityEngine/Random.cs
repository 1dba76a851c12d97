// Stand-in for the Unity engine (UnityEngine): Random, the seedable engine random number generator.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random generator = new System.Random();

		public static void InitState(int seed)
		{
			// A seed gives System.Random's sequence, not the numbers Unity's generator gives for
			// that seed.
			generator = new System.Random(seed);
		}

		public static float value
		{
			get { return generator.Next(0x1000001) / (float)0x1000000; }
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f)
					{
						return p;
					}
				}
			}
		}

		public static float Range(float minInclusive, float maxInclusive)
		{
			return minInclusive + (maxInclusive - minInclusive) * value;
		}

		public static int Range(int minInclusive, int maxExclusive)
		{
			return maxExclusive > minInclusive ? generator.Next(minInclusive, maxExclusive) : minInclusive;
		}
	}
}
