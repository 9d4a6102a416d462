// Stand-in for UnityEngine's Mathf (float math helpers) and Random (a seedable System.Random: Random.InitState).
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int i) { return Math.Abs(i); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Tan(float f) { return (float)Math.Tan(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }

		// Round, like Unity's, sends halves to the even neighbour.
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }

		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }

		public static float Clamp(float v, float min, float max) { return v < min ? min : (v > max ? max : v); }
		public static int Clamp(int v, int min, int max) { return v < min ? min : (v > max ? max : v); }

		// Shortest signed difference target - current, in degrees within [-180, 180].
		public static float DeltaAngle(float current, float target)
		{
			float d = (target - current) % 360f;
			if (d < 0f) d += 360f;
			if (d > 180f) d -= 360f;
			return d;
		}

		// Eases towards target: each frame closes the share deltaTime/smoothTime of the gap, so it never overshoots.
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
		{
			float next = current + (target - current) * Math.Min(1f, Time.deltaTime / Math.Max(smoothTime, 0.0001f));
			currentVelocity = (next - current) / Time.deltaTime;
			return next;
		}
	}

	public static class Random
	{
		static System.Random _rng = new System.Random();

		public static void InitState(int seed) { _rng = new System.Random(seed); }

		// In [0, 1].
		public static float value { get { return (float)_rng.NextDouble(); } }

		// Both ends included.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// max excluded; min when the range is empty.
		public static int Range(int min, int max) { return max > min ? _rng.Next(min, max) : min; }
	}
}
