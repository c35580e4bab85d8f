/*
 * Writes a translation's text into a TextMeshPro component, or the fallbackText set in the
 * Inspector when no translation exists and fallback is allowed.
 */
using UnityEngine;
using TMPro;

namespace Lean
{
	/// <summary>This component allows you to synchronize an TMPro.TextMeshPro component.</summary>
	[AddComponentMenu("Lean/Localized TextMeshPro")]
	[ExecuteInEditMode]
	[RequireComponent(typeof(TextMeshPro))]
	public class LeanLocalizedTextMeshPro : LeanLocalizedBehaviour
	{
		public bool allowFallback;
		public string fallbackText;

		private TextMeshPro text;

		public override void UpdateTranslation(LeanTranslation translation)
		{
			// Fetches the component on first use and caches it for later updates.
			if (text == null) text = GetComponent<TextMeshPro>();

			if (translation != null)
			{
				text.text = translation.Text;
			}
			else if (allowFallback)
			{
				text.text = fallbackText;
			}
		}
	}
}
