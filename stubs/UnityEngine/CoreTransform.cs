// Stand-in for UnityEngine: Transform, Space (not Unity's code).
//
// A Transform stores its local position, rotation and scale; world values are computed through the
// parent chain.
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
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		/// <summary>Product of the local scales up the chain (Unity's lossyScale is approximate too).</summary>
		public Vector3 lossyScale
		{
			get { return m_parent == null ? m_localScale : Scale(m_parent.lossyScale, m_localScale); }
		}

		public Vector3 up
		{
			get { return rotation * new Vector3(0f, 1f, 0f); }
			set { rotation = Quaternion.FromToRotation(new Vector3(0f, 1f, 0f), value); }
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
			// An index out of range throws the list's ArgumentOutOfRangeException in this stub;
			// Unity throws a UnityException ("Transform child out of bounds").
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
			Vector3 d = relativeTo == Space.World ? translation : rotation * translation;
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
				m_localRotation = m_localRotation * q;
			else
				rotation = q * rotation;
		}

		public void Rotate(Vector3 axis, float angle)
		{
			rotation = rotation * Quaternion.AngleAxis(angle, axis);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			Vector3 p = position;
			Vector3 d = q * new Vector3(p.x - point.x, p.y - point.y, p.z - point.z);
			position = new Vector3(point.x + d.x, point.y + d.y, point.z + d.z);
			rotation = q * rotation;
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 p = position;
			Vector3 f = new Vector3(worldPosition.x - p.x, worldPosition.y - p.y, worldPosition.z - p.z);
			if (Vector3.Dot(f, f) < 1e-12f)
				return;
			rotation = Quaternion.LookRotation(f, new Vector3(0f, 1f, 0f));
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
			Vector3 s = m_localRotation * Scale(m_localScale, p);
			Vector3 v = new Vector3(s.x + m_localPosition.x, s.y + m_localPosition.y, s.z + m_localPosition.z);
			return m_parent == null ? v : m_parent.PointToWorld(v);
		}

		// World point -> this transform's local space.
		Vector3 PointToLocal(Vector3 p)
		{
			Vector3 v = m_parent == null ? p : m_parent.PointToLocal(p);
			v = Quaternion.Inverse(m_localRotation) * (new Vector3(v.x - m_localPosition.x, v.y - m_localPosition.y, v.z - m_localPosition.z));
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
	}
}
