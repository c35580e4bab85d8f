using UnityEngine;
using UnityEngine.UI;

namespace Lean
{
	/// <summary>This component allows you to synchronize an UI.Image.sprite component.</summary>
	[AddComponentMenu("Lean/Localized Image")]
	[RequireComponent(typeof(Image))]
	[ExecuteInEditMode]
	public class LeanLocalizedImage : LeanLocalizedBehaviour
	{
		public bool  AllowFallback;
		public Sprite FallbackSprite;

		/// <summary>This hook allows you to override the way the UpdateTranslation method works.</summary>
		public override void UpdateTranslation(LeanTranslation translation)
		{
			var image = GetComponent<Image>();

			// An Object that is not a Sprite clears the image. No translation keeps it unless
			// AllowFallback is set.
			if (translation != null)
			{
				image.sprite = translation.Object as Sprite;
			}
			else if (AllowFallback)
			{
				image.sprite = FallbackSprite;
			}
		}
	}
}
