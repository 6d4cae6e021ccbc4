// Stand-in for UnityEngine: GameObject (not Unity's code).
//
// A GameObject made with `new` joins the loaded scene (SceneRunner); prefab placeholders made by
// Resources do not, so GameObject.Find sees only scene objects, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal readonly bool m_inScene;
		bool m_activeSelf = true;
		int m_layer;

		public GameObject() : this("New Game Object", true)
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			m_inScene = inScene;
			Transform t = new Transform();
			t.m_gameObject = this;
			m_components.Add(t);
			if (inScene)
				SceneRunner.Register(this);
		}

		public Transform transform
		{
			get { return (Transform)m_components[0]; }
		}

		public int layer
		{
			get { return m_layer; }
			set { m_layer = value; }
		}

		public bool activeSelf
		{
			get { return m_activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform p = transform.parent;
				return m_activeSelf && (p == null || p.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			m_activeSelf = value;
			if (value && activeInHierarchy)
				AwakeTree();
		}

		/// <summary>Legacy Unity call: sets the active state of this object and all its children.</summary>
		public void SetActiveRecursively(bool state)
		{
			foreach (Transform t in transform.SelfAndDescendants())
				t.gameObject.m_activeSelf = state;
			if (state)
				AwakeTree();
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance(typeof(T), true);
			c.m_gameObject = this;
			m_components.Add(c);
			// A loaded prefab (not in the scene) is not live: its copies wake when instantiated.
			if (m_inScene && activeInHierarchy)
				SceneRunner.Awake(c as MonoBehaviour);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components)
				if (c is T && !c.m_destroyed)
					return (T)(object)c;
			return default(T);
		}

		/// <summary>Finds a component by its class name (simple or full name).</summary>
		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
				if (!c.m_destroyed && (c.GetType().Name == type || c.GetType().FullName == type))
					return c;
			return null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			foreach (Transform t in transform.SelfAndDescendants())
			{
				GameObject go = t.gameObject;
				if (!includeInactive && !go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_components)
					if (c is T && !c.m_destroyed)
						list.Add((T)(object)c);
			}
			return list.ToArray();
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Transform t in transform.SelfAndDescendants())
			{
				if (!t.gameObject.activeInHierarchy)
					continue;
				foreach (Component c in t.gameObject.m_components)
					if (type.IsInstanceOfType(c) && !c.m_destroyed)
						list.Add(c);
			}
			return list.ToArray();
		}

		/// <summary>Finds an active scene object by name; null if there is none.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in SceneRunner.SceneObjects())
				if (go.name == name && go.activeInHierarchy)
					return go;
			return null;
		}

		// Copies this object and its children (components copied member by member), joining the
		// scene. Runner state of the copied behaviours starts fresh.
		internal GameObject CloneTree(Transform parent)
		{
			GameObject copy = new GameObject(name, true);
			copy.m_layer = m_layer;
			copy.m_activeSelf = m_activeSelf;
			Transform src = transform;
			Transform dst = copy.transform;
			dst.m_localPosition = src.m_localPosition;
			dst.m_localRotation = src.m_localRotation;
			dst.m_localScale = src.m_localScale;
			if (parent != null)
				dst.AttachTo(parent);
			for (int i = 1; i < m_components.Count; i++)
			{
				Component c = m_components[i];
				if (c.m_destroyed)
					continue;
				Component cc = (Component)c.ShallowCopy();
				cc.m_gameObject = copy;
				MonoBehaviour mb = cc as MonoBehaviour;
				if (mb != null)
				{
					mb.m_awoken = false;
					mb.m_started = false;
				}
				copy.m_components.Add(cc);
			}
			foreach (Transform child in src.m_children.ToArray())
				child.gameObject.CloneTree(dst);
			return copy;
		}

		// Runs Awake on behaviours of this object and its children that are active and not yet awoken.
		internal void AwakeTree()
		{
			if (!activeInHierarchy)
				return;
			foreach (Transform t in transform.SelfAndDescendants())
			{
				if (!t.gameObject.activeInHierarchy)
					continue;
				foreach (Component c in t.gameObject.m_components.ToArray())
					SceneRunner.Awake(c as MonoBehaviour);
			}
		}
	}
}
