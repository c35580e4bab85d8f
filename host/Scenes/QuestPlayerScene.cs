/*
 * Assembles the standalone quest player around one QuestRunner, which holds the scrolling quest
 * text, the parameters panel and the answer list. A StandaloneQuestController drives the runner,
 * and a SettingsController works the settings panel, which is built with its Canvas disabled. One
 * ThemeApplier is created first so its reference can be handed to the runner, the quest text, the
 * answer list and the settings. That theme object joins root only after everything else exists,
 * and root is activated last. Buttons are wired through Panels.Button to the handlers of the
 * controller and the settings.
 */
using System.Collections.Generic;
using QuestPlayer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Builds the QuestPlayer scene (the text quest player) as its scene file would hold it.</summary>
public static class QuestPlayerScene {
    public static void Build() {
        var root = Inspector.Inactive("QuestPlayer");
        // The theme object wakes last: its Awake themes every ThemeableText, which must be awake by then.
        var themeObject = Inspector.Inactive("Theme");
        var theme = themeObject.AddComponent<ThemeApplier>();
        // Four themes, one per ThemeStyle in the order White, Green, Dark, Yellow; through Theme
        // they differ only in their main color.
        theme.themes = new List<ThemeApplier.Theme> {
            Theme(ThemeStyle.White, new Color(0f, 0f, 0f)),
            Theme(ThemeStyle.Green, new Color(0f, 1f, 0f)),
            Theme(ThemeStyle.Dark, new Color(1f, 1f, 1f)),
            Theme(ThemeStyle.Yellow, new Color(1f, 0.9f, 0f))
        };

        var runner = root.AddComponent<QuestRunner>();
        runner.themeApplier = theme;
        runner.questTextScrollRect = Inspector.Child<ScrollRect>(root.transform, "QuestTextScroll");
        // The quest text sits under the scroll view's transform; its ContentSizeFitter and
        // ThemeableText go on that same object, and the runner stores the ThemeableText rather
        // than the TextMeshProUGUI.
        var questText = Inspector.Child<TextMeshProUGUI>(runner.questTextScrollRect.transform, "QuestText");
        questText.gameObject.AddComponent<ContentSizeFitter>();
        runner.questText = questText.gameObject.AddComponent<ThemeableText>();
        // The text gets the same ThemeApplier the runner holds, so both follow one theme.
        runner.questText.themeApplier = theme;
        runner.paramsPanel = new GameObject("Parameters");
        runner.paramsPanel.transform.SetParent(root.transform);
        runner.parametersTextSizeFitter = Inspector.Child<TextMeshProUGUI>(runner.paramsPanel.transform, "SizeFitter");
        runner.parametersText = Inspector.Child<TextMeshProUGUI>(runner.paramsPanel.transform, "Text");

        // The Answers scroll view is both the parent that AnswerList is looked up under and the
        // scrollRect it is given back.
        var answers = Inspector.Child<ScrollRect>(root.transform, "Answers");
        runner.answerList = Inspector.Child<AnswerList>(answers.transform, "AnswerList");
        runner.answerList.scrollRect = answers;
        runner.answerList.themeApplier = theme;
        // Each call to AnswerButtonPrefab makes a fresh prefab, which the answer list keeps as a
        // Transform.
        runner.answerList.answerButtonPrefab = AnswerButtonPrefab();
        var answersLayout = answers.gameObject.AddComponent<LayoutElement>();
        answersLayout.minHeight = 300;
        // AnswerPanelPrefsApplier receives the same LayoutElement whose minHeight was just set to
        // 300.
        root.AddComponent<AnswerPanelPrefsApplier>().answersPanel = answersLayout;

        var controller = root.AddComponent<StandaloneQuestController>();
        // The controller must exist before the Menu button and the SettingsController, which take
        // its handler and its reference.
        controller.questRunner = runner;

        Panels.Button(root, "Menu", controller.OnMenuRequested);

        var settingsPanel = new GameObject("SettingsPanel");
        settingsPanel.transform.SetParent(root.transform);
        // The panel is built with its Canvas disabled; SettingsController reaches it through the
        // HorizontalAnimator added below.
        settingsPanel.AddComponent<Canvas>().enabled = false;
        var settings = root.AddComponent<SettingsController>();
        settings.standaloneQuestController = controller;
        settings.questRunner = runner;
        settings.themeApplier = theme;
        settings.settingsMenuAnimator = settingsPanel.AddComponent<HorizontalAnimator>();
        settings.fontSizeLabel = Inspector.Child<TextMeshProUGUI>(settingsPanel.transform, "FontSize");
        // SettingsToggle sits on root, while Restart and ExitQuest are looked up inside the
        // settings panel.
        Panels.Button(root, "SettingsToggle", settings.OnToggleSettingsMenuClicked);
        Panels.Button(settingsPanel, "Restart", settings.OnRestartButtonClicked);
        Panels.Button(settingsPanel, "ExitQuest", settings.OnExitQuestButtonClicked);
        Panels.QuestPlayer(root, runner, theme);
        // Theme joins root only after Panels.QuestPlayer and every other child have been added.
        themeObject.transform.SetParent(root.transform);
        // While root is still inactive, activating Theme does not wake it yet; it becomes active
        // in the hierarchy only with root on the next line.
        themeObject.SetActive(true);
        root.SetActive(true);
    }

    /// <summary>
    /// Only style and main color vary. For example, Theme(ThemeStyle.Yellow, (1, 0.9, 0)) gets
    /// additional color (0, 0.7, 1) and gray (0.5, 0.5, 0.5) for the disabled, highlight and
    /// pressed colors.
    /// </summary>
    private static ThemeApplier.Theme Theme(ThemeStyle style, Color main) {
        var gray = new Color(0.5f, 0.5f, 0.5f);
        return new ThemeApplier.Theme {
            style = style, mainColor = main, additionalColor = new Color(0f, 0.7f, 1f), disabledColor = gray,
            selectionHighlightColor = gray, selectionPressedColor = gray
        };
    }

    /// <summary>
    /// Button is added before AnswerButton on the prefab; the Text child gets a LayoutElement, and
    /// the transform is returned because AnswerList holds the prefab as a Transform.
    /// </summary>
    private static Transform AnswerButtonPrefab() {
        var prefab = EngineLoop.MakePrefab(new GameObject("AnswerButton"));
        prefab.AddComponent<Button>();
        var button = prefab.AddComponent<AnswerButton>();
        button.answerText = Inspector.Child<TextMeshProUGUI>(prefab.transform, "Text");
        button.answerText.gameObject.AddComponent<LayoutElement>();
        button.actionPointImage = Inspector.Child<Image>(prefab.transform, "Point");
        return prefab.transform;
    }
}
