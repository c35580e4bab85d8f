/*
 * Applies a color theme and font size to every active ThemeableText and AnswerButton in the scene,
 * plus an optional background sprite. With useMainThemeAndSize, the theme and size come from Prefs
 * and changes are saved back. Otherwise the default theme is used with a separate space font size
 * that follows Prefs change events. Objects created after an apply are not updated until the next
 * call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Applies theme for every themeable component.
/// </summary>
public class ThemeApplier : MonoBehaviour
{
    /// <summary>
    /// One entry in themes, picked by its style value.
    /// </summary>
    [Serializable]
    public struct Theme
    {
        public ThemeStyle style;
        public Sprite backgroundImage;
        public Color mainColor;
        public Color additionalColor;
        public Color disabledColor;
        public Color selectionHighlightColor;
        public Color selectionPressedColor;
    }

    public List<Theme> themes;
    public Image background;
    public ThemeStyle defaultThemeStyle;
    public bool useMainThemeAndSize = true;
    public int defaultFontSize = 40;

    public event Action FontSizeChanged;

    public Theme CurrentTheme { get; private set; }

    public int FontSize { get; private set; }

    void Awake()
    {
        // load theme settings from Prefs

        if (useMainThemeAndSize)
        {
            ThemeStyle theme = Prefs.GetThemeStyle(defaultThemeStyle);
            int fontSize = Prefs.GetFontSize(defaultFontSize);

            Apply(theme);
            ApplyFontSize(fontSize);

        }
        else
        {
            ThemeStyle theme = defaultThemeStyle;
            int fontSize = Prefs.GetSpaceFontSize(defaultFontSize);

            Apply(theme);
            ApplyFontSize(fontSize);

            // This subscription is removed in OnDestroy under the same condition.
            Prefs.SpaceFontSizeChanged += OnSpaceFontSizeChanged;
        }
    }

    void OnDestroy()
    {
        if (!useMainThemeAndSize)
            Prefs.SpaceFontSizeChanged -= OnSpaceFontSizeChanged;
    }

    void OnSpaceFontSizeChanged(int fontSize)
    {
        ApplyFontSize(fontSize);
    }

    public void SetFontSize(int fontSize)
    {
        ApplyFontSize(fontSize);
        // The raw value goes to Prefs, while FontSize holds the clamped one.
        if (useMainThemeAndSize)
            Prefs.SetFontSize(fontSize);
        else
            Prefs.SetSpaceFontSize(fontSize, false);
    }

    void ApplyFontSize(int fontSize)
    {
        // Clamped to 15..99, so 120 becomes 99 and 10 becomes 15; FontSizeChanged listeners run
        // after all found objects are updated.
        FontSize = Mathf.Clamp(fontSize, 15, 99);
        var textObjects = FindObjectsOfType<ThemeableText>();
        foreach (ThemeableText text in textObjects)
        {
            text.ApplyFontSize(FontSize);
        }
        var buttons = FindObjectsOfType<AnswerButton>();
        foreach (AnswerButton button in buttons)
        {
            button.ApplyFontSize(FontSize);
        }

        if (FontSizeChanged != null)
            FontSizeChanged();
    }

    public void Apply(ThemeStyle style)
    {
        // The first theme with a matching style wins; with no match nothing changes, including
        // CurrentTheme.
        for (int i = 0; i < themes.Count; i++)
        {
            if (themes[i].style == style)
            {
                Apply(themes[i]);
                break;
            }
        }
    }

    void Apply(Theme theme)
    {
        CurrentTheme = theme;

        if (background != null)
            background.sprite = theme.backgroundImage;

        var themeableObjects = FindObjectsOfType<ThemeableText>();
        foreach (ThemeableText themeableObject in themeableObjects)
        {
            themeableObject.ApplyTheme(theme);
        }
        var buttons = FindObjectsOfType<AnswerButton>();
        foreach (AnswerButton button in buttons)
        {
            button.ApplyTheme(theme);
        }

        // Only the main mode saves the style, so an applier in the other mode never overwrites the
        // saved theme.
        if (useMainThemeAndSize)
            Prefs.SetThemeStyle(theme.style);
    }



}
