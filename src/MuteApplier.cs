/*
 * Keeps this object's AudioSource mute flag in step with the account's mute settings. It checks
 * every frame and writes only when the setting changes; Sound and EndSound follow the sound mute,
 * and any other type follows the BGM mute.
 */
using UnityEngine;

public class MuteApplier : MonoBehaviour
{
	AudioSource audioSource;
	public bool wasMuted = false;
	public SoundManager.PlayType soundType = SoundManager.PlayType.Sound;

	bool IsMuted()
	{
		if( soundType == SoundManager.PlayType.Sound || soundType == SoundManager.PlayType.EndSound )
		{
			return Global.accountPrefs.IsSoundMute;
		}

		return Global.accountPrefs.IsBGMMute;
	}

	void Awake()
	{
		audioSource = GetComponent<AudioSource>();

		if( audioSource != null )
		{
			audioSource.mute = IsMuted();
			wasMuted = IsMuted();
		}
	}

	private void Update()
	{
		if( audioSource != null && wasMuted != IsMuted() )
		{
			audioSource.mute = IsMuted();
			wasMuted = IsMuted();
		}
	}
}
