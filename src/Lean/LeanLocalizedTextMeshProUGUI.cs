/*
 * Writes a translation's text into a TextMeshProUGUI component; on Awake an empty fallback is
 * filled from the component's starting text, used when no translation exists and fallback is
 * allowed.
 */
using UnityEngine;
using TMPro;

namespace Lean
{
	/// <summary>This component allows you to synchronize an TMPro.TextMeshProUGUI component.</summary>
	[UnityEngine.AddComponentMenu("Lean/Localized TextMeshPro UGUI")]
	[UnityEngine.ExecuteInEditMode]
	[UnityEngine.RequireComponent(typeof(TextMeshProUGUI))]
	public class LeanLocalizedTextMeshProUGUI : LeanLocalizedBehaviour
	{
		public bool allowFallback;
		public string fallbackText;

		private TextMeshProUGUI text;

		private void Awake()
		{
			// Runs only when fallbackText is exactly empty; a null value is left as it is.
			if (fallbackText == "")
			{
				var t = GetComponent<TextMeshProUGUI>();

				fallbackText = t.text;
			}
		}

		public override void UpdateTranslation(LeanTranslation translation)
		{
			// Fetched lazily and cached, since updates may come before or after Awake.
			if (text == null) text = GetComponent<TextMeshProUGUI>();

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
