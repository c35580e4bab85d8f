/*
 * Drives the menus, settings, credits, calculator, music player, in-game menu, tutorial and small
 * widgets through the loaded scenes, as a player would. Clicks go through the Click helpers, which
 * send a pointer click to a named Selectable and then step five frames. Keys go through Key, which
 * presses the key and steps two frames. Watch collects every logged exception from any thread, and
 * Dispose fails the test if one was logged, so an error in a frame callback counts even though it
 * never throws into the test. Restarts with World.Start(World.DataPath) check what each feature
 * kept in its saved data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CodeStage.AdvancedFPSCounter;
using Lean;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Settings, music, credits, calculator, tutorials, menus and Escape, as the scenes join them.</summary>
public class AroundTests : IDisposable {
    /// <summary>
    /// Filled by Watch, possibly from other threads, and checked in Dispose.
    /// </summary>
    readonly List<string> exceptions = new List<string>();

    /// <summary>
    /// xUnit makes a new instance for each test, so each test subscribes once here and unsubscribes
    /// once in Dispose.
    /// </summary>
    public AroundTests() {
        Application.logMessageReceivedThreaded += Watch;
    }

    /// <summary>A job that logs an exception is broken.</summary>
    public void Dispose() {
        // The handler is removed before asserting, so a failing assert cannot leave it attached
        // for later tests.
        Application.logMessageReceivedThreaded -= Watch;
        Assert.Empty(exceptions);
    }

    void Watch(string message, string stackTrace, LogType type) {
        if (type == LogType.Exception)
            exceptions.Add(message + "\n" + stackTrace);
    }

    [Fact]
    public void SettingsChangedInThePanelStayAfterARestart() {
        World.Start();
        Click(World.Find<LevelSelectionController>(), "Settings");
        var settings = World.Find<SettingsPanelController>();
        Assert.True(settings.settingPanelGameObject.activeSelf);
        // Three Minus clicks take sound from 10 to 7, so each click is one step. The four Minus
        // clicks on music leave it at 6, read back after the restart as 0.6.
        Click(settings.musicVolumeController, "Minus", 4);
        Click(settings.soundVolumeController, "Minus", 3);
        Assert.Equal("Volume: 7", settings.soundVolumeController.selectionLabel.text);
        // One Plus moves the font to Large, which the restart reads back as 45 for space font
        // index 0.
        Click(settings.fontSizeController, "Plus");
        Assert.Equal("Large", settings.fontSizeLabel.text);
        Click(settings.uiScaleController, "Plus");
        Assert.True(settings.uiScalePanelGameObject.GetComponent<SliderWarningController>().warning.activeSelf);
        // Two Plus clicks on the dialog scale give a dialog reference width of 4096 × 0.8 after
        // Close. The panel's own canvas ends at 4096 × 0.9.
        Click(settings.dialogScaleController, "Plus", 2);
        Assert.Equal(AFPSCounterOperationMode.Disabled, AFPSCounter.Instance.OperationMode);
        Click(settings, "ShowFps");
        Assert.Equal(AFPSCounterOperationMode.Normal, AFPSCounter.Instance.OperationMode);
        // The first switch to Russian shows a dialog. Once it is dismissed, switching away and
        // back shows none.
        Click(settings, "Russian");
        Assert.Equal("Russian", LeanLocalization.Instance.CurrentLanguage);
        Assert.True(Singleton<DialogBoxController>.Instance.IsVisible());
        Singleton<DialogBoxController>.Instance.OnOkButtonClicked();
        Click(settings, "English");
        Click(settings, "Russian");
        Assert.False(Singleton<DialogBoxController>.Instance.IsVisible());
        Click(settings, "Close");
        Assert.False(settings.settingPanelGameObject.activeSelf);
        // The one-unit tolerance absorbs float rounding, since 4096 × 0.9 is 3686.4.
        Assert.Equal(4096 * 0.9f, settings.GetComponent<CanvasScaler>().referenceResolution.x, 1);
        Assert.Equal(4096 * 0.8f, DialogScalerWidth(), 1);

        // Restarts from the same data path, so every value below comes from what the panel saved.
        World.Start(World.DataPath);
        Assert.Equal(0.6f, Singleton<MusicPlayer>.Instance.GetVolume(), 3);
        Assert.Equal(0.7f, Singleton<SoundManager>.Instance.GetVolume(), 3);
        Assert.Equal(45, Prefs.GetSpaceFontSize(0));
        Assert.Equal(60, Prefs.GetUiScale());
        Assert.Equal("Russian", LeanLocalization.Instance.CurrentLanguage);
        Assert.True(World.Find<SettingsPanelController>().russianToggle.isOn);
        Assert.Equal(4096 * 0.8f, DialogScalerWidth(), 1);
        Assert.Equal(AFPSCounterOperationMode.Normal, AFPSCounter.Instance.OperationMode);
        // ShowFps toggles, so clicking it again after the restart turns the counter off.
        Click(World.Find<LevelSelectionController>(), "Settings");
        Click(World.Find<SettingsPanelController>(), "ShowFps");
        Assert.Equal(AFPSCounterOperationMode.Disabled, AFPSCounter.Instance.OperationMode);
    }

    static float DialogScalerWidth() {
        return Singleton<DialogBoxController>.Instance.GetComponent<CanvasScaler>().referenceResolution.x;
    }

    [Fact]
    public void CreditsListTheTranslatedNamesAndGoBackToTheMenu() {
        World.Start();
        Click(World.Find<LevelSelectionController>(), "Credits");
        Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneCredits));
        // A condition that is never true makes RunUntil simply step 20 frames, giving the scene's
        // music time to start.
        World.RunUntil(() => false, 20);
        var music = World.Find<SceneMusicPlayer>();
        // The credits play the intro clip on source 1 while source 0 stays silent.
        Assert.True(music.sceneAudioSource1.isPlaying && music.sceneAudioSource1.clip == music.introSceneAudioClip);
        Assert.False(music.sceneAudioSource0.isPlaying);
        var credits = World.Find<CreditsSceneController>();
        var lines = credits.contentParent.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Select(t => t.text);
        Assert.Equal(new[] { "Game", "The development team", "Thanks", "Everyone who played" }, lines);
        // With only the ship in flight left, it flies again.
        credits.shipSprites.RemoveAll(s => !s.GetComponentInChildren<SpriteRenderer>().enabled);
        World.RunUntil(() => false, 3);
        Assert.True(credits.shipSprites.Single().GetComponentInChildren<SpriteRenderer>().enabled);
        Click(credits, "Back");
        Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneSelection));
    }

    [Fact]
    public void EscapeClosesTheTopPanelFirstAndQuittingAsksFirst() {
        World.Start();
        var dialog = Singleton<DialogBoxController>.Instance;
        Click(World.Find<LevelSelectionController>(), "Exit");
        Assert.True(dialog.IsVisible());
        // With the Exit dialog open, Escape closes it without quitting. With the settings panel
        // open, it closes the panel.
        Escape();
        Assert.False(dialog.IsVisible());
        Assert.False(Application.QuitRequested);
        Click(World.Find<LevelSelectionController>(), "Settings");
        Escape();
        Assert.False(World.Find<SettingsPanelController>().settingPanelGameObject.activeSelf);
        Assert.False(Application.QuitRequested);
        Click(World.Find<LevelSelectionController>(), "Exit");
        dialog.OnOkButtonClicked();
        Assert.True(Application.QuitRequested);
        // The flag is cleared so the next assert shows a bare Escape requesting a quit on its own.
        Application.QuitRequested = false;
        Escape();
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void ALinkDialogLeavesNoLinkButtonInTheNextDialog() {
        World.Start();
        var dialog = Singleton<DialogBoxController>.Instance;
        dialog.ShowUrlButton("See the page", "https://example.org/");
        // ForceClose after a link dialog must not carry the link button over into the next OK
        // dialog.
        dialog.ForceClose();
        dialog.ShowOkState("Done");
        Assert.False(dialog.urlButton.gameObject.activeSelf);
        Assert.True(dialog.centralButton.gameObject.activeSelf);
    }

    [Fact]
    public void WidgetsKeepToTheirRects() {
        World.Start();
        // Content 3000 wide on a canvas 1920 wide drags from 0 to -1080.
        var root = Inspector.Inactive("Drag");
        var canvas = root.AddComponent<Canvas>();
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1920, 1080);
        var content = Inspector.Child<RectTransform>(root.transform, "Content");
        content.sizeDelta = new Vector2(3000, 1080);
        content.anchoredPosition = Vector2.zero;
        var drag = root.AddComponent<HorizontalDragController>();
        drag.fullScreenCanvas = canvas;
        drag.draggableTransform = content;
        root.SetActive(true);
        // The delta is scaled by Screen.height / 1080, so one drag moves the content 500 canvas
        // units. Three drags would reach -1500 but stop at -1080, which is 1920 − 3000.
        var pointer = new PointerEventData(EventSystem.current) { delta = new Vector2(-500 * Screen.height / 1080f, 0) };
        drag.OnDrag(pointer);
        Assert.Equal(-500, content.anchoredPosition.x, 1);
        drag.OnDrag(pointer);
        drag.OnDrag(pointer);
        Assert.Equal(-1080, content.anchoredPosition.x, 1);

        // A graphic that takes clicks only on its exception image, where that image is.
        var exception = new GameObject("Exception").AddComponent<Image>();
        var filter = root.AddComponent<GraphicsIgnoreRaycast>();
        filter.exceptions = new List<Image> { exception };
        // The exception image's own position passes the filter, and a point 500 units to the right
        // fails.
        var at = (Vector2)exception.transform.position;
        Assert.True(filter.IsRaycastLocationValid(at, null));
        Assert.False(filter.IsRaycastLocationValid(at + new Vector2(500, 0), null));

        // A font size applied to a text before its Awake has run is no fault.
        var text = Inspector.Child<ThemeableText>(Inspector.Inactive("Inactive").transform, "Text");
        // The text sits under an inactive object, so its Awake has not run. The call passes if
        // Dispose finds no exception logged.
        text.ApplyFontSize(40);
    }

    [Fact]
    public void BackupCopiesTheAutosaveAndTheLogDumpHoldsErrorsAndLog() {
        World.Start();
        File.WriteAllText(SaveController.GetAutosaveName(), "save");
        Debug.LogError("broken thing");
        Debug.Log("usual thing");
        Click(World.Find<LevelSelectionController>(), "Settings");
        var settings = World.Find<SettingsPanelController>();
        Click(settings, "Backup");
        Click(settings, "DumpLog");
        // Backup must leave exactly one autosave_*.sav copy, and the dump exactly one
        // dumplog_*.csv.
        var backup = Directory.GetFiles(World.DataPath, "autosave_*.sav").Single();
        Assert.Equal("save", File.ReadAllText(backup));
        var dump = File.ReadAllText(Directory.GetFiles(World.DataPath, "dumplog_*.csv").Single());
        // The logged error must appear before the USUAL LOG marker, and the ordinary message must
        // be in the dump too.
        Assert.True(dump.IndexOf("broken thing") < dump.IndexOf("USUAL LOG"));
        Assert.Contains("usual thing", dump);
    }

    [Fact]
    public void QuestPlayerThemeFontSizeAndAnswersHeightStayAfterARestart() {
        World.Start();
        var runner = Qm.Play("AmberOrchard");
        // As dragging the separator sets it.
        runner.answerList.scrollRect.GetComponent<LayoutElement>().minHeight = 420;
        Click("ThemeDark");
        // Three Plus clicks bring the quest font size to 43.
        Click("FontSizePlus", 3);
        var theme = World.Find<ThemeApplier>();
        Assert.Equal(43, theme.FontSize);
        Assert.Equal("43", World.Find<SettingsController>().fontSizeLabel.text);
        Assert.Equal(Color.white, runner.questText.GetComponent<TMPro.TextMeshProUGUI>().color);

        // After the restart the dark theme, size 43 and the 420-unit answer height set above all
        // come back.
        World.Start(World.DataPath);
        runner = Qm.Play("AmberOrchard");
        theme = World.Find<ThemeApplier>();
        Assert.Equal(ThemeStyle.Dark, theme.CurrentTheme.style);
        Assert.Equal(43, theme.FontSize);
        Assert.Equal(420, runner.answerList.scrollRect.GetComponent<LayoutElement>().minHeight);
    }

    [Fact]
    public void CalculatorMemoryIsKeptPerQuestAndClearedForANewGame() {
        World.Start();
        Qm.Play("AmberOrchard");
        Click("CalcToggle");
        var calc = World.Find<CalculatorViewController>();
        // Return goes down and types a line feed in the same frame.
        Input.PressKey(KeyCode.Return);
        // The typed expression is echoed with spaces and its result, and one evaluation leaves two
        // children in the history list.
        Input.TypeText("12*(3+4)\n");
        EngineLoop.Step();
        Assert.Equal("12 * (3 + 4) = 84", Line(calc, 0));
        Assert.Equal(2, calc.historyListTransform.childCount);
        Click("CalcSave");
        Click("Calc7"); Click("Calc/"); Click("Calc0"); Click("CalcEquals");
        // Division by zero shows an error instead of a result, and the Save that follows adds no
        // cell.
        Assert.Equal("7 / 0 = division by zero", calc.displayText.text);
        Click("CalcSave");
        Assert.Equal(new[] { "12 * (3 + 4) = 84" }, Cells());

        Click("ExitQuest");
        // Another quest starts with empty memory, and returning to the first restores its saved
        // cell.
        Qm.Play("BrassLantern");
        Click("CalcToggle");
        Assert.Empty(Cells());
        Click("ExitQuest");
        Qm.Play("AmberOrchard");
        Click("CalcToggle");
        Assert.Equal(new[] { "12 * (3 + 4) = 84" }, Cells());
        Click(World.Find<MemoryCellView>(), "CalcRemove");
        Assert.Empty(Cells());
        Click("Calc1"); Click("Calc+"); Click("Calc1"); Click("CalcEquals"); Click("CalcSave");
        Assert.Equal(new[] { "1 + 1 = 2" }, Cells());

        var gameController = Singleton<GameController>.Instance;
        var bulkGame = gameController.Game;
        // Generating a new game swaps the Game in a later frame, so RunUntil waits for the new
        // object before the stored memory is checked.
        gameController.GenerateGame(Language.English, "Tester", 0);
        Assert.True(World.RunUntil(() => gameController.Game != bulkGame));
        var cells = new List<CalculatorMemory.MemoryCell>();
        Prefs.GetCalculatorMemoryData("AmberOrchard", out var lastIndex, cells);
        Assert.Empty(cells);
    }

    [Fact]
    public void CalculatorFollowsPrecedenceAndRejectsBadExpressions() {
        // The expected values show that ^ binds to the right (2^3^2 = 2^9 = 512) and above unary
        // minus (-2^2 = -4). Minus and divide go left to right (10-4-3 = 3, 8/4/2 = 1), and a
        // minus after an operator is a sign (2*-3 = -6).
        foreach (var (text, value) in new[] { ("2+3*4", 14.0), ("(2+3)*4", 20), ("2^3^2", 512), ("-2^2", -4),
                     ("10-4-3", 3), ("8/4/2", 1), ("1.5*2", 3), ("2*-3", -6) })
            Assert.Equal(value, Evaluate(text));
        // Dividing by zero throws instead of giving infinity.
        Assert.Throws<DivideByZeroException>(() => Evaluate("1/(2-2)"));
        // Empty input, a dangling operator, unbalanced brackets, a double dot and a leading
        // operator all throw FormatException.
        foreach (var text in new[] { "", "2+", "(1+2", "1+2)", "1..2", "*3" })
            Assert.Throws<FormatException>(() => Evaluate(text));
        var calculator = new Calculator();
        foreach (var ch in "12+")
            calculator.AddChar(ch);
        // "12+" with the last character deleted is "12", and the added ")" makes "12)". A failed
        // Evaluate leaves that text in place.
        calculator.DeleteLastChar();
        Assert.Throws<FormatException>(() => { calculator.AddChar(')'); calculator.Evaluate(); });
        Assert.Equal("12)", calculator.GetString());
    }

    private static double Evaluate(string text) {
        var calculator = new Calculator();
        foreach (var ch in text)
            calculator.AddChar(ch);
        var result = calculator.Evaluate();
        // A successful Evaluate empties the input, unlike the failing case above.
        Assert.Equal("", calculator.GetString());
        return result;
    }

    [Fact]
    public void MusicPlaysInTheGameScenesAndFollowsItsControls() {
        World.Start();
        var player = Singleton<MusicPlayer>.Instance;
        var scene = World.Find<SceneMusicPlayer>();
        // On the menu only the scene source plays. Twenty frames into a quest the player has taken
        // over and the scene source has stopped.
        Assert.True(scene.sceneAudioSource0.isPlaying);
        Assert.False(player.IsPlaying);
        Qm.Play("AmberOrchard");
        World.RunUntil(() => false, 20);
        Assert.True(player.IsPlaying);
        Assert.False(scene.sceneAudioSource0.isPlaying);

        Click("MusicToggle");
        var view = World.Find<MusicControlView>();
        Assert.Equal("Track 1 03:00", view.trackNameText.text + " " + view.trackLenghtText.text);
        Click("MusicNext");
        Assert.Equal("Track 2 02:30", view.trackNameText.text + " " + view.trackLenghtText.text);
        Click("MusicPause");
        Assert.False(player.IsPlaying);
        Assert.True(view.playButton.activeSelf);
        Click("MusicPlay");
        // Half of Track 2's 02:30 (150 seconds) is 75 seconds, shown as 01:15 once a few frames
        // have run.
        view.trackPositionSlider.value = 0.5f;
        World.RunUntil(() => false, 5);
        Assert.Equal("01:15", view.trackPositionText.text);
        Click("MusicPrev");
        Assert.Equal("Track 1", view.trackNameText.text);
        Click("MusicStop");
        Assert.False(player.IsPlaying);
        // After Stop the player stays silent over later frames and does not move on to another
        // track.
        World.RunUntil(() => false, 5);
        Assert.False(player.IsPlaying);
    }

    [Fact]
    public void InGameMenuLeavesForTheMainMenuOnlyWhenConfirmed() {
        World.Start();
        Qm.Play("AmberOrchard");
        var menu = Singleton<InGameMenuController>.Instance;
        Escape();
        Assert.True(menu.IsVisible);
        Click("MainMenu");
        // Cancel keeps the quest scene, even after 80 frames. OK loads the selection scene and
        // hides the menu.
        Singleton<DialogBoxController>.Instance.OnCancelButtonClicked();
        World.RunUntil(() => false, 80);
        Assert.Equal(SceneLoader.SceneQuestPlayer, World.Scene);
        Click("MainMenu");
        Singleton<DialogBoxController>.Instance.OnOkButtonClicked();
        Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneSelection));
        Assert.False(menu.IsVisible);
    }

    [Fact]
    public void TrainingLeadsThroughSpaceAndItsQuestToTheEnd() {
        var game = World.NewGame();
        var finished = 0;
        // Counts the tutorial-finished event, so the end can check it fired exactly once.
        game.PlayerFinishedTutorial += () => finished++;
        game.GameMode = GameMode.Tutorial;
        Singleton<SceneLoader>.Instance.LoadLevel(SceneLoader.SceneSpace);
        Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneSpace && World.Find<TutorialController>() != null));
        var menu = Singleton<InGameMenuController>.Instance;
        // In training, Escape opens the in-game menu and a second Escape closes it.
        Escape();
        Assert.True(menu.IsVisible);
        Escape();
        Assert.False(menu.IsVisible);
        var system = game.gameModeTutorial.tutorialQuestSystem;
        // These clicks, the key press and the map taps run the space part of the training up to
        // the jump. RunUntil then waits for the next answers to appear.
        Click("HintOk");
        Click("Docking0");
        AnswerAll();
        Key(KeyCode.M);
        Tap(system, 1);
        Tap(system, 0);
        Tap(system, 0);
        Click("Jump");
        Assert.True(World.RunUntil(() => Answers().Length > 0));
        AnswerAll();
        Click("Refuel");
        Click("FuelOk");
        Click("QuestTab");
        Click("StartQuest");
        Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneQuestPlayer && Answers().Length > 0));

        Click("ExitQuest");
        // Leaving the quest during training is refused with the translated message.
        Assert.Equal(QuestPlayer.StringExtensions.GetTranslation("tutorialExitNotAvailable"), Singleton<DialogBoxController>.Instance.messageText.text);
        Singleton<DialogBoxController>.Instance.OnOkButtonClicked();
        // The calculator hint, as one that also keeps the answers locked.
        var questTutorial = World.Find<QuestTutorialController>();
        // The hint is copied, changed and written back, so the change reaches the stored element
        // whether or not it is a value type.
        var hint = questTutorial.hints[2];
        hint.allowedSettings = QuestTutorialController.TutorialModeSettings.DontAllowAnswer;
        questTutorial.hints[2] = hint;
        Click("HintOk");
        Click(Answers()[0], null);
        // With this hint active, clicking an answer leaves the answers non-interactable.
        Assert.False(World.Find<QuestButtonStateController>().answers.interactable);
        Click("CalcToggle");
        Input.TypeText("6*7\n");
        EngineLoop.Step();
        Click("CalcSave");
        Click("FullScreenButton");
        Click("HintOk");
        // Nothing has fired before the last answers. After them the event fires once, the mode
        // returns to Normal and the intro quest starts.
        Assert.Equal(0, finished);
        AnswerAll();
        Assert.True(World.RunUntil(() => finished == 1));
        Assert.Equal(GameMode.Normal, game.GameMode);
        Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneQuestPlayer));
        Assert.Equal(Game.IntroQuestName, game.QuestState.questName);
    }

    static Button[] Answers() {
        var runner = World.Find<QuestPlayer.QuestRunner>();
        // Returns an empty array while no runner exists, so RunUntil can poll this before the
        // quest scene is loaded.
        return runner == null ? new Button[0] : runner.answerList.GetComponentsInChildren<Button>();
    }

    static void AnswerAll() {
        // Queries afresh after each click, because an answer click can replace the buttons. The
        // loop ends once a step shows none.
        while (Answers().Length > 0)
            Click(Answers()[0], null);
    }

    static void Key(KeyCode key) {
        Input.PressKey(key);
        EngineLoop.Step(2);
    }

    /// <summary>A tap (or with button 1 a right click) on the map at the star's place on the screen.</summary>
    static void Tap(StarSystem system, int button) {
        var camera = World.Find<CameraControl>().camera;
        // Maps the star's 0 to 1 position onto ±6.25 around the galaxy parent: (0.5, 0.5) gives
        // (0, 0) and (1, 0) gives (6.25, -6.25).
        var star = World.Find<GalaxyRenderer>().parentTransform.TransformPoint(new Vector2((system.position.x - 0.5f) * 12.5f, (system.position.y - 0.5f) * 12.5f));
        Input.mousePosition = camera.WorldToScreenPoint(star);
        Input.PressMouseButton(button);
        EngineLoop.Step(2);
    }

    private static string Line(CalculatorViewController calc, int index) {
        return calc.historyListTransform.GetChild(index).GetComponent<TMPro.TextMeshProUGUI>().text;
    }

    private static string[] Cells() {
        return UnityEngine.Object.FindObjectsOfType<MemoryCellView>().Select(c => c.text.text).ToArray();
    }

    private static void Click(string name, int times = 1) {
        // Single throws unless exactly one active Selectable has the name, so names used this way
        // must be unique among active objects.
        Click(UnityEngine.Object.FindObjectsOfType<Selectable>().Single(s => s.name == name), null, times);
    }

    private static void Escape() {
        Key(KeyCode.Escape);
    }

    private static void Click(Component root, string name, int times = 1) {
        // A null name clicks the root itself. Otherwise the first child with that name is found,
        // inactive ones included.
        var target = name == null ? root : root.GetComponentsInChildren<Selectable>(true).First(s => s.name == name);
        for (var i = 0; i < times; i++)
            ExecuteEvents.Execute(target.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        // Five frames run once, after all the clicks, so that their effects show up.
        EngineLoop.Step(5);
    }
}
