/*
 * Drives the new-game flow through the UI as a player would, then checks the Game it produces.
 * Generate goes from the New Game scene through the typed name, the chosen class, Next and the
 * intro pages up to the tutorial offer. CheckGame compares the result with the class data, and
 * ClickDialog answers that offer or any other dialog. Type, Click and Find simulate keyboard and
 * pointer input through the event system. Errors and exceptions the engine logs go into Logged,
 * which Generate clears at its start and requires to be empty at its end.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuestPlayer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class NewGameTests {
    /// <summary>
    /// Filled from the log callback, which may run off the main thread, so additions are made under
    /// a lock on the list itself.
    /// </summary>
    private static readonly List<string> Logged = new List<string>();

    static NewGameTests() {
        Application.logMessageReceivedThreaded += (condition, stackTrace, type) => {
            if (type == LogType.Exception || type == LogType.Error)
                lock (Logged) Logged.Add(condition + "\n" + stackTrace);
        };
    }

    [Fact]
    public void NewGameGeneratesTheGalaxyForTheChosenClassThenOffersTheTutorial() {
        // A trader who declines the tutorial: the intro quest starts.
        World.Start();
        World.Find<LevelSelectionController>().OnNewGameButtonClicked();
        // The name is typed as "  Ivan  Petrov!" and CheckGame expects "Ivan Petrov" back, so the
        // leading spaces, the doubled inner space and the '!' must all be dropped before the Game
        // stores the name.
        var game = Generate("Ivan Petrov", 0);
        CheckGame(game, "Ivan Petrov", 0);
        // false clicks the right button, which here declines the tutorial offer that Generate left
        // open.
        ClickDialog(false);
        Assert.Equal(GameMode.Normal, game.GameMode);
        Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneQuestPlayer));
        Assert.Equal(Game.IntroQuestName, game.QuestState.questName);

        // A soldier over an autosave: the disclaimer first, the autosave goes, the tutorial is taken.
        var dataPath = World.DataPath;
        File.WriteAllText(SaveController.GetAutosaveName(), "save");
        World.Start(dataPath);
        World.Find<LevelSelectionController>().OnNewGameButtonClicked();
        // With an autosave present, the New Game button does not leave the selection scene. A
        // dialog comes first, and confirming it goes on to the new game and removes the autosave.
        Assert.Equal(SceneLoader.SceneSelection, World.Scene);
        ClickDialog(true);
        game = Generate("Anna", 2);
        CheckGame(game, "Anna", 2);
        Assert.False(File.Exists(SaveController.GetAutosaveName()));
        ClickDialog(true);
        Assert.Equal(GameMode.Tutorial, game.GameMode);
        Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneSpace));
    }

    [Fact]
    public void NewGameRefusesAnEmptyOrReservedName() {
        World.Start();
        World.Find<LevelSelectionController>().OnNewGameButtonClicked();
        Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneNewGame));
        var controller = World.Find<NewGameSceneController>();
        var dialog = Singleton<DialogBoxController>.Instance;
        var gameController = Singleton<GameController>.Instance;

        // The field is cleared and Next is clicked while it still has the focus.
        Click(controller.rangerNameInputField);
        controller.rangerNameInputField.text = "";
        Click(Find<Button>("Next"));
        Assert.Equal("newGameEmptyNameHint".GetTranslation(), dialog.messageText.text);
        ClickDialog(true);

        foreach (var name in new[] { "CHARGE", "Landown" }) {
            Type(controller.rangerNameInputField, name);
            Click(Find<Button>("Next"));
            Assert.Equal("newGameReservedNameHint".GetTranslation(), dialog.messageText.text);
            ClickDialog(true);
        }
        Assert.False(World.RunUntil(() => World.Scene != SceneLoader.SceneNewGame, 100));
        Assert.Null(gameController.Game);
    }

    [Fact]
    public void WithoutARewardFileEveryQuestGetsTheDefaultRewardAndTheClassesStillLoad() {
        World.Start();
        // The fields are assigned while the object is inactive, and only then is it activated, so
        // whatever the controller does on activation already sees them. No reward text asset is
        // assigned, so every quest gets defaultQuestReward.
        var root = Inspector.Inactive("Rewards");
        var controller = root.AddComponent<GameController>().Set("engineLevels", new GameController.EngineLevel[4]);
        controller.stimulantsTextAsset = Inspector.Text("Data/Stimulants");
        controller.classesTextAsset = Inspector.Text("Data/Classes");
        root.SetActive(true);
        Assert.Equal(controller.defaultQuestReward, controller.GetInitialQuestReward("AnyQuest"));
        Assert.NotEmpty(controller.GetStimulantsData());
        Assert.NotNull(controller.GetCharacterClassData(0));
        // Destroy is deferred by the engine, so a step is run to have the object gone before the
        // next test.
        Object.Destroy(root);
        EngineLoop.Step();
    }

    /// <summary>
    /// From the main menu on: types the name, picks the class, clicks Next, pages the intro up to
    /// the tutorial offer, with no exception or error logged on the way.
    /// </summary>
    private static Game Generate(string rangerName, int shipType) {
        Logged.Clear();
        Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneNewGame));
        // One more step after the scene switch, so the new scene's objects are in place before
        // they are looked up.
        EngineLoop.Step();
        var controller = World.Find<NewGameSceneController>();
        Type(controller.rangerNameInputField, "  " + rangerName.Replace(" ", "  ") + "!");
        Click(controller.radioGroupController.radioButtonIndicators[shipType]);
        Assert.Equal(shipType, controller.radioGroupController.SelectedIndex);
        Click(Find<Button>("Next"));

        Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneIntroAndFinal));
        var final = World.Find<FinalSceneController>();
        Assert.Equal("newGameIntro1".GetTranslation(), final.text.text);
        Click(final.nextButton);
        Assert.Equal("newGameIntro2".GetTranslation(), final.text.text);
        // Next stays disabled while the galaxy is generated. RunUntilGenerated waits for it to
        // come back, and only then does GameController hold the Game.
        Assert.False(final.nextButton.interactable);
        Assert.True(World.RunUntilGenerated(() => final.nextButton.interactable));
        var game = Singleton<GameController>.Instance.Game;
        Assert.NotNull(game);
        Click(final.nextButton);
        Assert.Equal("tutorialOffer".GetTranslation(), Singleton<DialogBoxController>.Instance.messageText.text);
        Assert.Empty(Logged);
        return game;
    }

    private static void CheckGame(Game game, string rangerName, int shipType) {
        var gameController = Singleton<GameController>.Instance;
        var classData = gameController.GetCharacterClassData(shipType);
        Assert.Equal(rangerName, game.playerName);
        Assert.Equal(GalaxyGenerator.SectorsCount, game.galaxy.sectors.Count);
        var systems = game.galaxy.sectors.SelectMany(s => s.starSystems).ToList();
        Assert.Equal(GalaxyGenerator.StarsCount, systems.Count);
        var start = game.GetPlayerStarSystem();
        Assert.Contains(start, systems);
        Assert.True(start.sector.IsVisible);
        // Starting fuel is the class's default engine power times 1.5, rounded up: power 7 gives
        // 11 and power 10 gives 15. Luck is random, so only its range is checked.
        Assert.Equal(Mathf.CeilToInt(gameController.GetEnginePower(classData.defaultEngineLevel) * 1.5f), game.Fuel);
        Assert.Equal(gameController.GetMaxHullStructure(classData.defaultHullLevel), game.Structure);
        Assert.Equal(classData.startMoney, game.Money);
        Assert.InRange(game.Luck, gameController.initialLuckMin, gameController.initialLuckMax);
        Assert.Equal(shipType, game.playerData.shipType);
    }

    private static void Type(InputField field, string text) {
        Click(field);
        // Focusing selects the whole text, so typing replaces it.
        field.text = "";
        foreach (var c in text) {
            // Each character goes through the field's own validator, as Unity does for real key
            // presses; a returned '\0' means the character is rejected and skipped.
            var added = field.onValidateInput(field.text, field.text.Length, c);
            if (added != '\0')
                field.text += added;
        }
        field.DeactivateInputField();
    }

    private static void ClickDialog(bool ok) {
        var dialog = Singleton<DialogBoxController>.Instance;
        Assert.True(dialog.dialogGameObject.activeSelf);
        // true picks the left button, or the central one when the left is hidden as in one-button
        // dialogs; false picks the right.
        Click(ok ? dialog.leftButton.isActiveAndEnabled ? dialog.leftButton : dialog.centralButton : dialog.rightButton);
    }

    private static void Click(Component target) {
        // Execute returns whether any object handled the click, so clicking something that ignores
        // clicks fails the test.
        Assert.True(ExecuteEvents.Execute(target.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler));
    }

    private static T Find<T>(string name) where T : Component {
        // Single fails when no active object, or more than one, has that name, so names such as
        // Next must be unique in the scene.
        return Object.FindObjectsOfType<T>().Single(c => c.name == name);
    }
}
