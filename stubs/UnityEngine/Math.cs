// Stand-in for UnityEngine (not the real engine, which is not rebuilt): vectors, quaternion, matrix, colour, rect, bounds, Mathf and Random.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		/// <summary>
		/// These are public static fields here, so assigning to zero or one changes them for all
		/// code, while Unity's are read-only properties.
		/// </summary>
		public static Vector2 zero = new Vector2(0f, 0f);
		public static Vector2 one = new Vector2(1f, 1f);

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public float this[int i]
		{
			get { return i == 0 ? x : i == 1 ? y : throw new IndexOutOfRangeException("Invalid Vector2 index!"); }
			set
			{
				if (i == 0) x = value;
				else if (i == 1) y = value;
				else throw new IndexOutOfRangeException("Invalid Vector2 index!");
			}
		}

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public float sqrMagnitude { get { return x * x + y * y; } }

		public static Vector2 Max(Vector2 a, Vector2 b) { return new Vector2(Math.Max(a.x, b.x), Math.Max(a.y, b.y)); }
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { return a + (b - a) * Mathf.Clamp01(t); }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }

		public override bool Equals(object o) { return o is Vector2 v && x.Equals(v.x) && y.Equals(v.y); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		/// <summary>
		/// As with Vector2, these are assignable static fields here, not Unity's read-only
		/// properties.
		/// </summary>
		public static Vector3 zero = new Vector3(0f, 0f, 0f);
		public static Vector3 one = new Vector3(1f, 1f, 1f);
		public static Vector3 back = new Vector3(0f, 0f, -1f);

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float this[int i]
		{
			get { return i == 0 ? x : i == 1 ? y : i == 2 ? z : throw new IndexOutOfRangeException("Invalid Vector3 index!"); }
			set
			{
				if (i == 0) x = value;
				else if (i == 1) y = value;
				else if (i == 2) z = value;
				else throw new IndexOutOfRangeException("Invalid Vector3 index!");
			}
		}

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals(object o) { return o is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Vector4 operator +(Vector4 a, Vector4 b) { return new Vector4(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w); }
		public static Vector4 operator *(Vector4 a, float d) { return new Vector4(a.x * d, a.y * d, a.z * d, a.w * d); }
	}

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

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			float len = (float)Math.Sqrt(axis.sqrMagnitude);
			if (len < 1e-6f)
				return identity;
			float half = angle * Mathf.Deg2Rad * 0.5f;
			float s = (float)Math.Sin(half) / len;
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
		}

		// Unity order: rotation about z, then x, then y.
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, new Vector3(0f, 1f, 0f)) * AngleAxis(x, new Vector3(1f, 0f, 0f)) * AngleAxis(z, new Vector3(0f, 0f, 1f));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0f)
			{
				dot = -dot;
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			float wa = 1f - t, wb = t;
			if (dot < 0.9995f)
			{
				double theta = Math.Acos(dot);
				double sin = Math.Sin(theta);
				wa = (float)(Math.Sin((1 - t) * theta) / sin);
				wb = (float)(Math.Sin(t * theta) / sin);
			}
			Quaternion q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
			float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
	}

	public struct Matrix4x4
	{
		// Column-major, as in the engine: index = row + column * 4.
		public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;

		public float this[int row, int column]
		{
			get
			{
				switch (row + column * 4)
				{
					case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
					case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
					case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
					case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
			set
			{
				switch (row + column * 4)
				{
					case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
					case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
					case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
					case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 r = new Matrix4x4();
				for (int i = 0; i < 4; i++)
					r[i, i] = 1f;
				return r;
			}
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 r = new Matrix4x4();
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
				{
					float s = 0f;
					for (int k = 0; k < 4; k++)
						s += a[i, k] * b[k, j];
					r[i, j] = s;
				}
			return r;
		}

		/// <summary>
		/// Internal here, so scripts cannot call it, while Unity's Matrix4x4.TRS is public.
		/// </summary>
		internal static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Matrix4x4 r = new Matrix4x4();
			float x = q.x, y = q.y, z = q.z, w = q.w;
			r[0, 0] = (1f - 2f * (y * y + z * z)) * s.x;
			r[1, 0] = 2f * (x * y + w * z) * s.x;
			r[2, 0] = 2f * (x * z - w * y) * s.x;
			r[0, 1] = 2f * (x * y - w * z) * s.y;
			r[1, 1] = (1f - 2f * (x * x + z * z)) * s.y;
			r[2, 1] = 2f * (y * z + w * x) * s.y;
			r[0, 2] = 2f * (x * z + w * y) * s.z;
			r[1, 2] = 2f * (y * z - w * x) * s.z;
			r[2, 2] = (1f - 2f * (x * x + y * y)) * s.z;
			r[0, 3] = pos.x;
			r[1, 3] = pos.y;
			r[2, 3] = pos.z;
			r[3, 3] = 1f;
			return r;
		}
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

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.92156863f, 0.015686275f, 1f); } }

		public static Color operator +(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }
		public static Color operator *(Color a, float d) { return new Color(a.r * d, a.g * d, a.b * d, a.a * d); }
		public static Color operator *(float d, Color a) { return a * d; }
		/// <summary>
		/// Exact per-channel float equality here, whereas Unity's Color equality compares the
		/// colours as Vector4 values, within a small tolerance.
		/// </summary>
		public static bool operator ==(Color a, Color b) { return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a; }
		public static bool operator !=(Color a, Color b) { return !(a == b); }

		public override bool Equals(object o) { return o is Color c && this == c; }
		public override int GetHashCode() { return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1); }
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Rect
	{
		float xv, yv, w, h;

		public Rect(float x, float y, float width, float height)
		{
			xv = x;
			yv = y;
			w = width;
			h = height;
		}

		public float x { get { return xv; } set { xv = value; } }
		public float y { get { return yv; } set { yv = value; } }
		public float width { get { return w; } set { w = value; } }
		public float height { get { return h; } set { h = value; } }
		public float xMin { get { return xv; } }
		public float yMin { get { return yv; } }
		public float xMax { get { return xv + w; } }
		public float yMax { get { return yv + h; } }

		public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", xv, yv, w, h); }
	}

	public struct Bounds
	{
		Vector3 c, e;

		public Bounds(Vector3 center, Vector3 size)
		{
			c = center;
			e = size * 0.5f;
		}

		public Vector3 center { get { return c; } set { c = value; } }
		public Vector3 extents { get { return e; } set { e = value; } }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Atan(float f) { return (float)Math.Atan(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Exp(float f) { return (float)Math.Exp(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static float Log(float f) { return (float)Math.Log(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		// Critically damped spring towards target, stepped by Time.deltaTime.
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
		{
			float dt = Time.deltaTime;
			smoothTime = Max(0.0001f, smoothTime);
			float omega = 2f / smoothTime;
			float x = omega * dt;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = current - target;
			float temp = (currentVelocity + omega * change) * dt;
			currentVelocity = (currentVelocity - omega * temp) * exp;
			float result = target + (change + temp) * exp;
			if ((target - current > 0f) == (result > target))
			{
				result = target;
				currentVelocity = (result - target) / dt;
			}
			return result;
		}
	}

	public static class Random
	{
		static readonly System.Random rng = new System.Random();

		/// <summary>
		/// NextDouble stays below 1, so max is never returned here, while Unity's float Range
		/// includes max. The generator is also unseeded, and no InitState is offered to make runs
		/// repeat.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }

		// Upper bound exclusive, as in the engine (returns min when max <= min).
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
	}
}
