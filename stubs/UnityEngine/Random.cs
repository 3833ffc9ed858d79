// Stand-in for Unity: Random, a seedable source of random numbers.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		/// <summary>
		/// This seeds System.Random, so a seed repeats a run but gives numbers other than Unity's
		/// for that seed.
		/// </summary>
		public static int seed { set { rng = new System.Random(value); } }

		static double Unit() => Math.Min(1.0, rng.Next(0, int.MaxValue) / (double)(int.MaxValue - 1));

		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
		public static float Range(float min, float max) => (float)(min + (max - (double)min) * Unit());
		public static float value => (float)Unit();
	}
}
