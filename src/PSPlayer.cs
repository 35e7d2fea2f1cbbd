/*
 * Plays and stops the particle systems and kSoundPlayer components on this GameObject as one
 * effect. Awake gathers them and turns off each sound player's startPlay, so they stay silent in
 * their own Start and wait for Play.
 */
using UnityEngine;

public class PSPlayer : MonoBehaviour
{
	ParticleSystem[] particleSystems;
	kSoundPlayer[] soundPlayers;

	// Use this for initialization
	void Awake()
	{
		particleSystems = GetComponents<ParticleSystem>();
		soundPlayers = GetComponents<kSoundPlayer>();

		if( soundPlayers != null )
		{
			for( int i = 0; i < soundPlayers.Length; i++ )
			{
				soundPlayers[i].startPlay = false;
			}
		}
	}

	/// <summary>
	/// Checks only the particle systems; a sound that is still playing does not count.
	/// </summary>
	public bool IsPlaying()
	{
		if( particleSystems != null )
		{
			for( int i = 0; i < particleSystems.Length; i++ )
			{
				if( particleSystems[i].isPlaying )
				{
					return true;
				}
			}
		}

		return false;
	}

	public void Stop()
	{
		if( particleSystems != null )
		{
			for( int i = 0; i < particleSystems.Length; i++ )
			{
				particleSystems[i].Stop();
			}
		}

		if( soundPlayers != null )
		{
			for( int i = 0; i < soundPlayers.Length; i++ )
			{
				soundPlayers[i].StopSound();
			}
		}
	}

	public void Play()
	{
		if( particleSystems != null )
		{
			for( int i = 0; i < particleSystems.Length; i++ )
			{
				// Activates the object before playing, so an effect whose object was deactivated
				// can be replayed.
				particleSystems[i].gameObject.SetActive( true );
				particleSystems[i].Play();
			}
		}

		if( soundPlayers != null )
		{
			for( int i = 0; i < soundPlayers.Length; i++ )
			{
				soundPlayers[i].gameObject.SetActive( true );
				soundPlayers[i].PlaySound();
			}
		}
	}
}
