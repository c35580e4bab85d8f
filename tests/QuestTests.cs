/*
 * Plays small quests written with the Qm builder through the real quest list and QuestPlayer
 * scene, and checks what the player sees and what the Game keeps. Each test installs its quest
 * under a name for the scope of a using block, starts it with Qm.Play and answers by button text.
 * After each step it compares the quest text, the parameter panel and the answer list. Every test
 * ends by requiring that no error or exception was logged since the quest started.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using QuestPlayer;
using Xunit;

/// <summary>
/// Jobs 4 and 5: a quest picked from the quest list is played in the QuestPlayer scene, and the
/// rules of the quest player it rests on.
/// </summary>
public class QuestTests {
    private static Game Game => Singleton<GameController>.Instance.Game;

    /// <summary>
    /// Sorts the answers so that sets can be compared without depending on the order the buttons
    /// are laid out in.
    /// </summary>
    private static List<string> Sorted(QuestRunner runner) => Qm.Answers(runner).OrderBy(a => a).ToList();

    [Fact]
    public void AQuestFromTheListIsPlayedToItsWinAndBackToTheList() {
        // Money starts at 10 and Earn adds 5, so the next text reads 15. The two days belong to
        // the Earn path and move the game date forward.
        var quest = new Qm().Param("Money", 0, 100, start: "10")
            .Location(1, LocationType.Start, "Hello <Ranger>, you have [p1]")
            .Location(2, LocationType.Ordinary, "Now [p1]")
            .Location(3, LocationType.Win, "Won")
            .Path(1, 2, "Earn", Qm.Add(1, 5)).Days(2)
            .Path(2, 3, "Leave");
        World.Start();
        using (quest.Install("Trial")) {
            var runner = Qm.Play("Trial");
            var date = Game.date;
            // <Ranger> becomes the player's name, which is Default Ranger here.
            Assert.Equal("Hello Default Ranger, you have 10", Qm.Text(runner));
            Assert.Equal("Money: 10", Qm.Params(runner));
            Assert.Equal(new[] { "Earn" }, Qm.Answers(runner));

            Qm.Answer(runner, "Earn");
            Assert.Equal("Now 15", Qm.Text(runner));
            Assert.Equal("Money: 15", Qm.Params(runner));
            Assert.Equal(date.AddDays(2), Game.date);

            Qm.Answer(runner, "Leave");
            Assert.Equal("Won", Qm.Text(runner));
            var finished = new List<QuestFinishCause>();
            Game.QuestFinished += (name, type, cause) => finished.Add(cause);
            Qm.Answer(runner, "Success!");
            Assert.Equal(new[] { QuestFinishCause.Win }, finished);
            Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneQuestList));
            Assert.Null(Game.QuestState);
            Assert.Empty(Qm.Errors);
        }
    }

    [Fact]
    public void FormulasKeepOperatorPriorityRangesAndInTo() {
        // Results are integers. 7/2 rounds 3.5 to 4 where div truncates to 3, and pct adds a
        // percentage, so 200 plus 10% is 220. Comparisons and in give 1 or 0, a one-value range
        // such as [4..4] is that value, and braces group like parentheses.
        var formulas = new Dictionary<string, string> {
            { "2+3*4", "14" }, { "2*3^2", "18" }, { "10-4-3", "3" }, { "(1+2)*3", "9" }, { "-(2+3)", "-5" },
            { "-(5)", "-5" }, { "2-(-(3))", "5" }, { "-[1..1]+3", "2" },
            { "7 div 2", "3" }, { "7 mod 3", "1" }, { "7/2", "4" }, { "200 pct 10", "220" },
            { "1+1=2", "1" }, { "3>2 and 2>3", "0" }, { "3>2 or 2>3", "1" }, { "2<>3", "1" }, { "[p1]*2", "12" },
            { "4 in 2 to 6", "1" }, { "7 in 2 to 6", "0" }, { "5 in [1..3;7..9]", "0" },
            { "5 in ([1..3] or [7..9])", "0" }, { "8 in ([1..3] or [7..9])", "1" }, { "[4..4]", "4" },
            { "7 mod (1/4)", "2000000000" }, { "(1-3)^2", "4" }, { "(1-2)^3", "-1" }, { "1+{2*3}", "7" }
        };
        // B starts at 2 from the one-value range "2 to 2". Its view puts the value in place of <>
        // and evaluates the braces, so -2+3 shows "B 1". Mix is offered because p1=6 lies in
        // [5..7] and p2=2.
        var quest = new Qm().Param("A", 0, 100, start: "6").Param("B", 0, 100, start: "2 to 2", views: (0, 100, "B {-<>+3}"))
            .Location(1, LocationType.Start, string.Join(" ", formulas.Keys.Select(f => "{" + f + "}")))
            .Location(2, LocationType.Ordinary, "[p1] [p2]")
            .Path(1, 2, "Mix", Qm.Expr(1, "[p1]^2-[p2]*4 div 3"), Qm.Expr(2, "[p1]+[p2]")).Logic("[p1] in [5..7] and [p2]=2")
            .Path(2, 2, "Again");
        World.Start();
        using (quest.Install("Formulas")) {
            var runner = Qm.Play("Formulas");
            Assert.Equal(string.Join(" ", formulas.Values), Qm.Text(runner));
            Assert.Equal("A: 6\nB 1", Qm.Params(runner));
            // Deltas are all computed before any is applied: p2 takes the old p1.
            Qm.Answer(runner, "Mix");
            // p1 becomes 6^2-2*4 div 3 = 36-(8 div 3) = 36-2 = 34, and p2 becomes the old 6 plus 2
            // = 8.
            Assert.Equal("34 8", Qm.Text(runner));
            Assert.Empty(Qm.Errors);
        }
    }

    [Fact]
    public void ParametersKeepTheirRangesViewsAndVisibility() {
        var quest = new Qm()
            .Param("Gold", 0, 50, start: "40", views: new[] { (0, 0, "Broke"), (1, 49, "Gold: <>"), (50, 50, "Gold full") })
            .Param("Luck", 0, 100, start: "10")
            .Param("Secret", 0, 9, showIfZero: false)
            .Location(1, LocationType.Start, "Start")
            .Location(2, LocationType.Ordinary, "Next")
            .Path(1, 2, "Go", Qm.Add(1, 30), Qm.Percent(2, 25), Qm.Add(3, 1))
            .Path(2, 2, "Spend", Qm.Set(1, -5), Qm.Add(3, 1, ViewChange.HideParameter));
        World.Start();
        using (quest.Install("Params")) {
            var runner = Qm.Play("Params");
            Assert.Equal("Gold: 40\nLuck: 10", Qm.Params(runner));
            // Gold goes from 40 to 70 and is clamped to its max of 50, so the "Gold full" view
            // shows. Luck gains 25% of 10, which is 2.5, and shows 13. Secret reaches 1 and
            // appears, since it is hidden only at zero.
            Qm.Answer(runner, "Go");
            Assert.Equal("Gold full\nLuck: 13\nSecret: 1", Qm.Params(runner));
            // Spend sets Gold to -5, which is clamped to 0 and shown as Broke. Secret rises to 2,
            // but the delta's HideParameter removes it from the panel.
            Qm.Answer(runner, "Spend");
            Assert.Equal("Broke\nLuck: 13", Qm.Params(runner));
            Assert.Empty(Qm.Errors);
        }
    }

    [Fact]
    public void GatesLogicAndPassLimitsChooseTheAnswers() {
        // Key starts at 0. Mod with not=true opens Even while Key is not divisible by 2, that is,
        // at odd values, and Odd opens only at Key=1. Take key may be used twice, and Room may be
        // visited once.
        var quest = new Qm().Param("Key", 0, 10)
            .Location(1, LocationType.Start, "Hall")
            .Location(2, LocationType.Ordinary, "Room").Passes(1)
            .Location(3, LocationType.Win, "Out")
            .Path(1, 1, "Take key", Qm.Add(1, 1)).Passes(2)
            .Path(1, 3, "Open door").Gates(Qm.Between(1, 2, 10))
            .Path(1, 1, "Odd").Gates(Qm.In(1, false, 1))
            .Path(1, 1, "Even").Gates(Qm.Mod(1, true, 2))
            .Path(1, 2, "Peek")
            .Path(1, 3, "Fly").Logic("[p1]>5").AlwaysShow()
            .Path(2, 1, "Back");
        World.Start();
        using (quest.Install("Gates")) {
            var runner = Qm.Play("Gates");
            // At Key=0 only the ungated paths show; Fly's logic fails, but AlwaysShow keeps it
            // listed.
            Assert.Equal(new[] { "Fly", "Peek", "Take key" }, Sorted(runner));
            // Clicking Fly leaves the player in the Hall, so a shown but closed path is not taken.
            Qm.Answer(runner, "Fly");
            Assert.Equal("Hall", Qm.Text(runner));

            Qm.Answer(runner, "Take key");
            Assert.Equal(new[] { "Even", "Fly", "Odd", "Peek", "Take key" }, Sorted(runner));
            Qm.Answer(runner, "Peek");
            Qm.Answer(runner, "Back");
            // After one visit to Room, Peek is gone because that location has no passes left.
            Assert.Equal(new[] { "Even", "Fly", "Odd", "Take key" }, Sorted(runner));

            Qm.Answer(runner, "Take key");
            // At Key=2, Take key has used both of its passes, Open door's 2..10 gate opens, and
            // Odd and Even close.
            Assert.Equal(new[] { "Fly", "Open door" }, Sorted(runner));
            Assert.Empty(Qm.Errors);
        }
    }

    [Fact]
    public void GatesOnUnknownParametersPassAndZeroProbabilityTwinsAreDropped() {
        // The gate on parameter 9, which this quest does not have, does not block Open. Both
        // identical Ghost paths with probability 0 are left out.
        var quest = new Qm().Param("Key", 0, 10)
            .Location(1, LocationType.Start, "Hall")
            .Location(2, LocationType.Win, "Out")
            .Path(1, 2, "Open").Gates(Qm.Between(9, 0, 5))
            .Path(1, 2, "Ghost").Probability(0)
            .Path(1, 2, "Ghost").Probability(0);
        World.Start();
        using (quest.Install("Odd gates")) {
            var runner = Qm.Play("Odd gates");
            Assert.Equal(new[] { "Open" }, Qm.Answers(runner));
            Assert.Empty(Qm.Errors);
        }
    }

    [Fact]
    public void TextShownBeforeAContinueIsSaved() {
        var quest = new Qm().Param("Debt", 0, 5, critical: EventType.Failure, criticalText: "Jailed")
            .Location(1, LocationType.Start, "Hall")
            .Location(2, LocationType.Ordinary, "Room")
            .Location(3, LocationType.Win, "Out")
            .Path(1, 2, "Go")
            .Path(2, 3, "").End("Later")
            .Path(1, 1, "Borrow", Qm.Add(1, 5)).End("You borrow");
        World.Start();
        using (quest.Install("Saved")) {
            var runner = Qm.Play("Saved");
            Qm.Answer(runner, "Go");
            // Room's only path has an empty answer, so a Continue button appears, and
            // QuestState.text keeps Room's text until that button is clicked. The path's End text
            // follows, before the win location.
            Assert.Equal("Room", Game.QuestState.text);
            Qm.Answer(runner, "Continue");
            Assert.Equal("Later", Game.QuestState.text);
            Qm.Answer(runner, "Continue");
            Qm.Answer(runner, "Success!");
            Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneQuestList));

            runner = Qm.Play("Saved");
            Qm.Answer(runner, "Borrow");
            Assert.Equal("You borrow", Game.QuestState.text);
            Qm.Answer(runner, "Continue");
            // Borrow fills Debt to its max of 5. Its End text comes first, then the parameter's
            // critical text Jailed, with Failure as the only answer.
            Assert.Equal("Jailed", Game.QuestState.text);
            Assert.Equal(new[] { "Failure" }, Qm.Answers(runner));
            Assert.Empty(Qm.Errors);
        }
    }

    [Fact]
    public void TextsSubstituteValuesDescriptionsDateAndTags() {
        // Ore is 7, so [d1] prints the matching view, few, [d1:25] gives plenty, the view covering
        // 25, and {[p1]+1} gives 8.
        var quest = new Qm().Param("Ore", 0, 100, start: "7", views: new[] { (0, 9, "few"), (10, 100, "plenty") })
            .Location(1, LocationType.Start, "<Ranger>: [p1] {[p1]+1} [d1] [d1:25] <Date> <clr>x<clrEnd> a<br>b <format=right,4>ab</format>")
            .Location(2, LocationType.Ordinary, "First").Texts("Second")
            .Path(1, 2, "Look [p1]").End("You see [p1] ore")
            .Path(2, 2, "Again");
        World.Start();
        using (quest.Install("Texts")) {
            var runner = Qm.Play("Texts");
            var date = Game.date;
            var month = CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(date.Month);
            // <Date> shows the day, the invariant month name and the year. The colour tags vanish,
            // <br> becomes a newline, and <format=right,4> pads ab to a width of 4.
            Assert.Equal($"Default Ranger: 7 8 few plenty {date.Day} {month} {date.Year} x a\nb   ab", Qm.Text(runner));
            Assert.Equal("few", Qm.Params(runner));
            Assert.Equal(new[] { "Look 7" }, Qm.Answers(runner));

            Qm.Answer(runner, "Look");
            Assert.Equal("You see 7 ore", Qm.Text(runner));
            Qm.Answer(runner, "Continue");
            // Location 2's descriptions come in turn: First on the first visit and Second on the
            // next.
            Assert.Equal("First", Qm.Text(runner));
            Qm.Answer(runner, "Again");
            Assert.Equal("Second", Qm.Text(runner));
            Assert.Empty(Qm.Errors);
        }
    }

    [Fact]
    public void CriticalValuesAndEndLocationsFinishTheQuest() {
        // Health ends the quest in death at its min of 0, Fame wins at its max of 10, and Debt
        // fails at its max of 5, while Mood's Normal critical ends nothing. Borrow's delta carries
        // its own critical text, Caught, which is shown instead of Jailed.
        var quest = new Qm()
            .Param("Health", 0, 10, start: "3", critical: EventType.PlayerDeath, atMin: true, criticalText: "You died")
            .Param("Fame", 0, 10, critical: EventType.Success, criticalText: "Famous at [p2]")
            .Param("Debt", 0, 5, critical: EventType.Failure, criticalText: "Jailed")
            .Param("Mood", 0, 5, critical: EventType.Normal)
            .Location(1, LocationType.Start, "Road")
            .Location(2, LocationType.Fail, "Lost")
            .Location(3, LocationType.Death, "Fell")
            .Location(4, LocationType.Win, null)
            .Path(1, 1, "Cheer", Qm.Add(4, 5))
            .Path(1, 1, "Borrow", Qm.Add(3, 5, critical: "Caught"))
            .Path(1, 1, "Sing", Qm.Add(2, 10))
            .Path(1, 2, "Give up")
            .Path(1, 4, "Slip away")
            .Path(1, 1, "Duel", Qm.Add(2, 10), Qm.Add(1, -3))
            .Path(1, 3, "Jump");
        World.Start();
        using (quest.Install("Ends")) {
            // Each run starts from the list again, since the previous run ended there.
            void Play(string answer, string text, string end) {
                var runner = Qm.Play("Ends");
                Qm.Answer(runner, answer);
                Assert.Equal(text, Qm.Text(runner));
                Assert.Equal(new[] { end }, Qm.Answers(runner));
                Qm.Answer(runner, end);
            }

            var first = Qm.Play("Ends");
            var finished = new List<QuestFinishCause>();
            Game.QuestFinished += (name, type, cause) => finished.Add(cause);
            Qm.Answer(first, "Cheer");
            // Mood has reached its max of 5, but the quest goes on at Road.
            Assert.Equal("Road", Qm.Text(first));
            // The win location has no text, so Slip away returns to the list without a final
            // answer being clicked.
            Qm.Answer(first, "Slip away");
            Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneQuestList));

            Play("Borrow", "Caught", "Failure");
            Play("Sing", "Famous at 10", "Success!");
            Play("Give up", "Lost", "Failure");
            Assert.Equal(new[] { QuestFinishCause.Win, QuestFinishCause.Lose, QuestFinishCause.Win, QuestFinishCause.Lose }, finished);
            // Duel raises Fame to 10 and drops Health from 3 to 0 at once. The death takes
            // precedence and ends the whole game, not only the quest.
            Play("Duel", "You died", "Death");
            Assert.Equal(QuestFinishCause.Death, finished.Last());
            Assert.True(Game.gameFinished);
            Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneIntroAndFinal));
            Assert.Equal(FinalSceneController.SceneState.Death, FinalSceneController.sceneState);
            Assert.Empty(Qm.Errors);
        }
    }

    [Fact]
    public void RestartStartsAgainAndExitLosesExceptInPrison() {
        // Up may be taken once and raises Step from 1 to 2.
        var quest = new Qm().Param("Step", 0, 10, start: "1")
            .Location(1, LocationType.Start, "Bottom")
            .Location(2, LocationType.Ordinary, "Top")
            .Path(1, 2, "Up", Qm.Add(1, 1)).Passes(1)
            .Path(1, 1, "Stay")
            .Path(2, 1, "Down");
        World.Start();
        using (quest.Install("Stairs"))
        using (quest.Install("Prison")) {
            var runner = Qm.Play("Stairs");
            Qm.Answer(runner, "Up");
            Qm.Answer(runner, "Down");
            // Up's single pass is used, so only Stay is left.
            Assert.Equal(new[] { "Stay" }, Qm.Answers(runner));
            Qm.Click("Restart");
            Assert.Equal("Bottom", Qm.Text(runner));
            // Restart resets the parameters to their start values and resets the pass counts, so
            // Up is offered again.
            Assert.Equal("Step: 1", Qm.Params(runner));
            Assert.Equal(new[] { "Stay", "Up" }, Sorted(runner));

            var finished = new List<QuestFinishCause>();
            Game.QuestFinished += (name, type, cause) => finished.Add(cause);
            Qm.Click("ExitQuest");
            Assert.Equal(new[] { QuestFinishCause.Lose }, finished);
            Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneQuestList));

            // The same bytes are installed as Prison, so the name alone makes the game refuse the
            // exit with a dialog and stay in the quest.
            Qm.Play("Prison");
            Qm.Click("ExitQuest");
            UnityEngine.EngineLoop.Step();
            Assert.Equal("prisonExitNotAvailable".GetTranslation(), Singleton<DialogBoxController>.Instance.messageText.text);
            Assert.Equal(SceneLoader.SceneQuestPlayer, World.Scene);
            Assert.Equal("Prison", Game.QuestState.questName);
            Assert.Empty(Qm.Errors);
        }
    }

    [Fact]
    public void TheImageShownIsTheLastOneAskedForEvenWhenItWasCached() {
        // Playing a quest brings up the scene that holds QuestImageProvider.
        World.Start();
        Qm.Play("AmberOrchard");
        var provider = Singleton<QuestImageProvider>.Instance;
        UnityEngine.Texture2D shown = null;
        // The two images differ only in width, 10 and 20, which is how the shown one is told
        // apart.
        UnityEngine.Resources.Add("QuestImages/first", new UnityEngine.TextAsset(Png(10), "first"));
        UnityEngine.Resources.Add("QuestImages/second", new UnityEngine.TextAsset(Png(20), "second"));
        provider.LoadImage("first", t => shown = t);
        UnityEngine.EngineLoop.Step();
        provider.LoadImage("second", t => shown = t);
        // first was loaded in the previous step, while second has not been loaded yet. The later
        // request must win, so second finishing afterwards must not replace it.
        provider.LoadImage("first", t => shown = t);
        UnityEngine.EngineLoop.Step();
        Assert.Equal(10, shown.width);
        provider.LoadImage("first", t => shown = t);
        Assert.Equal(10, shown.width);
        Assert.Empty(Qm.Errors);
    }

    /// <summary>The signature and IHDR chunk of a PNG image that wide.</summary>
    private static byte[] Png(byte width) {
        return new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, width, 0, 0, 0, 1 };
    }
}
