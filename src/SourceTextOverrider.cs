/*
 * On Awake, appends the Russian or English text assets to the sources of each
 * LeanLocalizationLoader on this GameObject, chosen by its SourceLanguage; loaders for other
 * languages are left unchanged.
 */
using System.Collections.Generic;
using Lean;
using UnityEngine;

public class SourceTextOverrider : MonoBehaviour
{
	public List<TextAsset> russianTexts;
	public List<TextAsset> englishTexts;

	private static Dictionary<string, int> gg;

	void Awake()
	{
		foreach (LeanLocalizationLoader localizationLoader in GetComponents<LeanLocalizationLoader>())
		{
			switch (localizationLoader.SourceLanguage)
			{
				case "Russian":
					localizationLoader.sources.AddRange(russianTexts);
					break;
				case "English":
					localizationLoader.sources.AddRange(englishTexts);
					break;
			}
		}

	}
}
