// Stand-in for UnityEngine: Object, Component, Behaviour, MonoBehaviour, coroutines (not Unity's code).
//
// Object equality follows Unity: a destroyed object compares equal to null and converts to false.
// Destroy is deferred: the object is torn down at the end of the current SceneRunner.Frame().
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string m_name = "";
		internal bool m_destroyed;

		public string name
		{
			get
			{
				Component c = this as Component;
				if (c != null && c.m_gameObject != null)
					return c.m_gameObject.name;
				return m_name;
			}
			set
			{
				Component c = this as Component;
				if (c != null && c.m_gameObject != null)
					c.m_gameObject.name = value;
				else
					m_name = value;
			}
		}

		public static Object Instantiate(Object original)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			if (go != null)
			{
				GameObject copy = go.CloneTree(null);
				copy.name = go.name + "(Clone)";
				copy.AwakeTree();
				return copy;
			}
			Component comp = original as Component;
			if (comp != null)
			{
				int index = comp.m_gameObject.m_components.IndexOf(comp);
				GameObject copy = comp.m_gameObject.CloneTree(null);
				copy.name = comp.m_gameObject.name + "(Clone)";
				copy.AwakeTree();
				return copy.m_components[index];
			}
			// Any other object gets a memberwise copy here, so its reference-typed fields stay
			// shared with the original; Unity copies the serialized fields instead.
			Object clone = original.ShallowCopy();
			clone.m_name = original.m_name + "(Clone)";
			clone.m_destroyed = false;
			return clone;
		}

		public static void Destroy(Object obj)
		{
			if ((object)obj == null)
				return;
			SceneRunner.QueueDestroy(obj);
		}

		internal Object ShallowCopy()
		{
			return (Object)MemberwiseClone();
		}

		static bool IsNull(Object o)
		{
			return (object)o == null || o.m_destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x);
			bool yNull = IsNull(y);
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
				return false;
			return this == (Object)other;
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return m_gameObject.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_gameObject.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return m_gameObject.GetComponentsInChildren<T>(includeInactive);
		}
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			// Setting enabled only stores the flag in this stub; Unity also calls OnEnable or
			// OnDisable on the script when its GameObject is active.
			set { m_enabled = value; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// Runner state: set by SceneRunner, reset for copies made by Instantiate.
		internal bool m_awoken;
		internal bool m_started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
				throw new ArgumentNullException(nameof(routine));
			Coroutine c = new Coroutine(this, routine);
			SceneRunner.StartCoroutine(c);
			return c;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				routine.m_done = true;
		}

		public void StopAllCoroutines()
		{
			SceneRunner.StopCoroutines(this);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done;
		internal float m_waitUntil;
		internal Coroutine m_waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_stack.Push(routine);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;

		public WaitForSeconds(float seconds)
		{
			m_seconds = seconds;
		}
	}
}
