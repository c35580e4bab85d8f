/*
 * Wraps PlayerPrefs with named keys and typed getters and setters for settings and progress, and
 * raises static events when some of them change. Most setters call PlayerPrefs.Save at once, so a
 * value is written to storage without waiting for the app to quit. Keys ending in an underscore
 * are prefixes joined with a quest or DLC name, giving one entry per quest or DLC.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Prefs
{
    /// <summary>
    /// DebugModeChanged fires on every SetDebugMode call; the other three fire only when their
    /// setters allow.
    /// </summary>
    public static event Action<bool> DebugModeChanged;
    public static event Action<int> SpaceFontSizeChanged;
    public static event Action UiScaleChanged;
    public static event Action DialogScaleChanged;

    public const string KeyDialogScale = "dialog_scale";
    public const string KeyUiScale = "ui_scale";
    public const string KeyGuid = "guid";
    public const string KeyGlobalRepairCount = "global_repair_count";
    public const string KeyGlobalFightWinCount = "global_fight_win_count";
    public const string KeyGlobalCompletedQuests = "global_completed_quests";
    public const string KeyShowFps = "show_fps";
    public const string KeyMuted = "muted";
    public const string KeyDebugMode = "debug_mode";
    public const string KeyPlayerShouldPlay = "player_should_play";
    public const string KeyPlayerTrack = "player_track";
    public const string KeyPlayerVolume = "player_volume";
    public const string KeyAnswerPanelHeight = "answer_panel_height";
    public const string KeyThemeStyle = "theme_style";
    public const string KeyFontSize = "font_size";
    public const string KeySpaceFontSize = "space_font_size";
    public const string KeyCalculatorMemoryLastIndex = "calc_memory_last_index_";
    public const string KeyCalculatorMemoryContents = "calc_memory_";
    public const string KeySoundVolume = "sound_volume";
    public const string KeyLanguage = "language";
    public const string KeyDlcActive = "dlc_active_";

    public static bool IsMuted()
    {
        return PlayerPrefsExts.GetBool(KeyMuted);
    }

    public static void SetMuted(bool muted)
    {
        PlayerPrefsExts.SetBool(KeyMuted, muted);
        PlayerPrefs.Save();
    }

    public static bool IsDebugMode()
    {
        return PlayerPrefsExts.GetBool(KeyDebugMode);
    }

    public static void SetDebugMode(bool debugMode)
    {
        PlayerPrefsExts.SetBool(KeyDebugMode, debugMode);
        PlayerPrefs.Save();
        if (DebugModeChanged != null)
            DebugModeChanged(debugMode);
    }

    public static void GetPlayerState(out bool shouldPlay, out int trackIndex, out float volume)
    {
        // With nothing stored, the defaults are playing, the first track and full volume.
        shouldPlay = PlayerPrefsExts.GetBool(KeyPlayerShouldPlay, true);
        trackIndex = PlayerPrefs.GetInt(KeyPlayerTrack, 0);
        volume = PlayerPrefs.GetFloat(KeyPlayerVolume, 1.0f);
    }

    public static void SetPlayerState(bool shouldPlay, int playerTrack, float volume)
    {
        PlayerPrefsExts.SetBool(KeyPlayerShouldPlay, shouldPlay);
        PlayerPrefs.SetInt(KeyPlayerTrack, playerTrack);
        PlayerPrefs.SetFloat(KeyPlayerVolume, volume);
        PlayerPrefs.Save();
    }

    public static bool HasAnswerPanelHeight()
    {
        return PlayerPrefs.HasKey(KeyAnswerPanelHeight);
    }

    public static float GetAnswerPanelHeight()
    {
        // PlayerPrefs returns 0 for a missing key, so HasAnswerPanelHeight is the way to tell an
        // unset height from a stored zero.
        return PlayerPrefs.GetFloat(KeyAnswerPanelHeight);
    }

    public static void SetAnswerPanelHeight(float height)
    {
        PlayerPrefs.SetFloat(KeyAnswerPanelHeight, height);
        PlayerPrefs.Save();
    }

    public static ThemeStyle GetThemeStyle(ThemeStyle defaultThemeStyle)
    {
        // The enum is stored as its int value and cast back, so reordering ThemeStyle members
        // changes what stored settings mean.
        return (ThemeStyle) PlayerPrefs.GetInt(KeyThemeStyle, (int) defaultThemeStyle);
    }

    public static void SetThemeStyle(ThemeStyle style)
    {
        PlayerPrefs.SetInt(KeyThemeStyle, (int) style);
        PlayerPrefs.Save();
    }

    public static int GetFontSize(int defaultFontSize)
    {
        return PlayerPrefs.GetInt(KeyFontSize, defaultFontSize);
    }

    public static void SetFontSize(int fontSize)
    {
        PlayerPrefs.SetInt(KeyFontSize, fontSize);
        PlayerPrefs.Save();
    }

    public static int GetSpaceFontSize(int defaultFontSize)
    {
        return PlayerPrefs.GetInt(KeySpaceFontSize, defaultFontSize);
    }

    public static void SetSpaceFontSize(int fontSize, bool notify = false)
    {
        PlayerPrefs.SetInt(KeySpaceFontSize, fontSize);
        PlayerPrefs.Save();
        // The event fires only when notify is true, even if the size changed.
        if (notify && SpaceFontSizeChanged != null)
            SpaceFontSizeChanged(fontSize);
    }

    public static void GetCalculatorMemoryData(string questName, out int lastIndex, List<CalculatorMemory.MemoryCell> cells)
    {
        // Cells are appended to the caller's list without clearing it.
        lastIndex = PlayerPrefs.GetInt(KeyCalculatorMemoryLastIndex + questName, 0);
        var joinedString = PlayerPrefs.GetString(KeyCalculatorMemoryContents + questName, string.Empty);
        // Each cell is stored as id;value; so cells (3,"12") and (5,"7") are read back from
        // 3;12;5;7; which splits into five parts ending in an empty one. Length / 2 = 2 pairs
        // drops it, and an empty stored string gives one part and no cells.
        var splitString = joinedString.Split(';');
        for (int i = 0; i < splitString.Length / 2; i++)
        {
            int id = int.Parse(splitString[i * 2]);
            string value = splitString[i * 2 + 1];
            var storedCell = new CalculatorMemory.MemoryCell(id, value);
            cells.Add(storedCell);
        }
    }

    public static void SetCalculatorMemoryData(string questName, int lastIndex, List<CalculatorMemory.MemoryCell> cells, bool save = true)
    {
        PlayerPrefs.SetInt(KeyCalculatorMemoryLastIndex + questName, lastIndex);
        var concatenator = new StringBuilder();
        for (int i = 0; i < cells.Count; i++)
        {
            concatenator.Append(cells[i].id).Append(';').Append(cells[i].str).Append(';');
        }
        PlayerPrefs.SetString(KeyCalculatorMemoryContents + questName, concatenator.ToString());
        // Passing save as false leaves the write for a later PlayerPrefs.Save.
        if (save)
            PlayerPrefs.Save();
    }

    public static float GetSoundVolume()
    {
        return PlayerPrefs.GetFloat(KeySoundVolume, 1f);
    }

    public static void SetSoundVolume(float volume)
    {
        PlayerPrefs.SetFloat(KeySoundVolume, volume);
        PlayerPrefs.Save();
    }

    public static string GetLanguage()
    {
        // The system language is logged as a warning on every call, whether or not a language is
        // stored.
        Debug.LogWarning("Application.systemLanguage = " + Application.systemLanguage);
        if (PlayerPrefs.HasKey(KeyLanguage))
            return PlayerPrefs.GetString(KeyLanguage);

        // With no stored choice, Russian, Ukrainian and Belarusian systems get Russian and all
        // others English. The choice is stored as the enum member's name, so later calls return it
        // and ignore the system language.
        var language = Application.systemLanguage == SystemLanguage.Russian
            || Application.systemLanguage == SystemLanguage.Ukrainian
            || Application.systemLanguage == SystemLanguage.Belarusian ?
            nameof(Language.Russian) : nameof(Language.English);
        PlayerPrefs.SetString(KeyLanguage, language);
        PlayerPrefs.Save();

        return language;
    }

    public static void SetLanguage(string language)
    {
        PlayerPrefs.SetString(KeyLanguage, language);
        PlayerPrefs.Save();
    }

    public static bool GetDlcEnabled(string name)
    {
        // DLC flags default to off.
        return PlayerPrefsExts.GetBool(KeyDlcActive + name, false);
    }

    public static void SetDlcActive(string name, bool value)
    {
        PlayerPrefsExts.SetBool(KeyDlcActive + name, value);
        PlayerPrefs.Save();
    }

    public static bool IsShowFps()
    {
        return PlayerPrefsExts.GetBool(KeyShowFps, false);
    }

    public static void SetShowFps(bool value)
    {
        PlayerPrefsExts.SetBool(KeyShowFps, value);
        PlayerPrefs.Save();
    }

    public static string GetGlobalCompletedQuests()
    {
        // Completed quests are kept as a single string, parsed nowhere here.
        return PlayerPrefs.GetString(KeyGlobalCompletedQuests, string.Empty);
    }

    public static void SetGlobalCompletedQuests(string questsString)
    {
        PlayerPrefs.SetString(KeyGlobalCompletedQuests, questsString);
        PlayerPrefs.Save();
    }

    public static string GetGuid(string defaultValue = null)
    {
        // An unset guid returns null unless a default is passed.
        return PlayerPrefs.GetString(KeyGuid, defaultValue);
    }

    public static void SetGuid(string guidString)
    {
        PlayerPrefs.SetString(KeyGuid, guidString);
        PlayerPrefs.Save();
    }
    
    public static int GetUiScale()
    {
        return PlayerPrefs.GetInt(KeyUiScale, 50);
    }

    public static void SetUiScale(int uiScale)
    {
        // Reading the old value before writing lets the event fire only on a real change; setting
        // 50 when nothing is stored fires nothing, as 50 is the default.
        var prevUiScale = GetUiScale();
        PlayerPrefs.SetInt(KeyUiScale, uiScale);
        PlayerPrefs.Save();
        if (prevUiScale != uiScale && UiScaleChanged != null)
            UiScaleChanged();
    }
    
    public static int GetDialogScale()
    {
        return PlayerPrefs.GetInt(KeyDialogScale, 50);
    }

    public static void SetDialogScale(int scale)
    {							
        // Same change check as SetUiScale, with the same default of 50.
        var prevDialogScale = GetDialogScale();
        PlayerPrefs.SetInt(KeyDialogScale, scale);
        PlayerPrefs.Save();
        if (prevDialogScale != scale && DialogScaleChanged != null)
            DialogScaleChanged();
    }
}
