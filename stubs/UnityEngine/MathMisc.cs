// Stand-in for UnityEngine: Mathf, Random, Ray, Rect, Color (not Unity's code).
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public static float Sin(float f)
		{
			return (float)Math.Sin(f);
		}

		public static float Sqrt(float f)
		{
			return (float)Math.Sqrt(f);
		}

		public static float Atan2(float y, float x)
		{
			return (float)Math.Atan2(y, x);
		}

		// t is clamped to [0, 1].
		public static float Lerp(float a, float b, float t)
		{
			if (t < 0f) t = 0f;
			else if (t > 1f) t = 1f;
			return a + (b - a) * t;
		}
	}

	// Named only by `using Random = UnityEngine.Random;`; no member is called.
	public static class Random
	{
	}

	public struct Ray
	{
		Vector3 m_Origin;
		Vector3 m_Direction;

		// The direction is normalised.
		public Ray(Vector3 origin, Vector3 direction)
		{
			m_Origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 GetPoint(float distance)
		{
			return m_Origin + m_Direction * distance;
		}
	}

	public struct Rect
	{
		float m_XMin;
		float m_YMin;
		float m_Width;
		float m_Height;

		public Rect(float x, float y, float width, float height)
		{
			m_XMin = x;
			m_YMin = y;
			m_Width = width;
			m_Height = height;
		}

		/// <summary>
		/// These four are read-only in this stub; Unity's Rect also lets x, y, width and height be
		/// set.
		/// </summary>
		public float x { get { return m_XMin; } }
		public float y { get { return m_YMin; } }
		public float width { get { return m_Width; } }
		public float height { get { return m_Height; } }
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

		// Alpha 1.
		public Color(float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			a = 1f;
		}

		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }

		// t is clamped to [0, 1].
		public static Color Lerp(Color a, Color b, float t)
		{
			if (t < 0f) t = 0f;
			else if (t > 1f) t = 1f;
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		// Equal when the difference, taken as a 4-vector, is shorter than 1e-5.
		public static bool operator ==(Color lhs, Color rhs)
		{
			float dr = lhs.r - rhs.r, dg = lhs.g - rhs.g, db = lhs.b - rhs.b, da = lhs.a - rhs.a;
			return dr * dr + dg * dg + db * db + da * da < 9.99999944E-11f;
		}

		public static bool operator !=(Color lhs, Color rhs)
		{
			return !(lhs == rhs);
		}

		public override bool Equals(object other)
		{
			if (!(other is Color)) return false;
			Color c = (Color)other;
			return r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a);
		}

		public override int GetHashCode()
		{
			return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1);
		}
	}
}
