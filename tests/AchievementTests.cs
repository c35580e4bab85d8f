/*
 * Checks that game events reach Steam achievements and stats. Each test gets its game from
 * NewGame, which resets the Steam stats first so unlocks from an earlier test cannot leak in. It
 * then drives events on the Game object and reads the results back through Achieved and Stat.
 * Quest cases go through FinishQuest, which starts a standalone quest, gives it a state with no
 * parameters and finishes it with the given cause. The quest-count case seeds the global
 * completed-quest list in Prefs and restarts the world from its data path before making the game.
 */
using System.Collections.Generic;
using System.Linq;
using QuestPlayer;
using Steamworks;
using UnityEngine;
using Xunit;

public class AchievementTests {
    /// <summary>
    /// Only the out flag is read; the call's return value is ignored.
    /// </summary>
    static bool Achieved(string id) {
        SteamUserStats.GetAchievement(id, out var achieved);
        return achieved;
    }

    static int Stat(string name) {
        SteamUserStats.GetStat(name, out var value);
        return value;
    }

    static Game NewGame(int shipType = 0) {
        SteamUserStats.Reset();
        return World.NewGame(shipType);
    }

    static void FinishQuest(Game game, string name, QuestFinishCause cause) {
        game.StartStandaloneQuest(name);
        // The state carries the same name as the quest just started and an empty parameter array.
        game.UpdateQuestState(new Quest { name = name, vars = new Variables { parameters = new QuestPlayer.Expressions.Param[0] } });
        game.FinishQuest(cause);
    }

    [Fact]
    public void TheMenuButtonAsksTheGameServicesForTheAchievements() {
        World.Start();
        var logged = new List<string>();
        // The message is compared in full: the menu click must reach ShowAchievementsUI, and its
        // callback logs the error because no local user is authenticated.
        Application.LogCallback log = (message, stack, type) => logged.Add(message);
        Application.logMessageReceivedThreaded += log;
        World.Click("Achievements");
        // The handler is removed before asserting, so a failed assert does not leave it feeding
        // this list.
        Application.logMessageReceivedThreaded -= log;
        Assert.Contains("ShowAchievementsUI OnCompleted: error = The local user is not authenticated.", logged);
    }

    [Fact]
    public void FinishedTutorialAndHundredScansReportThroughSteamStats() {
        var game = NewGame();
        // Leaving Tutorial for Normal is what the game takes as finishing the tutorial.
        game.GameMode = GameMode.Tutorial;
        game.GameMode = GameMode.Normal;
        Assert.True(Achieved("ACH_TUTORIAL"));

        // 99 scans leave the stat at 99 with the achievement still locked, and the hundredth
        // unlocks it, so the threshold is exactly 100.
        for (var i = 0; i < 99; i++)
            game.ScanCurrentSystem();
        Assert.Equal(99, Stat("STAT_SYSTEMS_SCANNED"));
        Assert.False(Achieved("ACH_SCANS"));
        game.ScanCurrentSystem();
        Assert.True(Achieved("ACH_SCANS"));
    }

    [Fact]
    public void QuestCompletionsCountAcrossSessionsThroughGlobalCompletedQuests() {
        World.Start();
        var names = Resources.LoadAll<TextAsset>("Quests/Eng").Select(quest => quest.name).ToArray();
        // Seeds the list as name,count, pairs: the first 18 quests once each and the nineteenth
        // eight times.
        Prefs.SetGlobalCompletedQuests(string.Concat(names.Take(18).Select(n => n + ",1,")) + names[18] + ",8,");
        World.Start(World.DataPath);
        var game = NewGame();

        // names[18] is won (8 to 9), names[19] is lost and Tutorial is won; none of these reaches
        // a threshold.
        FinishQuest(game, names[18], QuestFinishCause.Win);
        FinishQuest(game, names[19], QuestFinishCause.Lose);
        FinishQuest(game, "Tutorial", QuestFinishCause.Win);
        Assert.False(Achieved("ACH_QUESTS_SAME") || Achieved("ACH_QUESTS_DIFF"));

        // This second win takes names[18] to 10 and unlocks ACH_QUESTS_SAME. Winning names[19]
        // then makes 20 distinct quests, since the earlier loss was not counted (its count ends at
        // 1).
        FinishQuest(game, names[18], QuestFinishCause.Win);
        Assert.True(Achieved("ACH_QUESTS_SAME"));
        Assert.False(Achieved("ACH_QUESTS_DIFF"));
        FinishQuest(game, names[19], QuestFinishCause.Win);
        Assert.True(Achieved("ACH_QUESTS_DIFF"));
        Assert.Contains(names[18] + ",10," + names[19] + ",1,", Prefs.GetGlobalCompletedQuests());
    }

    [Fact]
    public void MoneyFuelAndJumpsReportTheirAchievements() {
        var game = NewGame();
        game.Money = 1000000;
        Assert.True(Achieved("ACH_MONEY"));

        // The marathon needs five jumps and unlocks on the fifth. Fuel is still locked after 999
        // units bought and unlocks with one more.
        game.FireJumpFinished();
        game.FireJumpFinished();
        game.BuyFuel(999);
        game.FireJumpFinished();
        game.FireJumpFinished();
        Assert.False(Achieved("ACH_MARATHON"));
        game.FireJumpFinished();
        Assert.True(Achieved("ACH_MARATHON"));
        Assert.Equal(5, Stat("STAT_HYPERJUMPS"));

        Assert.False(Achieved("ACH_FUEL"));
        game.BuyFuel(1);
        Assert.True(Achieved("ACH_FUEL"));
    }

    [Fact]
    public void OnlyAWonGameReportsTheFinalAchievements() {
        // With ship type 1 and a death finish, nothing final is reported, not even money at a
        // million.
        var game = NewGame(shipType: 1);
        FinishQuest(game, "Episode00", QuestFinishCause.Death);
        game.Money = 1000000;
        Assert.False(Achieved("ACH_FINITA") || Achieved("ACH_PIRATE") || Achieved("ACH_MONEY"));

        game = NewGame(shipType: 0);
        // A win of the after-final quest with ship type 0 unlocks these four at once.
        FinishQuest(game, Game.AfterFinalQuestName, QuestFinishCause.Win);
        Assert.True(Achieved("ACH_FINITA"));
        Assert.True(Achieved("ACH_TRADER"));
        Assert.True(Achieved("ACH_NO_UPGRADE"));
        Assert.True(Achieved("ACH_FINAL_QUEST"));
    }
}
