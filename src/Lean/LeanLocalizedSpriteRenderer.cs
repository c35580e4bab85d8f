using UnityEngine;

namespace Lean
{
	/// <summary>This component allows you to synchronize an sprite renderer component.</summary>
	[AddComponentMenu("Lean/Localized Sprite Renderer")]
	[RequireComponent(typeof(SpriteRenderer))]
	[ExecuteInEditMode]
	public class LeanLocalizedSpriteRenderer : LeanLocalizedBehaviour
	{
		public bool  AllowFallback;
		public Sprite FallbackSprite;

		/// <summary>This hook allows you to override the way the UpdateTranslation method works.</summary>
		public override void UpdateTranslation(LeanTranslation translation)
		{
			var spriteRenderer = GetComponent<SpriteRenderer>();

			// A non-Sprite Object sets the sprite to null. With no translation and AllowFallback
			// off, nothing changes.
			if (translation != null)
			{
				spriteRenderer.sprite = translation.Object as Sprite;
			}
			else if (AllowFallback)
			{
				spriteRenderer.sprite = FallbackSprite;
			}
		}
	}
}
