/*
 * Picks background audio on each scene load from the active scene's name, crossfading between two
 * scene audio sources over 1.5 seconds. Selection, Final and Credits get their fixed clip and stop
 * the MusicPlayer playlist. Transition, NewGame and Init leave the audio as it is. Any other scene
 * fades out the scene clip and resumes the playlist when it is not playing and its saved flag says
 * it should play.
 */
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneMusicPlayer : MonoBehaviour
{
	public AudioClip selectionSceneAudioClip;
	public AudioClip introSceneAudioClip;
	public MusicPlayer musicPlayer;
	public AudioSource sceneAudioSource0;
	public AudioSource sceneAudioSource1;

    void OnLevelWasLoaded(int level)
	{
		var levelName = SceneManager.GetActiveScene().name;
		switch (levelName)
		{
			case "Selection":
				StartSceneMusic(selectionSceneAudioClip);
				break;
			case "Final":
				StartSceneMusic(introSceneAudioClip);
				break;
			case "Transition":
				break;
			case "NewGame":
				break;
			case "Init":
				break;
			case "Credits":
				StartSceneMusic(introSceneAudioClip);
				break;
			default:
				GetPlayingSceneAudioSource(out var playingAudioSource, out _);
				StartCoroutine(playingAudioSource.FadeOut(1.5f));
				if (!musicPlayer.IsPlaying && musicPlayer.ShouldPlayOnStart)
				{
					musicPlayer.Play(1.5f);
				}
				break;
		}
	}

	void StartSceneMusic(AudioClip audioClip)
	{
		GetPlayingSceneAudioSource(out var playingAudioSource, out var notPlayingAudioSource);
		// The clip already playing is not restarted.
		if (playingAudioSource != null && playingAudioSource.clip == audioClip)
		{
			return;
		}
		notPlayingAudioSource.clip = audioClip;
		StartCoroutine(playingAudioSource.FadeOut(1.5f));
		StartCoroutine(notPlayingAudioSource.FadeIn(1.5f));
		// Passing true keeps the saved play flag set, so the default branch resumes the playlist
		// in the next gameplay scene.
		musicPlayer.Stop(1.5f, true);
    }

	/// <summary>
	/// Source 0 wins when both play; when neither plays, the playing source is null and source 0 is
	/// the idle one.
	/// </summary>
	void GetPlayingSceneAudioSource(out AudioSource playingAudioSource, out AudioSource notPlayingAudioSource)
	{
		if (sceneAudioSource0.isPlaying)
		{
			playingAudioSource = sceneAudioSource0;
			notPlayingAudioSource = sceneAudioSource1;
		}
		else if (sceneAudioSource1.isPlaying)
		{
			playingAudioSource = sceneAudioSource1;
			notPlayingAudioSource = sceneAudioSource0;
		}
		else
		{
			playingAudioSource = null;
			notPlayingAudioSource = sceneAudioSource0;
		}
	}
}
