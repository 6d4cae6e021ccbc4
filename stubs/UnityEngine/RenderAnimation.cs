// Stand-in for UnityEngine: Animator, AnimatorStateInfo, AnimatorCullingMode, ParticleSystem, AudioSource (not Unity's code).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorCullingMode
	{
		AlwaysAnimate = 0,
	}

	public struct AnimatorStateInfo
	{
		internal float m_Length;

		// Length in seconds of the state's clip.
		public float length { get { return m_Length; } }
	}

	// Plays nothing. Keeps the state last asked for (by name or hash), its start time and the
	// bool and trigger parameters. With no clips, every state is taken to last one second.
	public class Animator : Behaviour
	{
		const float StateLength = 1f;

		string m_StateName;
		int m_StateHash;
		float m_StateTime;
		readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		readonly HashSet<string> m_Triggers = new HashSet<string>();

		public float speed { get; set; } = 1f;
		public AnimatorCullingMode cullingMode { get; set; } = AnimatorCullingMode.AlwaysAnimate;

		public void PlayInFixedTime(string stateName, int layer, float fixedTime)
		{
			m_StateName = stateName;
			m_StateHash = 0;
			m_StateTime = fixedTime;
		}

		public void PlayInFixedTime(int stateNameHash, int layer, float fixedTime)
		{
			m_StateName = null;
			m_StateHash = stateNameHash;
			m_StateTime = fixedTime;
		}

		public void SetBool(string name, bool value)
		{
			m_Bools[name] = value;
		}

		public void SetTrigger(string name)
		{
			m_Triggers.Add(name);
		}

		public void ResetTrigger(string name)
		{
			m_Triggers.Remove(name);
		}

		// Back to the default state, parameters cleared.
		public void Rebind()
		{
			m_StateName = null;
			m_StateHash = 0;
			m_StateTime = 0f;
			m_Bools.Clear();
			m_Triggers.Clear();
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.m_Length = StateLength;
			return info;
		}
	}

	public class ParticleSystem : Component
	{
		public float playbackSpeed { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		public float volume { get; set; } = 1f;
	}
}
