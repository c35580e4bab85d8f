/*
 * Builds the panels that scenes share, each under the root a scene passes in. Init adds the
 * persistent ones: scene music, the log dumper, the settings panel and the in-game menu.
 * QuestPlayer and Space fill in a scene that is already partly built, finding its controllers by
 * component lookup, so they must run after those exist. The private helpers make sliders, toggles,
 * groups, warnings and hint windows, and the public Button is reused by other scenes.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The panels that several scenes share or hold (settings, in-game menu, music, calculator,
/// tutorials), with the inspector values and button wiring their scene files would give them.
/// </summary>
public static class Panels {
    /// <summary>The persistent part of Init: scene music, the log, the settings panel and the in-game menu.</summary>
    public static void Init(GameObject root, MusicPlayer musicPlayer) {
        // Two scene audio sources on one object, plus silent clips of 150 and 120 seconds for the
        // Selection and Intro music.
        var sceneMusic = Inspector.Inactive("SceneMusic", root.transform);
        var player = sceneMusic.AddComponent<SceneMusicPlayer>();
        player.musicPlayer = musicPlayer;
        player.sceneAudioSource0 = sceneMusic.AddComponent<AudioSource>();
        player.sceneAudioSource1 = sceneMusic.AddComponent<AudioSource>();
        player.selectionSceneAudioClip = Clip("Selection", 150);
        player.introSceneAudioClip = Clip("Intro", 120);
        sceneMusic.SetActive(true);

        var dumper = root.AddComponent<LogDumper>();
        dumper.saveController = root.GetComponent<SaveController>();
        // The root is still inactive while Init runs, so the lookup passes true to include
        // inactive children.
        var dialog = root.GetComponentInChildren<DialogBoxController>(true);
        // The Escape handler sits on the dialog's window object and points back to its controller.
        dialog.dialogGameObject.AddComponent<DialogBoxEscapePressHandler>().dialogBoxController = dialog;
        Settings(root.transform, dumper);
        InGameMenu(root.transform);
    }

    /// <summary>A silent music clip of the given length.</summary>
    public static AudioClip Clip(string name, int seconds) {
        return AudioClip.Create(name, seconds * 1000, 1, 1000, false);
    }

    /// <summary>
    /// Assembles the settings panel under the Init root: a language group, volume, font size and
    /// scale sliders, debug toggles and three action buttons, all wired to the components on the
    /// settings object.
    /// </summary>
    private static void Settings(Transform parent, LogDumper dumper) {
        var go = Inspector.Inactive("Settings", parent);
        go.AddComponent<CanvasScaler>();
        go.AddComponent<PcCanvasOverrider>();
        var settings = go.AddComponent<SettingsPanelController>();
        var panel = Inspector.Inactive("Panel", go.transform);
        settings.settingPanelGameObject = panel;
        panel.AddComponent<SettingsPanelEscapePressHandler>().settingsPanelController = settings;
        settings.settingPanelScrollRect = panel.AddComponent<ScrollRect>();

        settings.languagePanelGameObject = Group(panel, "Language");
        settings.russianToggle = Toggle(settings.languagePanelGameObject, "Russian");
        settings.englishToggle = Toggle(settings.languagePanelGameObject, "English");
        // The toggle group: turning one on turns the other off.
        settings.russianToggle.onValueChanged.AddListener(on => settings.englishToggle.isOn = !on);
        // Setting isOn to the value it already has raises no event, so the chain stops: turning
        // Russian on sets English off, English's listener sets Russian on, which is already on.
        settings.englishToggle.onValueChanged.AddListener(on => settings.russianToggle.isOn = !on);
        settings.toogleTextOnColor = Color.white;

        // Music and sound run 0 to 10 with a value label; font size runs 0 to 4 with its own label
        // object instead.
        settings.musicVolumeController = Slider(panel, "Music", 0, 10, true);
        settings.soundVolumeController = Slider(panel, "Sound", 0, 10, true);
        settings.fontSizePanelGameObject = Group(panel, "FontSize");
        settings.fontSizeController = Slider(settings.fontSizePanelGameObject, "Slider", 0, 4, false);
        settings.fontSizeLabel = Inspector.Child<TextMeshProUGUI>(settings.fontSizePanelGameObject.transform, "Label");
        settings.uiScalePanelGameObject = Group(panel, "UiScale");
        // The scale sliders step by 10 over 0 to 100, giving eleven positions: 0, 10, and so on up
        // to 100.
        settings.uiScaleController = Slider(settings.uiScalePanelGameObject, "Slider", 0, 100, false, 10);
        settings.dialogScalePanelGameObject = Group(panel, "DialogScale");
        settings.dialogScaleController = Slider(settings.dialogScalePanelGameObject, "Slider", 0, 100, false, 10);
        // The scales apply when the panel closes: a changed one shows its warning till then.
        Warning(settings.uiScalePanelGameObject, settings.uiScaleController);
        Warning(settings.dialogScalePanelGameObject, settings.dialogScaleController);
        // DebugInfoController sits on the settings object, but its two toggles sit inside the
        // panel.
        var debugInfo = go.AddComponent<DebugInfoController>();
        debugInfo.debugToggle = Toggle(panel, "DebugMode");
        debugInfo.fpsToggle = Toggle(panel, "ShowFps");

        Button(panel, "Close", settings.CloseButtonClicked);
        // The backup creator is added to the settings object here only to supply the click
        // handler.
        Button(panel, "Backup", go.AddComponent<SaveBackupCreator>().OnCreateBackupButtonClicked);
        Button(panel, "DumpLog", dumper.DumpToFile);
        go.SetActive(true);
    }

    /// <summary>
    /// The menu object starts inactive under an active wrapper, and its three buttons call
    /// InGameMenuController.
    /// </summary>
    private static void InGameMenu(Transform parent) {
        var go = Inspector.Inactive("InGameMenu", parent);
        var menu = go.AddComponent<InGameMenuController>();
        menu.inGameMenuGameObject = Inspector.Inactive("Menu", go.transform);
        Button(menu.inGameMenuGameObject, "MainMenu", menu.OnMainMenuButtonClicked);
        Button(menu.inGameMenuGameObject, "Settings", menu.OnSettingsButtonClicked);
        Button(menu.inGameMenuGameObject, "Back", menu.OnBackMenuButtonClicked);
        go.SetActive(true);
    }

    /// <summary>
    /// The quest player's own panels: the calculator with its memory, the music controls, the
    /// panel toggles, full screen, the tutorial overlay and the listener that sets them up.
    /// </summary>
    public static void QuestPlayer(GameObject root, global::QuestPlayer.QuestRunner runner, ThemeApplier theme) {
        // Builds the quest player's panels on the given root, which must already hold a
        // SettingsController and a Button named SettingsToggle; the lookups below fail otherwise.
        var t = root.transform;
        // One CalculatorMemory is shared by the calculator, the memory panel and the listener.
        var memory = Inspector.Child<CalculatorMemory>(t, "CalculatorMemory");

        var calcObject = Inspector.Inactive("Calculator", t);
        var calcCanvas = calcObject.AddComponent<Canvas>();
        // The calculator canvas starts disabled, and its HorizontalAnimator is also the animator
        // the panels controller uses.
        calcCanvas.enabled = false;
        var calcAnimator = calcObject.AddComponent<HorizontalAnimator>();
        var calc = calcObject.AddComponent<CalculatorViewController>();
        calc.calcMemory = memory;
        calc.canvas = calcCanvas;
        calc.historyScrollRect = Inspector.Child<ScrollRect>(calcObject.transform, "History");
        calc.historyListTransform = calc.historyScrollRect.transform;
        calc.displayText = Inspector.Child<TextMeshProUGUI>(calc.historyListTransform, "Line");
        // One button per character, eighteen in all; the loop variable is fresh on each pass, so
        // the Calc+ button sends "+".
        foreach (var key in "0123456789.+-*/^()")
            Button(calcObject, "Calc" + key, () => calc.OnButtonClicked(key.ToString()));
        Button(calcObject, "CalcEquals", calc.OnEvaluateButtonClicked);
        Button(calcObject, "CalcClear", calc.OnClearButtonClicked);
        Button(calcObject, "CalcDelete", calc.OnDeleteButtonClicked);
        // The save button is kept so the tutorial can control it later.
        var saveButton = Button(calcObject, "CalcSave", calc.OnSaveButtonClicked);
        calcObject.SetActive(true);

        var memoryPanel = Inspector.Inactive("CalcMemory", t);
        var memoryView = memoryPanel.AddComponent<CalculatorMemoryPanelController>();
        memoryView.calcMemory = memory;
        memoryView.themeApplier = theme;
        memoryView.scrollRect = Inspector.Child<ScrollRect>(memoryPanel.transform, "Scroll");
        memoryView.gridTransform = memoryView.scrollRect.transform;
        // The memory cell is a prefab whose remove button calls back by a method name stored on
        // PrefabClick.
        var cellPrefab = EngineLoop.MakePrefab(new GameObject("MemoryCell"));
        var cell = cellPrefab.AddComponent<MemoryCellView>();
        cell.text = Inspector.Child<TextMeshProUGUI>(cellPrefab.transform, "Text");
        cell.text.gameObject.AddComponent<ThemeableText>();
        var remove = Inspector.Child<Button>(cellPrefab.transform, "CalcRemove").gameObject.AddComponent<PrefabClick>();
        remove.target = cell;
        remove.method = "OnRemoveButtonClicked";
        memoryView.memoryCellViewPrefab = cell;

        var musicPanel = Inspector.Inactive("MusicPanel", t);
        var music = musicPanel.AddComponent<MusicControlView>();
        music.trackNameText = Inspector.Child<TextMeshProUGUI>(musicPanel.transform, "TrackName");
        music.trackPositionText = Inspector.Child<TextMeshProUGUI>(musicPanel.transform, "Position");
        music.trackLenghtText = Inspector.Child<TextMeshProUGUI>(musicPanel.transform, "Length");
        music.trackPositionSlider = Inspector.Child<CustomSlider>(musicPanel.transform, "MusicSlider");
        music.trackPositionSlider.onValueChanged.AddListener(music.OnTrackPositionChanged);
        music.pauseButton = Button(musicPanel, "MusicPause", music.OnPauseButtonClicked).gameObject;
        music.playButton = Button(musicPanel, "MusicPlay", music.OnPlayButtonClicked).gameObject;
        Button(musicPanel, "MusicPrev", music.OnPrevTrackButtonClicked);
        Button(musicPanel, "MusicNext", music.OnNextTrackButtonClicked);
        Button(musicPanel, "MusicStop", music.OnStopButtonClicked);

        // The answers panel is the quest runner's answer scroll view, so the runner must already
        // be built.
        var answers = runner.answerList.scrollRect.gameObject;
        var panels = Inspector.Child<ButtonsPanelController>(t, "Panels");
        panels.answersPanel = answers;
        panels.calculatorMemoryPanel = memoryPanel;
        panels.musicControlPanel = musicPanel;
        panels.horizontalPanelAnimator = calcAnimator;
        // The three toggles keep a fixed order, 0 transitions, 1 calculator, 2 music, which the
        // state controller and listener below rely on.
        var toggles = new[] { Toggle(root, "TransitionsToggle"), Toggle(root, "CalcToggle"), Toggle(root, "MusicToggle") };
        foreach (var toggle in toggles) {
            // The toggle's copy used in the comparison below.
            var self = toggle;
            // The toggle group: one panel at a time.
            toggle.onValueChanged.AddListener(on => {
                // Only turning a toggle on clears the others, so all three can be off at once;
                // with Transitions on, turning Calc on sets Transitions off, and its own listener
                // then receives false and changes nothing.
                foreach (var other in toggles)
                    if (on && other != self)
                        other.isOn = false;
            });
        }
        panels.transitionsToggle = toggles[0];
        toggles[0].onValueChanged.AddListener(panels.OnTransitionsToogleChanged);
        toggles[1].onValueChanged.AddListener(panels.OnCalculatorToogleChanged);
        toggles[2].onValueChanged.AddListener(panels.OnMusicToogleChanged);

        var fullScreen = Inspector.Child<FullScreenController>(t, "FullScreen");
        fullScreen.panelsRectTransform = Inspector.Child<RectTransform>(t, "PanelsRect");
        fullScreen.rightPanels = Inspector.Child<RectTransform>(t, "RightPanels");
        // Full screen gets a 1200 width limit and the same three toggles.
        fullScreen.maxWidth = 1200;
        fullScreen.toggles = new List<Toggle>(toggles);
        var fullScreenButton = Inspector.Inactive("FullScreenButton", t);
        fullScreen.fullScreenButton = fullScreenButton.AddComponent<FullScreenButton>();
        fullScreen.fullScreenButton.text = Inspector.Child<TextMeshProUGUI>(fullScreenButton.transform, "Text");
        fullScreen.fullScreenButton.iconImage = Inspector.Child<Image>(fullScreenButton.transform, "Icon");
        fullScreenButton.GetComponent<Button>().onClick.AddListener(fullScreen.ToggleFullscreen);
        fullScreenButton.SetActive(true);

        var tutorialObject = Inspector.Inactive("QuestTutorial", t);
        var states = tutorialObject.AddComponent<QuestButtonStateController>();
        var tutorial = tutorialObject.AddComponent<QuestTutorialController>();
        states.tutorialController = tutorial;
        states.calculatorViewController = calc;
        states.transitionsToggle = toggles[0];
        states.calcToggle = toggles[1];
        states.musicToggle = toggles[2];
        states.fullScreenButton = fullScreenButton.GetComponent<Button>();
        // First throws InvalidOperationException if no child, active or not, is named
        // SettingsToggle.
        states.settingsButton = root.GetComponentsInChildren<Button>(true).First(b => b.name == "SettingsToggle");
        states.hidePictureButton = Inspector.Child<Button>(t, "HidePicture");
        states.saveToMemoryButton = saveButton;
        // A CanvasGroup is added to the answers object for the state controller to hold.
        states.answers = answers.AddComponent<CanvasGroup>();
        tutorial.questRunner = runner;
        tutorial.buttonStateController = states;
        tutorial.buttonsPanelController = panels;
        tutorial.calculatorViewController = calc;
        tutorial.fullScreenController = fullScreen;
        tutorial.dimOverlay = Inspector.Inactive("DimOverlay", tutorialObject.transform);
        tutorial.canvas = tutorialObject.AddComponent<Canvas>();
        // Seven hints run in list order; a null phrase makes no window, and only the second hint
        // forces the answers to show.
        tutorial.hints = new List<QuestTutorialController.HintData> {
            QuestHint(tutorialObject, "questTutorialWelcome", QuestTutorialController.EndCondition.DialogClosure, QuestTutorialController.GameButton.None),
            QuestHint(tutorialObject, null, QuestTutorialController.EndCondition.GetMathProblem, QuestTutorialController.GameButton.Answers, true),
            QuestHint(tutorialObject, "questTutorialCalc", QuestTutorialController.EndCondition.PanelChange, QuestTutorialController.GameButton.Calc),
            QuestHint(tutorialObject, null, QuestTutorialController.EndCondition.SolveProblemInCalc, QuestTutorialController.GameButton.TransitionsAndCalc),
            QuestHint(tutorialObject, null, QuestTutorialController.EndCondition.SaveProblemSolution, QuestTutorialController.GameButton.SaveToMemory),
            QuestHint(tutorialObject, "questTutorialFullScreen", QuestTutorialController.EndCondition.FullScreenModeChanged, QuestTutorialController.GameButton.FullScreen),
            QuestHint(tutorialObject, "questTutorialEnd", QuestTutorialController.EndCondition.DialogClosure, QuestTutorialController.GameButton.Answers)
        };
        tutorialObject.SetActive(true);

        var settings = root.GetComponent<SettingsController>();
        var settingsPanel = settings.settingsMenuAnimator.gameObject;
        // The loop copies i into style because the for variable is shared by all passes; without
        // the copy every theme button would pass 4.
        for (var i = 0; i < 4; i++) {
            var style = i;
            // Each button's name is Theme followed by that ThemeStyle value's enum name.
            Button(settingsPanel, "Theme" + (ThemeStyle)style, () => settings.OnChangeThemeButtonClicked(style));
        }
        Button(settingsPanel, "FontSizePlus", settings.OnIncreaseFontSizeButtonClicked);
        Button(settingsPanel, "FontSizeMinus", settings.OnDecreaseFontSizeButtonClicked);
        Button(settingsPanel, "GameSettings", settings.OnSettingsButtonClicked);

        // The listener gets the shared memory, the three toggles and the scene root.
        var listener = Inspector.Child<QuestPlayerListener>(t, "Listener");
        listener.calculatorMemory = memory;
        listener.modeToggles = toggles;
        listener.canvas = root;
    }

    /// <summary>
    /// The Space scene's part: the training hints, the in-game menu button and Escape, the hot keys.
    /// </summary>
    public static void Space(GameObject root) {
        // Fills in the Space scene: it finds the scene and button controllers, including inactive
        // ones, wires the Menu button and hot keys to them, then gives the tutorial its overlay,
        // canvas and twelve hints.
        var t = root.transform;
        var scene = root.GetComponentInChildren<SpaceSceneContoller>(true);
        var buttons = root.GetComponentInChildren<ButtonStateController>(true);
        Button(scene.gameObject, "Menu", scene.OnMenuButtonClicked);
        Inspector.Child<SpaceEscapePressHandler>(t, "Escape");
        var hotKeys = Inspector.Child<HotKeyController>(t, "HotKeys");
        // The hot keys reuse the buttons already held by ButtonStateController rather than making
        // new ones.
        hotKeys.spaceMapSwitchController = scene.switchController;
        hotKeys.spaceMapButton = buttons.buttonMap;
        hotKeys.backToSpaceButton = buttons.spaceButton;
        hotKeys.scanButton = buttons.buttonScan;
        hotKeys.refuelButton = buttons.refuelButton;

        var tutorial = root.GetComponentInChildren<TutorialController>(true);
        tutorial.dimOverlay = Inspector.Inactive("DimOverlay", tutorial.transform);
        // The tutorial's canvas is a plain inactive object, and every hint window is parented
        // under it.
        tutorial.canvas = Inspector.Inactive("TutorialCanvas", tutorial.transform);
        var c = tutorial.canvas;
        // Twelve hints in order; two have no window, and three open a tutorial setting: system
        // info, jump target and refuel.
        tutorial.hints = new List<TutorialController.HintData> {
            SpaceHint(c, "spaceTutorialWelcome", TutorialController.EndCondition.DialogClosure, TutorialController.GameButton.None),
            SpaceHint(c, "spaceTutorialDock", TutorialController.EndCondition.SpaceBaseDocked, TutorialController.GameButton.Docking0),
            SpaceHint(c, null, TutorialController.EndCondition.SpaceBaseUndocked, TutorialController.GameButton.Undock),
            SpaceHint(c, "spaceTutorialMap", TutorialController.EndCondition.SwitchedToMap, TutorialController.GameButton.Map),
            SpaceHint(c, "spaceTutorialSystem", TutorialController.EndCondition.StarSystemInfoAppeared, TutorialController.GameButton.None,
                TutorialController.TutorialModeSettings.AllowShowSystemInfo),
            SpaceHint(c, "spaceTutorialTarget", TutorialController.EndCondition.JumpTargetSelected, TutorialController.GameButton.None,
                TutorialController.TutorialModeSettings.AllowSetJumpTarget),
            SpaceHint(c, "spaceTutorialJump", TutorialController.EndCondition.SpaceEventStarted, TutorialController.GameButton.None),
            SpaceHint(c, "spaceTutorialEvent", TutorialController.EndCondition.QuestAnswerSelected, TutorialController.GameButton.None),
            SpaceHint(c, "spaceTutorialRefuel", TutorialController.EndCondition.RefuelPanelAppeared, TutorialController.GameButton.Refuel,
                TutorialController.TutorialModeSettings.AllowRefuel),
            SpaceHint(c, null, TutorialController.EndCondition.FuelChanged, TutorialController.GameButton.RefuelPlus),
            SpaceHint(c, "spaceTutorialQuestTab", TutorialController.EndCondition.TextPanelTabChange, TutorialController.GameButton.QuestToggle),
            SpaceHint(c, "spaceTutorialQuest", TutorialController.EndCondition.TextQuestFinished, TutorialController.GameButton.StartQuest)
        };
    }

    /// <summary>
    /// A null phrase leaves hintDialog null and creates no object; each hint gets its own empty
    /// list of highlighted objects.
    /// </summary>
    private static TutorialController.HintData SpaceHint(GameObject parent, string phrase, TutorialController.EndCondition end,
            TutorialController.GameButton button, TutorialController.TutorialModeSettings settings = TutorialController.TutorialModeSettings.None) {
        return new TutorialController.HintData {
            hintDialog = phrase == null ? null : HintDialog(parent, phrase), endCondition = end, enabledButton = button,
            allowedSettings = settings, highlightedGameObjects = new List<GameObject>()
        };
    }

    /// <summary>
    /// Same as SpaceHint for the quest tutorial, with forceShowAnswers in place of the allowed
    /// settings.
    /// </summary>
    private static QuestTutorialController.HintData QuestHint(GameObject parent, string phrase,
            QuestTutorialController.EndCondition end, QuestTutorialController.GameButton button, bool showAnswers = false) {
        return new QuestTutorialController.HintData {
            hintDialog = phrase == null ? null : HintDialog(parent, phrase), endCondition = end, enabledButton = button,
            highlightedGameObjects = new List<GameObject>(), forceShowAnswers = showAnswers
        };
    }

    /// <summary>A hint window: its translated text and the button that closes it.</summary>
    private static GameObject HintDialog(GameObject parent, string phrase) {
        // The window is inactive and named after its phrase key, so its text is translated once,
        // when the hint is built.
        var dialog = Inspector.Inactive(phrase, parent.transform);
        dialog.AddComponent<HintDialogController>();
        Inspector.Child<TextMeshProUGUI>(dialog.transform, "Text").text = global::QuestPlayer.StringExtensions.GetTranslation(phrase);
        Inspector.Child<Button>(dialog.transform, "HintOk");
        return dialog;
    }

    /// <summary>
    /// A slider with min, max and step, a bar, an optional label and Minus and Plus buttons; step
    /// defaults to 1.
    /// </summary>
    private static SliderController Slider(GameObject parent, string name, int min, int max, bool labelled, int step = 1) {
        var slider = Inspector.Child<SliderController>(parent.transform, name);
        slider.minValue = min;
        slider.maxValue = max;
        slider.step = step;
        slider.countScrollBar = Inspector.Child<Scrollbar>(slider.transform, "Bar");
        if (labelled)
            slider.selectionLabel = Inspector.Child<TextMeshProUGUI>(slider.transform, "Label");
        Button(slider.gameObject, "Minus", slider.OnDecreaseButtonClicked);
        Button(slider.gameObject, "Plus", slider.OnIncreaseButtonClicked);
        return slider;
    }

    /// <summary>
    /// The warning object starts inactive under the slider's group.
    /// </summary>
    private static void Warning(GameObject parent, SliderController slider) {
        var warning = parent.AddComponent<SliderWarningController>();
        warning.sliderController = slider;
        warning.warning = Inspector.Inactive("Warning", parent.transform);
    }

    /// <summary>
    /// The toggle's label is a TextMeshProUGUI on its own object, showing the name, for example
    /// Russian.
    /// </summary>
    private static Toggle Toggle(GameObject parent, string name) {
        var toggle = Inspector.Child<Toggle>(parent.transform, name);
        toggle.gameObject.AddComponent<TextMeshProUGUI>().text = name;
        return toggle;
    }

    /// <summary>
    /// A plain, active, componentless object used only to group children.
    /// </summary>
    private static GameObject Group(GameObject parent, string name) {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>
    /// A named child Button with one click listener; also used by the credits and main menu scenes.
    /// </summary>
    public static Button Button(GameObject parent, string name, UnityAction onClick) {
        var button = Inspector.Child<Button>(parent.transform, name);
        button.onClick.AddListener(onClick);
        return button;
    }
}
