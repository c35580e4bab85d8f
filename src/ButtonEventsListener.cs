using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// Listens for button clicks and plays the click sound.
/// </summary>
public class ButtonEventsListener : Singleton<ButtonEventsListener>
{
	public AudioClip buttonClickClip;

	/// <summary>
	/// The event data is ignored; every click plays the same clip.
	/// </summary>
	public void OnButtonClick(BaseEventData baseEventData)
	{
		PlaySound();
	}

	public void PlaySound()
	{
		// The sound is dropped when all AudioSources are busy.
		SoundManager.Instance.PlayOneShot(buttonClickClip);
	}


}
