// Stand-in for the Unity engine's maths types, not the engine: vectors, rotations, colours and
// rectangles with the members that the scripts call.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public float sqrMagnitude
		{
			get { return x * x + y * y; }
		}

		public float magnitude
		{
			get { return Mathf.Sqrt(sqrMagnitude); }
		}

		public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
		{
			return a + (b - a) * Mathf.Clamp01(t);
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator *(float d, Vector2 a) { return a * d; }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero
		{
			get { return new Vector3(0f, 0f, 0f); }
		}

		public static Vector3 one
		{
			get { return new Vector3(1f, 1f, 1f); }
		}

		public float sqrMagnitude
		{
			get { return x * x + y * y + z * z; }
		}

		public float magnitude
		{
			get { return Mathf.Sqrt(sqrMagnitude); }
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			return a + (b - a) * Mathf.Clamp01(t);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		public override string ToString()
		{
			return string.Format("({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
		}
	}

	/// <summary>
	/// A unit rotation; Euler angles are in degrees, applied about z, then x, then y.
	/// </summary>
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity
		{
			get { return new Quaternion(0f, 0f, 0f, 1f); }
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			float half = angle * Mathf.PI / 360f;
			Vector3 unit = axis / axis.magnitude * Mathf.Sin(half);
			return new Quaternion(unit.x, unit.y, unit.z, Mathf.Cos(half));
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return AngleAxis(euler.y, new Vector3(0f, 1f, 0f)) * AngleAxis(euler.x, new Vector3(1f, 0f, 0f)) * AngleAxis(euler.z, new Vector3(0f, 0f, 1f));
		}

		public static Quaternion Inverse(Quaternion q)
		{
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion p = q * new Quaternion(v.x, v.y, v.z, 0f) * Inverse(q);
			return new Vector3(p.x, p.y, p.z);
		}

		/// <summary>
		/// This stub compares components exactly. Unity's == treats two quaternions as equal when
		/// their dot product is within a small epsilon of one, so nearly equal rotations match
		/// there but not here.
		/// </summary>
		public static bool operator ==(Quaternion a, Quaternion b)
		{
			return a.x == b.x && a.y == b.y && a.z == b.z && a.w == b.w;
		}

		public static bool operator !=(Quaternion a, Quaternion b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Quaternion && this == (Quaternion)other;
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode() ^ w.GetHashCode();
		}

		public override string ToString()
		{
			return string.Format("({0:0.###}, {1:0.###}, {2:0.###}, {3:0.###})", x, y, z, w);
		}
	}

	/// <summary>
	/// Only what TRS builds: scale, rotation and translation, applied in that order to a point.
	/// </summary>
	public struct Matrix4x4
	{
		private Vector3 translation;
		private Quaternion rotation;
		private Vector3 scale;

		public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale)
		{
			Matrix4x4 matrix = new Matrix4x4();
			matrix.translation = position;
			matrix.rotation = rotation;
			matrix.scale = scale;
			return matrix;
		}

		public Vector3 MultiplyPoint(Vector3 point)
		{
			return translation + rotation * new Vector3(point.x * scale.x, point.y * scale.y, point.z * scale.z);
		}
	}

	/// <summary>
	/// Unity's Ray also carries a direction; this stub has only the origin.
	/// </summary>
	public struct Ray
	{
		public Vector3 origin;
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color yellow
		{
			get { return new Color(1f, 0.92f, 0.016f, 1f); }
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		internal bool Contains(float px, float py)
		{
			return px >= x && px < x + width && py >= y && py < y + height;
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static float Clamp01(float value) { return value < 0f ? 0f : (value > 1f ? 1f : value); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		public static float Min(params float[] values)
		{
			// An empty array throws IndexOutOfRangeException here, whereas Unity returns 0. The
			// same holds for Max below.
			float min = values[0];
			foreach (float value in values)
			{
				min = Min(min, value);
			}
			return min;
		}

		public static float Max(params float[] values)
		{
			float max = values[0];
			foreach (float value in values)
			{
				max = Max(max, value);
			}
			return max;
		}
	}

	/// <summary>
	/// Seeded afresh by Engine.Reset, so a run repeats itself.
	/// </summary>
	public static class Random
	{
		public static float Range(float min, float max)
		{
			// Both ends included.
			return min + Engine.random.Next(0, 16777217) / 16777216f * (max - min);
		}

		public static int Range(int min, int max)
		{
			return max <= min ? min : Engine.random.Next(min, max);
		}
	}
}
