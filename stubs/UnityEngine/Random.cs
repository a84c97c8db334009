// Stand-in for UnityEngine.Random: seedable xorshift128 generator.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Int Range takes Next modulo the span. An empty or reversed span gives minInclusive.
	/// </summary>
	public static class Random
	{
		[Serializable]
		public struct State { internal uint s0, s1, s2, s3; }
		static State st;
		static Random() { InitState(Environment.TickCount); }

		public static State state { get => st; set => st = value; }
		public static void InitState(int seed)
		{
			uint s = (uint)seed;
			st.s0 = s; st.s1 = s = s * 1812433253u + 1; st.s2 = s = s * 1812433253u + 1; st.s3 = s * 1812433253u + 1;
		}
		static uint Next()
		{
			uint t = st.s0 ^ (st.s0 << 11);
			st.s0 = st.s1; st.s1 = st.s2; st.s2 = st.s3;
			return st.s3 = st.s3 ^ (st.s3 >> 19) ^ t ^ (t >> 8);
		}
		public static float value => (Next() & 0x7FFFFF) / (float)0x7FFFFF;
		public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
		public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : minInclusive + (int)(Next() % (uint)((long)maxExclusive - minInclusive));
		public static float RandomRange(float min, float max) => Range(min, max);
		public static int RandomRange(int min, int max) => Range(min, max);
	}
}
