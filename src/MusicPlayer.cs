/*
 * Plays a wrapping playlist of tracks through one AudioSource and sets its volume through the
 * "VolumeMusic" mixer parameter. Awake restores the saved play flag, track index and volume from
 * Prefs. Update then moves to the next track whenever playback is wanted but the source has
 * stopped. Play, Pause and Stop set the shouldPlay flag that drives this, and every track switch
 * goes through ChangeTrack, which raises TrackChanged. The play flag, index and volume are written
 * back to Prefs when the app loses focus, is paused, or this object is destroyed.
 */
using System.Collections;
using Assets.Scripts.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;

public class MusicPlayer : Singleton<MusicPlayer>
{
	public event System.Action TrackChanged;

	[System.Serializable]
	public struct Track
	{
		public AudioClip clip;
		public string name;

		public Track(AudioClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
		}
	}

	public AudioMixer audioMixer;
	public System.Collections.Generic.List<Track> tracks;
	public AudioSource musicAudioSource;

	/// <summary>
	/// currentIndex is the raw index and is read only through CurrentIndex. shouldPlay is whether
	/// Update keeps music going. shouldPlayOnStart is the flag that gets saved. volume is the last
	/// linear volume given to GetVolumeDb.
	/// </summary>
	int currentIndex;
	bool shouldPlay;
	float volume;
	bool shouldPlayOnStart;

	/// <summary>
	/// Clamps on both get and set to 0..Count-1, so an out-of-range value sticks to the nearest
	/// end: 7 with 3 tracks gives 2.
	/// </summary>
	int CurrentIndex
	{
		get
		{
			return Mathf.Clamp(currentIndex, 0, tracks.Count - 1);
		}
		set
		{
			currentIndex = Mathf.Clamp(value, 0, tracks.Count - 1);
		}
	}

	public string TrackName
	{
		get
		{
			return tracks.Count == 0 ? string.Empty : tracks[this.CurrentIndex].name;
		}
	}

	public float TrackLenght
	{
		get
		{
			return musicAudioSource.clip == null ? 0f : musicAudioSource.clip.length;
		}
	}

	public float TrackPosition
	{
		get
		{
			return musicAudioSource.clip == null ? 0f : musicAudioSource.time;
		}
	}

	public bool IsPlaying
	{
		get
		{
			return musicAudioSource.isPlaying;
		}
	}

	void Awake()
	{
		// With no tracks the component disables itself, so Update never runs its index arithmetic,
		// which divides by the track count.
		if (this.tracks.Count == 0)
		{
			this.enabled = false;
			return;
		}

		// StartCoroutine runs SetupMusicPlayer synchronously up to its first yield, so the clip
		// and mixer volume are set before Awake returns.
		StartCoroutine(SetupMusicPlayer());
	}

	public IEnumerator SetupMusicPlayer()
	{
		Prefs.GetPlayerState(out shouldPlayOnStart, out var savedPlayerTrack, out volume);

		// GetVolumeDb also stores the loaded volume in the field, so it is saved again unchanged.
		var volumeDb = GetVolumeDb(volume);
		this.audioMixer.SetFloat("VolumeMusic", volumeDb);

		// A saved index outside the list is ignored and the index stays at its default of 0.
		if (savedPlayerTrack >= 0 && savedPlayerTrack < this.tracks.Count)
		{
			this.CurrentIndex = savedPlayerTrack;
		}
		this.musicAudioSource.clip = this.tracks[this.CurrentIndex].clip;
		yield return null;
    }

	void Update()
	{
		// A stopped source while play is wanted is treated as the end of the track: index 2 of 3
		// tracks wraps to (2+1)%3 = 0.
		if (this.shouldPlay && musicAudioSource.isPlaying == false)
		{
			this.CurrentIndex = (this.CurrentIndex + 1) % this.tracks.Count;
			Debug.LogWarning("Player: ChangeTrack");
			this.ChangeTrack();
		}
	}

	public void PlayPrevTrack()
	{
		// Adding Count keeps the left side of % non-negative, since C# % keeps the sign of the
		// dividend: index 0 of 3 gives (0+3-1)%3 = 2.
		this.CurrentIndex = (this.CurrentIndex + this.tracks.Count - 1) % this.tracks.Count;
		this.ChangeTrack();
	}

	public void PlayNextTrack()
	{
		this.CurrentIndex = (this.CurrentIndex + 1) % this.tracks.Count;
		this.ChangeTrack();
	}

	/// <summary>
	/// Loads the clip at the current index and rewinds it. It starts playback only when shouldPlay
	/// is set, so skipping tracks while paused just queues the new clip. It raises TrackChanged on
	/// every switch.
	/// </summary>
	void ChangeTrack()
	{
		this.CurrentIndex = Mathf.Clamp(this.CurrentIndex, 0, this.tracks.Count - 1);
		this.musicAudioSource.clip = this.tracks[this.CurrentIndex].clip;
		this.musicAudioSource.time = 0.0f;
		if (this.shouldPlay)
		{
			Debug.LogWarning("Start Playing");
			this.musicAudioSource.Play();
		}
		if (this.TrackChanged != null)
		{
			this.TrackChanged();
		}
	}

	public void Play(float fadeDuration = 0f)
	{
		Debug.LogWarning($"Play fadeDuration: {fadeDuration}");
		shouldPlay = true;

		Debug.LogWarning("Player: Play");
		// Marks the state so a saved session will start playing again.
		this.shouldPlayOnStart = true;
		StartCoroutine(musicAudioSource.FadeIn(fadeDuration));
	}

	public void Pause(float fadeDuration = 0f)
	{
		Debug.LogWarning($"Pause fadeDuration: {fadeDuration}");
		shouldPlay = false;
		this.musicAudioSource.Pause();
    }

	public void SetPosition(float position)
	{
		this.musicAudioSource.time = position;
    }

	/// <summary>
	/// Clearing shouldPlay stops Update from auto-advancing. The caller chooses the saved flag, and
	/// SceneMusicPlayer passes true so the playlist can resume later.
	/// </summary>
	public void Stop(float fadeDuration = 0f, bool shouldPlayOnStart = false)
	{
		shouldPlay = false;
		this.shouldPlayOnStart = shouldPlayOnStart;
		this.musicAudioSource.Stop();
		this.musicAudioSource.time = 0.0f;
    }

	public void SetVolume(float volume)
	{
		float decibel = GetVolumeDb(volume);
		audioMixer.SetFloat("VolumeMusic", decibel);
	}

	/// <summary>
	/// Stores volume as a side effect, which is how SetVolume's value reaches SaveAudioState. It
	/// maps linear volume to decibels: 0 gives -80, otherwise 20*ln(0.8*volume), so 1 gives about
	/// -4.46 and 0.5 about -18.33.
	/// </summary>
	float GetVolumeDb(float volume)
	{
		this.volume = volume;
        float decibel;
        if (volume == 0)
        {
            decibel = -80;
        }
        else
        {
            decibel = 20 * Mathf.Log(volume * 0.8f);
        }

        return decibel;
	}

	void OnApplicationFocus(bool focusState)
	{
		// Saving on focus loss, on pause and on destroy covers the ways the app can stop running.
		if (!focusState)
		{
			SaveAudioState();
		}
	}

	void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			SaveAudioState();
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		SaveAudioState();
	}

	void SaveAudioState()
	{
		Prefs.SetPlayerState(shouldPlayOnStart, this.CurrentIndex, volume);
	}

	public bool ShouldPlayOnStart
	{
		get
		{
			return this.shouldPlayOnStart;
		}
	}

	public float GetVolume()
	{
		return volume;
	}
}
