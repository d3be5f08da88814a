// Stand-in for the Unity engine's math types (Vector2, Vector3, Quaternion, Color, Rect, Mathf, Random):
// the members the game's scripts call, enough to run them headless.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2 (0, 0); } }
		public static Vector2 up { get { return new Vector2 (0, 1); } }
		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y); } }
		public static float Distance (Vector2 a, Vector2 b) { return (a - b).magnitude; }
		public static Vector2 operator - (Vector2 a, Vector2 b) { return new Vector2 (a.x - b.x, a.y - b.y); }
		public static Vector2 operator * (Vector2 a, float d) { return new Vector2 (a.x * d, a.y * d); }
		public static Vector2 operator / (Vector2 a, float d) { return new Vector2 (a.x / d, a.y / d); }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y, 0); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }
		public override string ToString () { return string.Format ("({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3 (float x, float y) : this (x, y, 0) { }
		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }
		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y + z * z); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public static float Distance (Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp01 (t); }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }
		public override string ToString () { return string.Format ("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	/// <summary>Rotations are kept as Euler angles in degrees.</summary>
	public struct Quaternion
	{
		public Vector3 eulerAngles;
		public static Quaternion Euler (Vector3 euler) { return new Quaternion { eulerAngles = euler }; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color (float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color (1, 1, 1, 1); } }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Vector2 position { get { return new Vector2 (x, y); } set { x = value.x; y = value.y; } }
		public bool Contains (Vector2 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
		public bool Contains (Vector3 p) { return Contains ((Vector2)p); }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public static float Abs (float v) { return Math.Abs (v); }
		public static int Min (int a, int b) { return Math.Min (a, b); }
		public static float Max (float a, float b) { return Math.Max (a, b); }
		public static float Clamp (float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp (int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01 (float v) { return Clamp (v, 0, 1); }
		public static float Floor (float v) { return (float)Math.Floor (v); }
		public static int FloorToInt (float v) { return (int)Math.Floor (v); }
		public static int CeilToInt (float v) { return (int)Math.Ceiling (v); }
		public static int RoundToInt (float v) { return (int)Math.Round (v, MidpointRounding.ToEven); }
		public static float Pow (float f, float p) { return (float)Math.Pow (f, p); }
		public static float Sin (float f) { return (float)Math.Sin (f); }
		public static float Cos (float f) { return (float)Math.Cos (f); }
		public static float Atan2 (float y, float x) { return (float)Math.Atan2 (y, x); }
		public static float Sqrt (float f) { return (float)Math.Sqrt (f); }
		public static float Repeat (float t, float length) { return Clamp (t - Floor (t / length) * length, 0, length); }
		public static float DeltaAngle (float current, float target)
		{
			float d = Repeat (target - current, 360);
			return d > 180 ? d - 360 : d;
		}
	}

	public static class Random
	{
		private static System.Random random = new System.Random ();
		/// <summary>Stand-in only: seeds the generator so a run can be repeated.</summary>
		public static void InitState (int seed) { random = new System.Random (seed); }
		/// <summary>
		/// NextDouble never returns 1, so value stays below 1 and the float Range never returns
		/// max; Unity's Random.value and float Random.Range include both ends.
		/// </summary>
		public static float value { get { return (float)random.NextDouble (); } }
		public static float Range (float min, float max) { return min + (max - min) * value; }
		public static int Range (int min, int max) { return max <= min ? min : random.Next (min, max); }
	}
}
