// Stand-in for the Unity engine's particle systems: no particles are simulated, only the system's
// playback state and clock (play on awake, looping or stopping after its duration).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		[SerializeField] float m_Duration = 5f;
		[SerializeField] bool m_Looping = true, m_PlayOnAwake = true;

		bool playing;
		float clock;

		public bool isPlaying { get { return playing; } }

		List<ParticleSystem> Systems(bool withChildren)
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
		void Play(bool withChildren)
		{
			foreach (ParticleSystem s in Systems(withChildren))
			{
				if (!s.gameObject.activeInHierarchy) continue;
				if (!s.playing) s.clock = 0f;
				s.playing = true;
			}
		}
		public void Stop() { Stop(true); }
		void Stop(bool withChildren)
		{
			foreach (ParticleSystem s in Systems(withChildren)) { s.playing = false; s.clock = 0f; }
		}

		void OnEnable() { if (m_PlayOnAwake) Play(false); }
		void OnDisable() { Stop(false); }

		void Update()
		{
			if (!playing) return;
			clock += Time.deltaTime;
			if (clock < m_Duration) return;
			if (m_Looping) clock %= m_Duration;
			else Stop(false);
		}
	}
}
