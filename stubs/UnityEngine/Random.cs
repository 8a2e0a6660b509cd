// Stand-in for Unity's Random: a seeded pseudo-random generator (set Random.seed for repeatable runs).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static int sSeed = Environment.TickCount;
		static System.Random sRandom = new System.Random(sSeed);

		public static int seed
		{
			get { return sSeed; }
			// A given seed repeats this stub's System.Random sequence, so its values differ from
			// those Unity gives for the same seed.
			set { sSeed = value; sRandom = new System.Random(value); }
		}

		public static void InitState(int seed) { Random.seed = seed; }

		// [0, 1] inclusive like Unity
		public static float value
		{
			get { return (float)(sRandom.Next(0, 16777217) / 16777216.0); }
		}

		// min inclusive, max inclusive
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// min inclusive, max exclusive (returns min when max <= min)
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return sRandom.Next(min, max);
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = value * Mathf.PI * 2f;
				float radius = Mathf.Sqrt(value);
				return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
			}
		}

		public static Vector3 insideUnitSphere
		{
			get { return onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0); }
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f);
				float angle = value * Mathf.PI * 2f;
				float r = Mathf.Sqrt(1f - z * z);
				return new Vector3(Mathf.Cos(angle) * r, Mathf.Sin(angle) * r, z);
			}
		}

		public static Quaternion rotation
		{
			get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); }
		}
	}
}
