/*
 * Colours a localized TextMeshPro label by race. The translated text is cut into equal consecutive
 * slices, one per race in the stored list and in list order, and each slice is wrapped in a colour
 * tag for its race. SetContents stores the races and sets the phrase name, after which
 * UpdateTranslation formats the translated text and assigns it.
 */
using System;
using System.Collections.Generic;
using Lean;
using TMPro;
using UnityEngine;
using Utils;

[RequireComponent(typeof(TextMeshPro))]
public class RaceLabel : LeanLocalizedBehaviour
{
	public Color humanColor;
	public Color maloqColor;
	public Color faeyanColor;
	public Color gaalianColor;
	public Color pelengColor;

	private TextMeshPro textMeshPro;
	private LeanLocalizedTextMeshPro localization;
	/// <summary>
	/// Static, so every label shares one builder; it is cleared at the start of each format.
	/// </summary>
	private static readonly System.Text.StringBuilder StringBuilder = new System.Text.StringBuilder();
	private readonly List<Race> races = new List<Race>();

	private void Awake()
	{
		textMeshPro = GetComponent<TextMeshPro>();
	}

	public void SetContents(string text, List<Race> races)
	{
		this.races.Clear();
		this.races.AddRange(races);

		SetPhraseName(text);
	}

	private void UpdateText(string text)
	{
		textMeshPro.text = GetFormattedString(text);
	}

	private string GetFormattedString(string text)
	{
		StringBuilder.Clear();

		// With 10 characters and 3 races, groupLength is 3, giving slices 0–2, 3–5 and 6–9,
		// because the last race takes the remainder.
		var groupLength = text.Length / races.Count;

		for (var i = 0; i < races.Count; i++)
		{
			var race = races[i];
			Color color;
			switch (race)
			{
				case Race.Human:
					color = humanColor;
					break;
				case Race.Gaalian:
					color = gaalianColor;
					break;
				case Race.Faeyan:
					color = faeyanColor;
					break;
				case Race.Peleng:
					color = pelengColor;
					break;
				case Race.Maloq:
					color = maloqColor;
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			var slice = i == races.Count - 1
				? text.Substring(i * groupLength)
				: text.Substring(i * groupLength, groupLength);

			StringBuilder.AppendFormat("<color=#{0}>{1}</color>", color.ToHexStringRGBA(), slice);
		}

		return StringBuilder.ToString();
	}

	/// <summary>
	/// A null translation leaves the current text unchanged.
	/// </summary>
	public override void UpdateTranslation(LeanTranslation translation)
	{
		if (translation != null)
		{
			UpdateText(translation.Text);
		}
	}
}
