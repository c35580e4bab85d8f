using UnityEngine.UI;

namespace Lean
{
	/// <summary>This component allows you to synchronize an UI.Text component.</summary>
	[UnityEngine.AddComponentMenu("Lean/Localized Text")]
	[UnityEngine.ExecuteInEditMode]
	[UnityEngine.RequireComponent(typeof(Text))]
	public class LeanLocalizedText : LeanLocalizedBehaviour
	{
		public bool   AllowFallback;
		public string FallbackText;

		private void Awake()
		{
			// Only an empty fallback takes the Text's starting content; a null one stays null.
			if (FallbackText == "")
			{
				var text = GetComponent<Text>();

				FallbackText = text.text;
			}
		}

		/// <summary>This hook allows you to override the way the UpdateTranslation method works.</summary>
		public override void UpdateTranslation(LeanTranslation translation)
		{
			var text = GetComponent<Text>();

			if (translation != null)
			{
				text.text = translation.Text;
			}
			else if (AllowFallback)
			{
				// With no translation and fallback off, the current text is kept.
				text.text = FallbackText;
			}
		}
	}
}
