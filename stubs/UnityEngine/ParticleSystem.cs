// Stand-in for the Unity engine's particle systems: no particles are simulated, only the system's
// playback state and clock (play on awake, looping or stopping after its duration).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		[SerializeField] float m_Duration = 5f;
		[SerializeField] bool m_Looping = true, m_PlayOnAwake = true;

		enum State { Stopped, Playing, Paused }
		State state = State.Stopped;
		float clock;

		public struct MainModule
		{
			readonly ParticleSystem system;
			internal MainModule(ParticleSystem system) { this.system = system; }
			public float duration { get { return system.m_Duration; } set { system.m_Duration = Math.Max(0.05f, value); } }
			public bool loop { get { return system.m_Looping; } set { system.m_Looping = value; } }
			public bool playOnAwake { get { return system.m_PlayOnAwake; } set { system.m_PlayOnAwake = value; } }
		}

		public MainModule main { get { return new MainModule(this); } }
		public float duration { get { return m_Duration; } }
		public bool loop { get { return m_Looping; } set { m_Looping = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

		public bool isPlaying { get { return state == State.Playing; } }
		public bool isEmitting { get { return state == State.Playing; } }
		public bool isStopped { get { return state == State.Stopped; } }
		public bool isPaused { get { return state == State.Paused; } }
		public float time { get { return clock; } set { clock = Mathf.Clamp(value, 0f, m_Duration); } }

		// This system, then the ones below it in the hierarchy when withChildren.
		IEnumerable<ParticleSystem> Systems(bool withChildren)
		{
			var list = new List<ParticleSystem> { this };
			if (withChildren) Collect(transform, list);
			return list;
		}
		static void Collect(Transform t, List<ParticleSystem> list)
		{
			for (int i = 0; i < t.childCount; i++)
			{
				Transform c = t.GetChild(i);
				list.AddRange(c.GetComponents<ParticleSystem>());
				Collect(c, list);
			}
		}

		// An inactive object does not play.
		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem s in Systems(withChildren))
			{
				if (!s.gameObject.activeInHierarchy) continue;
				if (s.state == State.Stopped) s.clock = 0f;
				s.state = State.Playing;
			}
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem s in Systems(withChildren)) { s.state = State.Stopped; s.clock = 0f; }
		}
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren)
		{
			foreach (ParticleSystem s in Systems(withChildren)) if (s.state == State.Playing) s.state = State.Paused;
		}
		// No particles are simulated, so there are none to remove.
		public void Clear() { }
		public void Clear(bool withChildren) { }

		void OnEnable() { if (m_PlayOnAwake) Play(false); }
		void OnDisable() { Stop(false); }

		void Update()
		{
			if (state != State.Playing) return;
			clock += Time.deltaTime;
			if (clock < m_Duration) return;
			if (m_Looping) clock %= m_Duration;
			else Stop(false);
		}
	}
}
