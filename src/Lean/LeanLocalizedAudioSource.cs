using UnityEngine;

namespace Lean
{
	/// <summary>This component allows you to synchronize an AudioSource component.</summary>
	[ExecuteInEditMode]
	[AddComponentMenu("Lean/Localized Audio Source")]
	[RequireComponent(typeof(AudioSource))]
	public class LeanLocalizedAudioSource : LeanLocalizedBehaviour
	{
		public bool         AllowFallback  ;
		public AudioClip FallbackAudioClip;

		/// <summary>This hook allows you to override the way the UpdateTranslation method works.</summary>
		public override void UpdateTranslation(LeanTranslation translation)
		{
			var audioSource = GetComponent<AudioSource>();

			// No translation leaves the clip unchanged unless AllowFallback is set. An Object that
			// is not an AudioClip clears it.
			if (translation != null)
			{
				audioSource.clip = translation.Object as AudioClip;
			}
			else if (AllowFallback)
			{
				audioSource.clip = FallbackAudioClip;
			}
		}
	}
}
