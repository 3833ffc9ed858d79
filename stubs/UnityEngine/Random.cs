// Stand-in for Unity: Random, a seedable source of random numbers, vectors and rotations.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		public static int seed { set { rng = new System.Random(value); } }

		static double Unit() => Math.Min(1.0, rng.Next(0, int.MaxValue) / (double)(int.MaxValue - 1));

		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
		public static float Range(float min, float max) => (float)(min + (max - (double)min) * Unit());
		public static float value => (float)Unit();

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f) return v;
				}
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				while (true)
				{
					var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					float s = v.sqrMagnitude;
					if (s <= 1f && s > 1e-4f) return v / (float)Math.Sqrt(s);
				}
			}
		}

		public static Quaternion rotation
		{
			get
			{
				// Uniform random unit quaternion (Shoemake).
				double u1 = rng.NextDouble(), u2 = rng.NextDouble() * 2 * Math.PI, u3 = rng.NextDouble() * 2 * Math.PI;
				double a = Math.Sqrt(1 - u1), b = Math.Sqrt(u1);
				return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
			}
		}
	}
}
