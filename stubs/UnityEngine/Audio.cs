// Stand-in for the Unity engine's audio: clips are silent and sources only keep playback state
// and time (nothing is heard), so isPlaying, time and the end of a clip behave as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; }
		public int frequency { get; }
		public int channels { get; }
		public int samples { get { return (int)Math.Round(length * frequency); } }

		internal AudioClip(string name, float length, int frequency = 44100, int channels = 1)
		{
			this.name = name;
			this.length = Math.Max(0f, length);
			this.frequency = frequency;
			this.channels = channels;
		}

		public static AudioClip CreateSilent(string name, float length) { return new AudioClip(name, length); }
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_audioClip;
		[SerializeField] float m_Volume = 1f, m_Pitch = 1f;
		[SerializeField] bool m_Loop, m_Mute, m_PlayOnAwake = true;

		bool playing, paused;
		float position;
		readonly List<float> oneShots = new List<float>(); // seconds left of each one-shot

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
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

		public bool isPlaying { get { return !paused && (playing || oneShots.Count > 0); } }
		public float time
		{
			get { return position; }
			set { position = m_audioClip == null ? 0f : Mathf.Clamp(value, 0f, m_audioClip.length); }
		}

		bool CanPlay()
		{
			if (isActiveAndEnabled) return true;
			Debug.LogWarning("Can not play a disabled audio source");
			return false;
		}

		// Restarts a playing clip; resumes a paused one; starts at `time` otherwise.
		public void Play()
		{
			if (!CanPlay() || m_audioClip == null) return;
			if (playing && !paused) position = 0f;
			playing = true;
			paused = false;
		}
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (!CanPlay() || clip == null) return;
			paused = false;
			oneShots.Add(clip.length);
		}
		public void Stop()
		{
			playing = paused = false;
			position = 0f;
			oneShots.Clear();
		}
		public void Pause() { if (playing || oneShots.Count > 0) paused = true; }
		public void UnPause() { paused = false; }

		void OnEnable() { if (m_PlayOnAwake && m_audioClip != null) Play(); }
		void OnDisable() { Stop(); }

		// Audio runs on real time: Time.timeScale does not slow it, pitch and AudioListener.pause do.
		void Update()
		{
			if (paused || AudioListener.pause) return;
			float dt = Time.unscaledDeltaTime * Math.Abs(m_Pitch);
			for (int i = oneShots.Count - 1; i >= 0; i--)
				if ((oneShots[i] -= dt) <= 0f) oneShots.RemoveAt(i);
			if (!playing || m_audioClip == null) return;
			position += dt;
			float len = m_audioClip.length;
			if (position < len) return;
			if (m_Loop && len > 0f) position %= len;
			else { playing = false; position = 0f; }
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
