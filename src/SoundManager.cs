using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 사운드 테이블 id 로 클립을 읽어 재생합니다. BGM 은 한 번에 하나, 효과음은 빈 AudioSource 에서 재생합니다.
/// 음소거는 Global.accountPrefs 의 설정을 따르며, 재생 중에 설정이 바뀌어도 적용됩니다.
/// </summary>
public class SoundManager : kSingletonPersistent<SoundManager>
{
	public enum PlayType
	{
		Sound,
		BGM,
		/// <summary>
		/// 끝날 때 나오는 효과음: 미리 읽어 두고, 재생한 오브젝트가 사라져도 끝까지 재생됩니다.
		/// </summary>
		EndSound,
		/// <summary>
		/// 배경에 깔리는 환경음. BGM 음소거를 따릅니다.
		/// </summary>
		Ambience,
	}

	class Channel
	{
		public AudioSource source;
		public uint tableId;
		public PlayType type;
		public float volume;
		public float fadeOut;	// 남은 페이드 시간 (0 이면 페이드 중이 아님)
	}

	const float FadeOutTime = 0.5f;

	readonly Dictionary<uint, AudioClip> clips = new Dictionary<uint, AudioClip>();
	readonly List<Channel> channels = new List<Channel>();
	Channel bgm;
	// 바로 멈추지 않은 BGM: 다음 Update 에서 멈춥니다. 씬이 바뀌며 다음 씬이 같은 BGM 을 틀면 끊기지 않고 이어집니다.
	bool bgmStopPending;

	public void PreLoadSound(PlayType type, uint tableId)
	{
		GetClip(tableId);
	}

	public void PlaySound(uint tableId, bool loop, PlayType type, float volume, float pitch)
	{
		if (type == PlayType.BGM)
		{
			PlayBGM(tableId, volume, pitch);
			return;
		}

		AudioClip clip = GetClip(tableId);
		if (clip == null) return;

		Channel channel = channels.Find(c => c != bgm && !c.source.isPlaying);
		if (channel == null)
		{
			channel = AddChannel();
		}
		Play(channel, tableId, type, clip, loop, volume, pitch);
	}

	/// <summary>
	/// tableId 를 재생 중인 효과음을 모두 멈춥니다. fadeOut 이면 잠깐 동안 줄이며 멈춥니다.
	/// </summary>
	public void StopSound(uint tableId, bool fadeOut)
	{
		foreach (Channel channel in channels)
		{
			if (channel != bgm && channel.tableId == tableId && channel.source.isPlaying)
			{
				Stop(channel, fadeOut);
			}
		}
	}

	/// <summary>
	/// 같은 BGM 이 이미 나오고 있으면 처음부터 다시 틀지 않고 볼륨과 피치만 바꿉니다.
	/// </summary>
	public void PlayBGM(uint tableId, float volume, float pitch)
	{
		AudioClip clip = GetClip(tableId);
		if (clip == null) return;

		bgmStopPending = false;
		if (bgm == null)
		{
			bgm = AddChannel();
		}
		if (bgm.tableId == tableId && bgm.source.isPlaying && bgm.fadeOut <= 0f)
		{
			bgm.volume = bgm.source.volume = volume;
			bgm.source.pitch = pitch;
			return;
		}
		Play(bgm, tableId, PlayType.BGM, clip, true, volume, pitch);
	}

	/// <summary>
	/// 지금 나오는 BGM 이 tableId 일 때만 멈춥니다 (다음 씬의 BGM 을 이전 씬이 끄지 않도록).
	/// </summary>
	public void StopBGM(uint tableId, bool fadeOut)
	{
		if (bgm != null && bgm.tableId == tableId && bgm.source.isPlaying)
		{
			if (fadeOut) Stop(bgm, true);
			else bgmStopPending = true;
		}
	}

	AudioClip GetClip(uint tableId)
	{
		AudioClip clip;
		if (clips.TryGetValue(tableId, out clip)) return clip;

		Table.delta_T_Sound.Data data = TableManager.SafeInstance.sound.GetData(tableId);
		if (data == null)
		{
			Debug.LogWarning(string.Format("[SoundManager] sound table id not found : {0}", tableId));
			return null;
		}

		clip = Resources.Load<AudioClip>("Sound/" + data.FileName);
		if (clip == null)
		{
			Debug.LogWarning(string.Format("[SoundManager] clip not found : Sound/{0} (id {1})", data.FileName, tableId));
			return null;
		}
		clips[tableId] = clip;
		return clip;
	}

	Channel AddChannel()
	{
		AudioSource source = gameObject.AddComponent<AudioSource>();
		Channel channel = new Channel { source = source };
		channels.Add(channel);
		return channel;
	}

	void Play(Channel channel, uint tableId, PlayType type, AudioClip clip, bool loop, float volume, float pitch)
	{
		channel.tableId = tableId;
		channel.type = type;
		channel.volume = volume;
		channel.fadeOut = 0f;

		AudioSource source = channel.source;
		source.Stop();
		source.clip = clip;
		source.loop = loop;
		source.volume = volume;
		source.pitch = pitch;
		source.mute = IsMuted(type);
		source.Play();
	}

	void Stop(Channel channel, bool fadeOut)
	{
		if (fadeOut)
		{
			if (channel.fadeOut <= 0f) channel.fadeOut = FadeOutTime;
		}
		else
		{
			channel.fadeOut = 0f;
			channel.source.Stop();
		}
	}

	static bool IsMuted(PlayType type)
	{
		if (type == PlayType.Sound || type == PlayType.EndSound)
		{
			return Global.accountPrefs.IsSoundMute;
		}
		return Global.accountPrefs.IsBGMMute;
	}

	void Update()
	{
		if (bgmStopPending)
		{
			bgmStopPending = false;
			Stop(bgm, false);
		}
		foreach (Channel channel in channels)
		{
			channel.source.mute = IsMuted(channel.type);

			if (channel.fadeOut > 0f)
			{
				channel.fadeOut -= Time.unscaledDeltaTime;
				if (channel.fadeOut <= 0f)
				{
					channel.fadeOut = 0f;
					channel.source.Stop();
				}
				else
				{
					channel.source.volume = channel.volume * channel.fadeOut / FadeOutTime;
				}
			}
		}
	}
}
