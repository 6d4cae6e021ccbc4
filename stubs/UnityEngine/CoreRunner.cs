// Stand-in for UnityEngine: the scene and the MonoBehaviour message loop (not Unity's code).
//
// SceneRunner is this stand-in's own API (Unity has no such class). It keeps the loaded scene's
// GameObjects (every `new GameObject()` and every Instantiate copy) and runs the messages that Unity
// sends to MonoBehaviours, found by reflection (public or private instance methods without
// parameters, declared on the class or a base class):
//   Awake       when the component is added to an active object (AddComponent, Instantiate), or
//               when its object becomes active later.
//   Start       once, before the first Update, for enabled behaviours on active objects.
//   Update      every Frame(), for enabled behaviours on active objects; enabled = false stops it.
//   LateUpdate  every Frame(), after Update and coroutines.
//   OnDestroy   when an object destroyed with Object.Destroy is torn down, at the end of the frame.
// One Frame():
//   1. Input takes the state queued since the last frame (Input.SetKey, PressKey, ...).
//   2. Time advances by FrameSeconds (deltaTime, time, realtimeSinceStartup, frameCount).
//   3. Start for behaviours not yet started (repeated while Start adds new behaviours).
//   4. Update; 5. coroutines; 6. LateUpdate; 7. objects passed to Destroy are torn down.
// An exception thrown by a message is written to stderr and kept in Exceptions; the frame goes on,
// as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class SceneRunner
	{
		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<Object> s_destroyQueue = new List<Object>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly Dictionary<Type, MethodInfo[]> s_messages = new Dictionary<Type, MethodInfo[]>();

		/// <summary>Seconds per frame; Time.deltaTime. Default 1/60.</summary>
		public static float FrameSeconds { get; set; } = 1f / 60f;

		/// <summary>Exceptions thrown by messages and coroutines, oldest first.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		/// <summary>The scene's GameObjects (children included), in creation order.</summary>
		public static GameObject[] Objects
		{
			get { return s_objects.ToArray(); }
		}

		/// <summary>Runs one frame (see the top of this file).</summary>
		public static void Frame()
		{
			Input.NextFrame();
			Time.Advance(Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : FrameSeconds);

			for (int pass = 0; pass < 100; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in Live())
				{
					if (mb.m_started || !mb.m_awoken || !mb.enabled || !Alive(mb))
						continue;
					mb.m_started = true;
					any = true;
					object r = Send(mb, "Start");
					IEnumerator routine = r as IEnumerator;
					if (routine != null)
						mb.StartCoroutine(routine);
				}
				if (!any)
					break;
			}

			foreach (MonoBehaviour mb in Live())
				if (mb.m_started && mb.enabled && Alive(mb))
					Send(mb, "Update");

			RunCoroutines();

			foreach (MonoBehaviour mb in Live())
				if (mb.m_started && mb.enabled && Alive(mb))
					Send(mb, "LateUpdate");

			TearDown();
		}

		/// <summary>Empties the scene and the queues, and sets Time and Input back to their start.</summary>
		public static void Reset()
		{
			s_objects.Clear();
			s_destroyQueue.Clear();
			s_coroutines.Clear();
			Exceptions.Clear();
			Time.Reset();
			Input.Reset();
		}

		// ---- used by the other core types ----

		internal static void Register(GameObject go)
		{
			s_objects.Add(go);
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			return s_objects.ToArray();
		}

		internal static void QueueDestroy(Object obj)
		{
			if (!s_destroyQueue.Contains(obj))
				s_destroyQueue.Add(obj);
		}

		internal static void Awake(MonoBehaviour mb)
		{
			if (mb == null || mb.m_awoken || mb.m_destroyed)
				return;
			mb.m_awoken = true;
			Send(mb, "Awake");
		}

		internal static void StartCoroutine(Coroutine c)
		{
			s_coroutines.Add(c);
			Step(c);
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_coroutines)
				if (c.m_owner == owner)
					c.m_done = true;
		}

		// ---- internals ----

		// Snapshot of the behaviours in the scene, in object creation then component order.
		static List<MonoBehaviour> Live()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in s_objects.ToArray())
				foreach (Component c in go.m_components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null)
						list.Add(mb);
				}
			return list;
		}

		static bool Alive(MonoBehaviour mb)
		{
			return !mb.m_destroyed && mb.m_gameObject != null && !mb.m_gameObject.m_destroyed
				&& mb.m_gameObject.m_components.Contains(mb) && mb.m_gameObject.activeInHierarchy;
		}

		static object Send(MonoBehaviour mb, string message)
		{
			MethodInfo m = FindMessage(mb.GetType(), message);
			if (m == null)
				return null;
			try
			{
				return m.Invoke(mb, null);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException ?? e);
				return null;
			}
		}

		static void Report(Exception e)
		{
			Exceptions.Add(e);
			Console.Error.WriteLine(e);
		}

		static readonly string[] s_messageNames = { "Awake", "Start", "Update", "LateUpdate", "OnDestroy" };

		static MethodInfo FindMessage(Type type, string message)
		{
			MethodInfo[] found;
			if (!s_messages.TryGetValue(type, out found))
			{
				found = new MethodInfo[s_messageNames.Length];
				for (int i = 0; i < s_messageNames.Length; i++)
				{
					for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					{
						MethodInfo m = t.GetMethod(s_messageNames[i],
							BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
							null, Type.EmptyTypes, null);
						if (m != null)
						{
							found[i] = m;
							break;
						}
					}
				}
				s_messages[type] = found;
			}
			return found[Array.IndexOf(s_messageNames, message)];
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (c.m_done)
					continue;
				if (c.m_waitFor != null && !c.m_waitFor.m_done)
					continue;
				if (Time.time < c.m_waitUntil)
					continue;
				Step(c);
			}
			s_coroutines.RemoveAll(c => c.m_done);
		}

		// Runs a coroutine up to its next yield and records what it waits for.
		static void Step(Coroutine c)
		{
			c.m_waitFor = null;
			c.m_waitUntil = 0f;
			while (!c.m_done)
			{
				if (c.m_owner.m_destroyed || (c.m_owner.m_gameObject != null && !c.m_owner.m_gameObject.activeInHierarchy))
				{
					c.m_done = true;
					return;
				}
				IEnumerator top = c.m_stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Report(e);
					c.m_done = true;
					return;
				}
				if (!more)
				{
					c.m_stack.Pop();
					if (c.m_stack.Count == 0)
						c.m_done = true;
					continue;
				}
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null)
				{
					c.m_stack.Push(nested);
					continue;
				}
				WaitForSeconds w = y as WaitForSeconds;
				if (w != null)
					c.m_waitUntil = Time.time + w.m_seconds;
				c.m_waitFor = y as Coroutine;
				return;
			}
		}

		static void TearDown()
		{
			while (s_destroyQueue.Count > 0)
			{
				Object[] queue = s_destroyQueue.ToArray();
				s_destroyQueue.Clear();
				foreach (Object obj in queue)
				{
					if (obj.m_destroyed)
						continue;
					GameObject go = obj as GameObject;
					Component comp = obj as Component;
					if (go != null)
						DestroyTree(go);
					else if (comp != null && !(comp is Transform))
						DestroyComponent(comp);
					else if (comp == null)
						obj.m_destroyed = true;
				}
			}
		}

		static void DestroyTree(GameObject go)
		{
			List<Transform> tree = go.transform.SelfAndDescendants();
			go.transform.AttachTo(null);
			for (int i = tree.Count - 1; i >= 0; i--)
			{
				GameObject g = tree[i].gameObject;
				foreach (Component c in g.m_components.ToArray())
					DestroyComponent(c);
				g.m_destroyed = true;
				s_objects.Remove(g);
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_destroyed)
				return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				StopCoroutines(mb);
				if (mb.m_awoken)
					Send(mb, "OnDestroy");
			}
			c.m_destroyed = true;
			if (!(c is Transform))
				c.m_gameObject.m_components.Remove(c);
		}
	}
}
