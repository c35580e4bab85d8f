/*
 * Maps each supported Language value to a three-letter code; any other value throws
 * ArgumentOutOfRangeException.
 */
using System;

public static class LanguageExtensions
{
    public static string GetString(this Language language)
    {
        switch (language)
        {
            case Language.English:
                return "Eng";
            case Language.Russian:
                return "Rus";
            default:
                throw new ArgumentOutOfRangeException("language", language, null);
        }
    }
}
