/*
 * String helpers for localized UI text: looking up translations through LeanLocalization,
 * capitalizing, and choosing plural forms by appending a suffix to a translation key.
 */
using Lean;
using System;
using UnityEngine;

namespace QuestPlayer
{
	public static class StringExtensions
	{
		public static string WrapWithColorTag(this string str)
		{
			return "<clr>" + str + "</color>";
		}

		public static string GetTranslation(this string str, bool notifyOnError = true)
		{
			var translation = LeanLocalization.GetTranslationText(str);
			// With notifyOnError false, a missing translation returns null instead of the red
			// marker text.
			if( translation == null && notifyOnError )
			{
				Debug.LogErrorFormat("No translation for string: {0}", str);
				translation = "<color=#ff0000>NO TRANSLATION!</color>";
			}
			return translation;
		}

		public static string FirstLetterToUpper(this string str)
		{
			if( str == null )
				return null;

			if( str.Length > 1 )
				return Char.ToUpper(str[0]) + str.Substring(1);

			// Strings of length 0 or 1 go through ToUpper whole, so an empty string stays empty.
			return str.ToUpper();
		}

		public static string GetPlural(this string name, int quantity)
		{
			string plural = name;

            if (LeanLocalization.Instance.CurrentLanguage == "Russian")
            {
                // Example: 1, 21 and 101 give One; 2 to 4 and 22 give Few; 11 to 14, 5 and 0 give
                // Many.
                int mod10 = quantity % 10;
                int mod100 = quantity % 100;
                if (mod10 == 1 && mod100 != 11)
                {
                    plural += "One";
                }
                else if (mod10 >= 2 && mod10 <= 4 && mod100 != 12 && mod100 != 13 && mod100 != 14)
                {
                    plural += "Few";
                }
                else
                {
                    plural += "Many";
                }

            }
            else if( LeanLocalization.Instance.CurrentLanguage == "English" )
            {
                plural += quantity == 1 ? "One" : "Many";
            }
            
            // Languages other than these two look up the bare key with no suffix.
            return LeanLocalization.GetTranslationText(plural);
		}
	}
}
