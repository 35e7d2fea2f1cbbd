// Stand-in for the Unity engine's audio: clips are silent and sources only keep playback state
// and time (nothing is heard; each play is logged), so isPlaying, time and the end of a clip behave as in Unity.
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; }

		AudioClip(string name, float length)
		{
			this.name = name;
			this.length = Math.Max(0f, length);
		}

		public static AudioClip CreateSilent(string name, float length) { return new AudioClip(name, length); }
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_audioClip;
		[SerializeField] float m_Volume = 1f, m_Pitch = 1f;
		[SerializeField] bool m_Loop, m_Mute, m_PlayOnAwake = true;

		bool playing;
		float position;

		public AudioClip clip
		{
			get { return m_audioClip; }
			set
			{
				if (ReferenceEquals(value, m_audioClip)) return;
				m_audioClip = value;
				playing = false;
				position = 0f;
			}
		}
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }

		public bool isPlaying { get { return playing; } }
		public float time { get { return position; } }

		public void Play()
		{
			if (!isActiveAndEnabled)
			{
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			if (m_audioClip == null) return;
			Debug.Log("[Audio] play " + m_audioClip.name);
			if (playing) position = 0f;
			playing = true;
		}
		public void Stop()
		{
			playing = false;
			position = 0f;
		}

		void OnEnable() { if (m_PlayOnAwake && m_audioClip != null) Play(); }
		void OnDisable() { Stop(); }

		// Audio runs on real time, sped up or slowed down by pitch.
		void Update()
		{
			if (!playing || m_audioClip == null) return;
			position += Time.unscaledDeltaTime * Math.Abs(m_Pitch);
			float len = m_audioClip.length;
			if (position < len) return;
			if (m_Loop && len > 0f) position %= len;
			else { playing = false; position = 0f; }
		}
	}
}
