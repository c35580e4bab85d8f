/*
 * Tests that a Normal game's autosave can be continued after a restart. Each test drives the game
 * through the World and EngineLoop harness: it brings a game to a known state, waits until the
 * save controller's queue is drained, restarts on the same data path and presses Load. The
 * restored game is then compared with the one that was saved, field by field. Errors and
 * exceptions logged on any thread are collected per test and must be absent at the end. A third
 * test writes broken save contents and expects the menu back with exactly one logged error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuestPlayer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static World;

/// <summary>
/// Job 3: a Normal game autosaves (encrypted) on a state change; after a restart on the same data
/// folder the main menu's Load continues it, in the Space scene or in the quest that was running.
/// </summary>
public class SaveTests : IDisposable {
    /// <summary>
    /// Filled by the threaded log callback, which may run off the main thread, so every add is done
    /// under a lock on the list.
    /// </summary>
    readonly List<string> errors = new List<string>();

    /// <summary>
    /// xUnit creates a new instance for each test, so each test subscribes its own handler here and
    /// removes it in Dispose.
    /// </summary>
    public SaveTests() { Application.logMessageReceivedThreaded += OnLog; }
    public void Dispose() { Application.logMessageReceivedThreaded -= OnLog; }

    /// <summary>
    /// Only Error and Exception entries count as failures; warnings and plain log messages are
    /// ignored.
    /// </summary>
    void OnLog(string message, string stack, LogType type) {
        if (type == LogType.Exception || type == LogType.Error)
            lock (errors) errors.Add(message + "\n" + stack);
    }

    /// <summary>
    /// The joined messages and stacks become the assertion message, so a failure shows every error
    /// that was collected.
    /// </summary>
    void NoErrors() => Assert.True(errors.Count == 0, string.Join("\n", errors));

    [Fact]
    public void AGameSavedOnAScanContinuesAfterARestart() {
        // A soldier's Russian game, the intro won: the Space scene.
        var game = World.NewGame(2, Language.Russian);
        game.GameMode = GameMode.Normal;
        // The intro quest runs first; a Russian game for ship type 2 is expected to open in the
        // quest player scene.
        Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneQuestPlayer));
        while (game.QuestState != null) {
            // Waits until the quest has ended or answers are shown; the check below keeps the loop
            // from clicking after the quest is over.
            Assert.True(World.RunUntil(() => game.QuestState == null || Answers().Count > 0));
            if (game.QuestState != null) Click(Answers()[0]);
        }
        // Both the scene name and a live controller are required, because the scene can be current
        // before its controller exists.
        Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneSpace && World.Find<SpaceSceneContoller>() != null));
        EngineLoop.Step();

        // What some travels would leave: a loan, teleports, a stimulant, base offers, a delivery, a messenger met.
        var systems = game.galaxy.sectors.SelectMany(s => s.starSystems).ToList();
        var bases = systems.SelectMany(s => s.GetBases()).ToList();
        var inventory = game.GetInventory();
        inventory.LoanBonus.value = 1000;
        inventory.LoanBonus.remainingDuration = 40;
        inventory.Teleport.count = 2;
        inventory.Add(new StimulantBonus("stimLuck", 30));
        inventory.Delivery.value = 1;
        inventory.Delivery.destinationStarSystem = systems[5];
        game.upgradeController.UpdateSpaceBaseData(game, bases.First(b => b.baseType == BaseType.ScienceBase));
        game.stimulantController.UpdateMedicalCenterData(game, bases.First(b => b.baseType == BaseType.MedicalCenter));
        game.messengers[0].visited = true;
        game.currentMessenger = game.messengers[1];
        game.lastHint = game.messengers[1].commonHints[0];
        game.lastHint.seen = true;
        // Errors from reaching the Space scene are dropped, so only the scan, the save and the
        // reload are judged.
        errors.Clear();

        // Scanning the player's system changes the game state, which is what produces the autosave
        // awaited below.
        Click("Scan");
        var panel = World.Find<ScanPanelController>();
        Click("ScanOk");
        Assert.True(World.RunUntil(() => !panel.gameObject.activeSelf));
        Assert.Equal(ScanState.Scanned, game.GetPlayerStarSystem().ScanState);
        WaitForSaves();
        // After this save a backup file exists; the quest test below expects none after its save.
        Assert.True(File.Exists(SaveController.GetAutosaveBackupName()));
        // The raw file text must not contain the plain string "Tester".
        Assert.DoesNotContain("Tester", File.ReadAllText(SaveController.GetAutosaveName()));

        // Restarting on the same data path keeps the saved files; the menu starts in English until
        // a game is loaded.
        World.Start(World.DataPath);
        Assert.Equal("English", Lean.LeanLocalization.Instance.CurrentLanguage);
        // Load is only expected to be interactable because an autosave is present.
        Assert.True(World.Find<LevelSelectionController>().loadButton.interactable);
        Click("Load");
        Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneSpace && World.Find<SpaceSceneContoller>() != null));
        var loaded = Singleton<GameController>.Instance.Game;
        Assert.NotSame(game, loaded);
        // A fresh reference-equality map is used so that shared objects are tracked by identity,
        // even for types that override Equals.
        Same(game, loaded, "game", new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
        // The loaded game's language is applied to the localization, moving it from English to
        // Russian.
        Assert.Equal("Russian", Lean.LeanLocalization.Instance.CurrentLanguage);
        Assert.Equal(game.GetHints(), loaded.GetHints());
        NoErrors();
    }

    [Fact]
    public void ARunningQuestResumesWhereItWasAfterARestart() {
        // Gold starts at 10; Enter adds 5 and takes 3 days, Dig adds 1 and can be taken once.
        // After Enter and Dig, the location text "Hall [p1]" reads "Hall 16" (10 + 5 + 1).
        var quest = new Qm().Param("Gold", 0, 100, start: "10")
            .Location(1, LocationType.Start, "Gate").Location(2, LocationType.Ordinary, "Hall [p1]").Location(3, LocationType.Win, "Won")
            .Path(1, 2, "Enter", Qm.Add(1, 5)).Days(3)
            .Path(2, 2, "Dig", Qm.Add(1, 1)).Passes(1)
            .Path(2, 3, "Leave");
        // The built quest is installed under the intro quest's name for the length of the using
        // block, so the new game starts in it.
        using (quest.Install(Game.IntroQuestName, "Quests/Story/Eng")) {
            var game = World.NewGame();
            game.GameMode = GameMode.Normal;
            Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneQuestPlayer && Answers().Count > 0));
            var runner = World.Find<QuestRunner>();
            Qm.Answer(runner, "Enter");
            Qm.Answer(runner, "Dig");
            Assert.Equal("Hall 16", Qm.Text(runner));
            WaitForSaves();
            // A save made while a quest is running leaves no backup file, unlike the scan save in
            // the first test.
            Assert.False(File.Exists(SaveController.GetAutosaveBackupName()));

            World.Start(World.DataPath);
            errors.Clear();
            Click("Load");
            // runner is reassigned inside the condition, so it refers to the QuestRunner of the
            // reloaded scene.
            Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneQuestPlayer && (runner = World.Find<QuestRunner>()) != null && runner.Answers.Count > 0));
            var loaded = Singleton<GameController>.Instance.Game;
            // Enter's three days moved the date, so an equal date shows that the day count was
            // restored too.
            Assert.Equal(game.date, loaded.date);
            Assert.Equal("Hall 16", Qm.Text(runner));
            Assert.Equal("Gold: 16", Qm.Params(runner));
            // Dig's single pass is used up, so after the reload only Leave remains.
            Assert.Equal(new[] { "Leave" }, Qm.Answers(runner));
            Qm.Answer(runner, "Leave");
            Assert.Equal("Won", Qm.Text(runner));
            NoErrors();
        }
    }

    [Fact]
    public void ASaveThatDoesNotDecryptOrReadLeadsBackToTheMainMenu() {
        World.Start();
        // Three broken saves: text that is not base64, an encrypted but truncated JSON document,
        // and encrypted JSON whose game holds nothing but a language.
        foreach (var content in new[] { "not base64!", SaveQueue.Encrypt("{\"game\": [1,"), SaveQueue.Encrypt("{\"game\": {\"language\": 0}}") }) {
            File.WriteAllText(SaveController.GetAutosaveName(), content);
            World.Start(World.DataPath);
            errors.Clear();
            var menu = World.Find<LevelSelectionController>();
            Click("Load");
            // Waits for a new menu instance, meaning the selection scene was loaded again rather
            // than left as it was.
            Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneSelection && World.Find<LevelSelectionController>() != menu));
            Assert.Null(Singleton<GameController>.Instance.Game);
            // Each broken save must log exactly one error and leave no game loaded.
            Assert.Single(errors);
        }
    }

    static void WaitForSaves() {
        var saves = Singleton<SaveController>.Instance;
        // Both conditions are needed: an empty queue alone can still mean a save that was already
        // taken is being written.
        Assert.True(World.RunUntil(() => saves.GetQueueLength() == 0 && !saves.IsSaving()));
    }

    /// <summary>
    /// Every field of a (with its private ones) equals b's, lists and dictionaries in order, with the
    /// same concrete types and the same objects shared where a shares them.
    /// </summary>
    static void Same(object a, object b, string path, Dictionary<object, object> seen) {
        // Unity objects and delegates are skipped, whether they sit on a or on b.
        if (a is UnityEngine.Object || a is Delegate || b is Delegate) return;
        // Null only matches null; the message shows both values.
        if (a == null || b == null) { Assert.True(a == b, path + ": " + a + " vs " + b); return; }
        var type = a.GetType();
        Assert.True(type == b.GetType(), path + ": " + type + " vs " + b.GetType());
        // Primitives, enums, strings and DateTime are leaves compared with Equals, and they are
        // not entered into seen.
        if (type.IsPrimitive || type.IsEnum || a is string || a is DateTime) { Assert.True(a.Equals(b), path + ": " + a + " vs " + b); return; }
        // Reference objects are recorded as a→b. Meeting a again must give the same b, which
        // checks sharing and also ends cycles. Value types are never recorded.
        if (!type.IsValueType) {
            if (seen.TryGetValue(a, out var was)) { Assert.True(was == b, path + ": not the object met before"); return; }
            seen[a] = b;
        }
        // Dictionaries are compared as a key list and then a value list, in enumeration order, so
        // the same entries in a different order fail.
        if (a is IDictionary da) {
            Same(da.Keys.Cast<object>().ToList(), ((IDictionary)b).Keys.Cast<object>().ToList(), path + ".Keys", seen);
            Same(da.Values.Cast<object>().ToList(), ((IDictionary)b).Values.Cast<object>().ToList(), path + ".Values", seen);
        } else if (a is IList la) {
            var lb = (IList)b;
            Assert.True(la.Count == lb.Count, path + ".Count " + la.Count + " vs " + lb.Count);
            for (var i = 0; i < la.Count; i++) Same(la[i], lb[i], path + "[" + i + "]", seen);
        } else {
            // Walks the type and each of its base classes with DeclaredOnly, so the private fields
            // of bases are compared once each.
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public |
                                              System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                    Same(f.GetValue(a), f.GetValue(b), path + "." + f.Name, seen);
        }
    }

    /// <summary>
    /// Only answer buttons whose game objects are active count; with no runner or an inactive list
    /// the result is empty.
    /// </summary>
    static List<Button> Answers() {
        var list = World.Find<QuestRunner>()?.answerList;
        if (list == null || !list.isActiveAndEnabled) return new List<Button>();
        return list.GetComponentsInChildren<Button>().Where(b => b.gameObject.activeSelf).ToList();
    }

}
