/*
 * Serializable phrase data: each phrase holds a name and a list of per-language translations, each
 * with text and an optional object.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Lean
{
	// This stores phrase data
	[System.Serializable]
	public class LeanPhrase
	{
		public string                 Name;
		public List<LeanTranslation> Translations = new List<LeanTranslation>();

		public LeanTranslation FindTranslation(string language)
		{
			// Returns the first translation whose language matches exactly, or null if none does.
			return Translations.Find(t => t.Language == language);
		}

		public LeanTranslation AddTranslation(string language)
		{
			// Reuses an existing entry, so a phrase keeps at most one translation per language
			// added this way.
			var translation = FindTranslation(language);

			if (translation == null)
			{
				translation = new LeanTranslation();

				translation.Language = language;

				Translations.Add(translation);
			}

			return translation;
		}
	}

	// This stores phrase translation data
	[System.Serializable]
	public class LeanTranslation
	{
		public string Language;
		public string Text;
		public Object Object;
	}
}
