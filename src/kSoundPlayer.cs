/*
 * Plays one sound-table entry through the SoundManager singleton with this component's loop,
 * volume and pitch. With startPlay set, Start plays it as BGM or as a sound by playType, and
 * OnDestroy stops it; an EndSound that does not start itself is only preloaded. With delayPlay,
 * PlaySound waits delayTime in a coroutine, and isDelayPlaying stops another call from starting a
 * second wait while one is pending.
 */
using UnityEngine;
using System.Collections;

public class kSoundPlayer : MonoBehaviour
{
	public bool startPlay = false;
	public SoundManager.PlayType playType = SoundManager.PlayType.Sound;
	public bool delayPlay = false;
	public float delayTime = 1.0f;
	[Range( 0.0f, 1.0f )] public float volume = 1.0f;
	[Range( -3.0f, 3.0f )] public float pitch = 1.0f;
	public bool loop = false;
	public int soundTableId = 0;
	bool isDelayPlaying = false;

	// Use this for initialization
	void Start()
	{
		if( startPlay )
		{
			// BGM goes to the BGM channel; Sound and EndSound both go through PlaySound and so
			// honour delayPlay.
			if( playType == SoundManager.PlayType.BGM )
			{
				PlayBGM();
			}
			else
			{
				PlaySound();
			}
		}
		else if( playType == SoundManager.PlayType.EndSound )
		{
			kSingletonPersistent<SoundManager>.Instance.PreLoadSound( playType, (uint)soundTableId );
		}
	}

	void OnDestroy()
	{
		// Only players that started themselves are stopped, and only BGM and Sound types; an
		// EndSound is not stopped here.
		if( startPlay )
		{
			if( playType == SoundManager.PlayType.BGM )
			{
				StopBGM();
			}
			else if(playType == SoundManager.PlayType.Sound )
			{
				StopSound();
			}
		}

		StopCoroutine( "cDelayPlaySound" );
	}

	/// <summary>
	/// Deactivation kills a pending delayed play before it clears the flag, so it is cleared here.
	/// </summary>
	void OnDisable()
	{
		isDelayPlaying = false;
	}

	public void PlaySound()
	{
		if( !delayPlay )
		{
			PlaySoundToTableId( soundTableId );
		}
		else
		{
			// A call while a delayed play is pending is ignored rather than queued.
			if( !isDelayPlaying )
			{
				StartCoroutine( cDelayPlaySound( soundTableId ) );
			}
		}
	}

	public void StopSound()
	{
		StopSoundToTableId( soundTableId );
	}

	public void PlayBGM()
	{
		PlayBGMToTableId( soundTableId );
	}

	public void StopBGM()
	{
		StopBGMToTableId( soundTableId );
	}

	public void PlaySoundToTableId( int tableId )
	{
		kSingletonPersistent<SoundManager>.Instance.PlaySound(
			(uint)tableId,
			loop,
			playType,
			volume,
			pitch );
	}

	public void StopSoundToTableId( int tableId )
	{
		// The stop calls run only when a SoundManager instance already exists, while the play and
		// preload calls use Instance directly.
		if( kSingletonPersistent<SoundManager>.HasInstance() )
		{
			kSingletonPersistent<SoundManager>.Instance.StopSound( (uint)tableId, false );
		}
	}

	public void PlayBGMToTableId( int tableId )
	{
		kSingletonPersistent<SoundManager>.Instance.PlayBGM(
			(uint)tableId,
			volume,
			pitch );
	}

	public void StopBGMToTableId( int tableId )
	{
		if( kSingletonPersistent<SoundManager>.HasInstance() )
		{
			kSingletonPersistent<SoundManager>.Instance.StopBGM( (uint)tableId, false );
		}
	}

	public void Preload()
	{
		kSingletonPersistent<SoundManager>.Instance.PreLoadSound( playType, (uint)soundTableId );
	}

	IEnumerator cDelayPlaySound( int tableId )
	{
		isDelayPlaying = true;
		// WaitForSeconds counts scaled game time, so a time scale of 0 holds the play back.
		yield return new WaitForSeconds( delayTime );
		PlaySoundToTableId( tableId );
		isDelayPlaying = false;
	}
}
