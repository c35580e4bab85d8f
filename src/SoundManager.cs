/*
 * Uses the AudioSources on this object as a pool for clips. It applies one volume and one mute
 * state to all of them and stores both through Prefs.
 */
using UnityEngine;

public class SoundManager : Singleton<SoundManager>
{
	bool isMuted;
	AudioSource[] audioSources;
	float soundVolume;

	void Awake()
	{
		audioSources = GetComponents<AudioSource>();
		soundVolume = Prefs.GetSoundVolume();
		// Passing false applies the loaded volume without writing it back.
		SetVolume(soundVolume, false);
	}

	public bool IsMuted()
	{
		return isMuted;
	}

	public void SetMute(bool mute)
	{
		isMuted = mute;
		foreach( var audioSource in audioSources )
		{
			audioSource.mute = mute;
		}
		Prefs.SetMuted(mute);
	}

	// plays to first available audioSource
	public void PlayOneShot(AudioClip audioClip)
	{
		foreach( var audioSource in audioSources )
		{
			if( !audioSource.isPlaying )
			{
				// The first idle source is reset to non-looping before playing; when every source
				// is busy, the clip is dropped with a warning.
				audioSource.loop = false;
				audioSource.clip = audioClip;
				audioSource.Play();
				return;
			}
		}

        Debug.LogWarningFormat("Can't play sound {0}. All AudioSources are busy", audioClip.name);
	}

	// plays to first available audioSource
	public AudioSource PlayLoop(AudioClip audioClip)
	{
		foreach( var audioSource in audioSources )
		{
			if( !audioSource.isPlaying )
			{
				audioSource.loop = true;
				audioSource.clip = audioClip;
				audioSource.Play();
				// The source is returned so the caller can stop the loop; null means no source was
				// free.
				return audioSource;
			}
		}
        Debug.LogWarningFormat("Can't play sound {0}. All AudioSources are busy", audioClip.name);

        return null;
	}

	public void SetVolume(float volume, bool save = true)
	{
		soundVolume = volume;

		foreach( var audioSource in audioSources )
		{
			audioSource.volume = volume;
		}

		if(save)
			Prefs.SetSoundVolume(volume);
	}

	public float GetVolume()
	{
		return soundVolume;
	}

}
