// Stand-in for UnityEngine.Mathf and UnityEngine.Random (Unity is a host and is not rebuilt): the maths done for real.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Unity's Mathf and Random, done with System.Math and a single System.Random.
	/// </summary>
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Acos(float f) { return (float)Math.Acos(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static float MoveTowards(float current, float target, float maxDelta)
		{
			return Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
		}
		// Unity prints vectors with one decimal.
		internal static string Str(float f, string format = "F1") { return f.ToString(format, CultureInfo.InvariantCulture); }
	}

	public static class Random
	{
		/// <summary>
		/// Unity's Random can be seeded with InitState or restored through its state property, so a
		/// sequence can be repeated; this stub offers neither, so its sequence cannot be repeated.
		/// </summary>
		static readonly System.Random rng = new System.Random();

		// [0, 1], both ends included.
		public static float value { get { return (float)(rng.Next(0x1000001) / (double)0x1000000); } }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		// [min, max): max excluded; min when max <= min.
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f);
				return v;
			}
		}
		public static Vector2 insideUnitCircle
		{
			get
			{
				Vector2 v;
				do v = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f);
				return v;
			}
		}
	}
}
