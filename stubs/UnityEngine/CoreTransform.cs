// Stand-in for UnityEngine: Transform, Space (not Unity's code).
//
// A Transform stores its local position, rotation and scale; world values are computed through the
// parent chain. The quaternion arithmetic is done here on the x, y, z, w fields so that it depends
// only on the Quaternion/Vector3 constructors and Quaternion.Euler.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1,
	}

	public class Transform : Component
	{
		internal Vector3 m_localPosition = new Vector3(0f, 0f, 0f);
		internal Quaternion m_localRotation = new Quaternion(0f, 0f, 0f, 1f);
		internal Vector3 m_localScale = new Vector3(1f, 1f, 1f);
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();

		internal Transform()
		{
		}

		public Vector3 localPosition
		{
			get { return m_localPosition; }
			set { m_localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_localRotation; }
			set { m_localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.PointToWorld(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.PointToLocal(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : Mul(m_parent.rotation, m_localRotation); }
			set { m_localRotation = m_parent == null ? value : Mul(Inv(m_parent.rotation), value); }
		}

		/// <summary>Product of the local scales up the chain (Unity's lossyScale is approximate too).</summary>
		public Vector3 lossyScale
		{
			get { return m_parent == null ? m_localScale : Scale(m_parent.lossyScale, m_localScale); }
		}

		public Vector3 up
		{
			get { return Rot(rotation, new Vector3(0f, 1f, 0f)); }
			set { rotation = FromTo(new Vector3(0f, 1f, 0f), value); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_parent != null)
					t = t.m_parent;
				return t;
			}
		}

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			AttachTo(parent);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = parent == null ? new Vector3(1f, 1f, 1f) : parent.lossyScale;
				m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			gameObject.AwakeTree();
		}

		public int childCount
		{
			get { return m_children.Count; }
		}

		public Transform GetChild(int index)
		{
			return m_children[index];
		}

		/// <summary>Finds a child by name, or by a path of names separated by '/'.</summary>
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.m_children)
				{
					if (c.gameObject.name == part)
					{
						next = c;
						break;
					}
				}
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}

		public void Translate(Vector3 translation)
		{
			Translate(translation, Space.Self);
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			Vector3 d = relativeTo == Space.World ? translation : Rot(rotation, translation);
			Vector3 p = position;
			position = new Vector3(p.x + d.x, p.y + d.y, p.z + d.z);
		}

		public void Rotate(Vector3 eulers)
		{
			Rotate(eulers, Space.Self);
		}

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers.x, eulers.y, eulers.z);
			if (relativeTo == Space.Self)
				m_localRotation = Mul(m_localRotation, q);
			else
				rotation = Mul(q, rotation);
		}

		public void Rotate(Vector3 axis, float angle)
		{
			rotation = Mul(rotation, AngleAxis(angle, axis));
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = AngleAxis(angle, axis);
			Vector3 p = position;
			Vector3 d = Rot(q, new Vector3(p.x - point.x, p.y - point.y, p.z - point.z));
			position = new Vector3(point.x + d.x, point.y + d.y, point.z + d.z);
			rotation = Mul(q, rotation);
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 p = position;
			Vector3 f = new Vector3(worldPosition.x - p.x, worldPosition.y - p.y, worldPosition.z - p.z);
			if (Dot(f, f) < 1e-12f)
				return;
			rotation = LookRotation(f, new Vector3(0f, 1f, 0f));
		}

		// ---- hierarchy helpers ----

		internal void AttachTo(Transform parent)
		{
			if (m_parent != null)
				m_parent.m_children.Remove(this);
			m_parent = parent;
			if (parent != null)
				parent.m_children.Add(this);
		}

		/// <summary>This transform and all below it, depth first, parents before children.</summary>
		internal List<Transform> SelfAndDescendants()
		{
			List<Transform> list = new List<Transform>();
			Collect(list);
			return list;
		}

		void Collect(List<Transform> list)
		{
			list.Add(this);
			foreach (Transform c in m_children)
				c.Collect(list);
		}

		// Local point of this transform's space -> world.
		Vector3 PointToWorld(Vector3 p)
		{
			Vector3 s = Rot(m_localRotation, Scale(m_localScale, p));
			Vector3 v = new Vector3(s.x + m_localPosition.x, s.y + m_localPosition.y, s.z + m_localPosition.z);
			return m_parent == null ? v : m_parent.PointToWorld(v);
		}

		// World point -> this transform's local space.
		Vector3 PointToLocal(Vector3 p)
		{
			Vector3 v = m_parent == null ? p : m_parent.PointToLocal(p);
			v = Rot(Inv(m_localRotation), new Vector3(v.x - m_localPosition.x, v.y - m_localPosition.y, v.z - m_localPosition.z));
			return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
		}

		// ---- math helpers ----

		static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		static float Dot(Vector3 a, Vector3 b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		static Vector3 Normalize(Vector3 a)
		{
			float m = (float)Math.Sqrt(Dot(a, a));
			return m < 1e-6f ? new Vector3(0f, 0f, 0f) : new Vector3(a.x / m, a.y / m, a.z / m);
		}

		static Quaternion Mul(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		static Quaternion Inv(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (n < 1e-12f)
				return new Quaternion(0f, 0f, 0f, 1f);
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		static Vector3 Rot(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Cross(u, v);
			t = new Vector3(2f * t.x, 2f * t.y, 2f * t.z);
			Vector3 c = Cross(u, t);
			return new Vector3(v.x + q.w * t.x + c.x, v.y + q.w * t.y + c.y, v.z + q.w * t.z + c.z);
		}

		static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = Normalize(axis);
			if (Dot(n, n) == 0f)
				return new Quaternion(0f, 0f, 0f, 1f);
			double half = angle * Math.PI / 360.0;
			float s = (float)Math.Sin(half);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
		}

		static Quaternion FromTo(Vector3 from, Vector3 to)
		{
			Vector3 a = Normalize(from);
			Vector3 b = Normalize(to);
			float d = Dot(a, b);
			if (d >= 1f - 1e-6f)
				return new Quaternion(0f, 0f, 0f, 1f);
			if (d <= -1f + 1e-6f)
			{
				Vector3 axis = Cross(new Vector3(1f, 0f, 0f), a);
				if (Dot(axis, axis) < 1e-6f)
					axis = Cross(new Vector3(0f, 1f, 0f), a);
				return AngleAxis(180f, axis);
			}
			Vector3 c = Cross(a, b);
			Quaternion q = new Quaternion(c.x, c.y, c.z, 1f + d);
			float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}

		static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = Normalize(forward);
			Vector3 r = Normalize(Cross(upwards, f));
			if (Dot(r, r) == 0f)
				return FromTo(new Vector3(0f, 0f, 1f), f);
			Vector3 u = Cross(f, r);
			float m00 = r.x, m01 = u.x, m02 = f.x;
			float m10 = r.y, m11 = u.y, m12 = f.y;
			float m20 = r.z, m21 = u.z, m22 = f.z;
			float trace = m00 + m11 + m22;
			float s;
			if (trace > 0f)
			{
				s = (float)Math.Sqrt(trace + 1f) * 2f;
				return new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			if (m00 > m11 && m00 > m22)
			{
				s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
				return new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			if (m11 > m22)
			{
				s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
				return new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
			return new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
		}
	}
}
