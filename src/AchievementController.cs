/*
 * Listens to events of the loaded game and of the active quest, tests each one against a fixed
 * condition, and reports matching achievements through an IAchievementService. Awake subscribes to
 * GameController.GameLoaded and restores a persisted tally of won quests. OnGameLoaded caches the
 * game, collects the star systems that carry quests and attaches the game handlers; OnGameFinished
 * runs the end-of-game checks on success, then detaches those handlers and clears the game.
 * Quest-specific checks come through UpdateQuestListener, which moves a single subscription to
 * whichever quest is current. The game reference, quest list and jump counter are reset per game,
 * while the completed-quest tally spans the session and is written back to Prefs on each counted
 * win.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Utils;

public class AchievementController : Singleton<AchievementController> {
    public GameController gameController;
    /// <summary>
    /// Its instance becomes achievementService on each game load, and all reports go through that
    /// interface field rather than through this one.
    /// </summary>
    public SteamAchievementService steamAchievementService;

    /// <summary>
    /// Null before the first load and again after OnGameFinished. Handlers read it without checks,
    /// so they rely on being attached only while it is set.
    /// </summary>
    private Game game;
    private IAchievementService achievementService;

    /// <summary>
    /// The quest whose CheckAchievements event currently holds the CheckAchievements handler. It is
    /// kept so that the handler can be removed when the quest changes.
    /// </summary>
    private QuestPlayer.Quest currentQuest;
    /// <summary>
    /// Win counts per standalone quest name, kept across games and sessions. Its entry count is the
    /// number of distinct quests ever won.
    /// </summary>
    private Dictionary<string, int> globalCompletedQuests;

    /// <summary>
    /// Rebuilt on each load. CheckAllQuestsInCurrentGameCompleted walks this list instead of the
    /// whole galaxy.
    /// </summary>
    private List<StarSystem> starSystemsWithQuests;
    /// <summary>
    /// This system is excluded from the all-systems-scanned check.
    /// </summary>
    private StarSystem finalStarSystem;

    /// <summary>
    /// Reused buffer for serialising globalCompletedQuests. It is cleared before each use.
    /// </summary>
    private readonly StringBuilder stringBuilder = new StringBuilder();

    /// <summary>
    /// Counts jumps finished since the last fuel event or game load.
    /// </summary>
    private int jumpsWithoutRefuel;

    /// <summary>
    /// Runs once. The tally is loaded here rather than per game, so it spans every game played in
    /// the session.
    /// </summary>
    public void Awake() {
        gameController.GameLoaded += OnGameLoaded;

        ReadGlobalCompletedQuests();
    }

    /// <summary>
    /// Rebuilds the list from scratch, so a new game never sees the previous game's systems. With
    /// no galaxy the list stays empty, which later makes the all-quests check fail.
    /// </summary>
    private void GetAllStarSystemsWithQuests() {
        starSystemsWithQuests = new List<StarSystem>();
        
        if (game.galaxy == null)
            return;

        for (var sectorIndex = 0; sectorIndex < game.galaxy.sectors.Count; sectorIndex++) {
            var sector = game.galaxy.sectors[sectorIndex];

            for (var systemIndex = 0; systemIndex < sector.starSystems.Count; systemIndex++) {
                var starSystem = sector.starSystems[systemIndex];

                if (starSystem.HasQuest())
                    starSystemsWithQuests.Add(starSystem);
            }
        }
    }

    /// <summary>
    /// Parses the Prefs string as alternating name and count tokens, in the form
    /// IncrementQuestCompletionCount writes. Example: "Banket,2,Fight,1," splits into four tokens,
    /// because the trailing comma yields no empty entry, giving Banket=2 and Fight=1. An odd last
    /// token is dropped by the halving, and a count that fails to parse is stored as 0.
    /// </summary>
    private void ReadGlobalCompletedQuests() {
        var globalCompletedQuestsString = Prefs.GetGlobalCompletedQuests();

        var tokens = globalCompletedQuestsString.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);
        globalCompletedQuests = new Dictionary<string, int>();

        for (var i = 0; i < tokens.Length / 2; i++) {
            int count;
            int.TryParse(tokens[i * 2 + 1], out count);

            globalCompletedQuests.Add(tokens[i * 2], count);
        }
    }

    /// <summary>
    /// Must complete before any other handler here runs, since each of them reads game and
    /// achievementService.
    /// </summary>
    private void OnGameLoaded() {
        game = gameController.Game;

        achievementService = steamAchievementService;
        // The no-refuel streak starts over with each loaded game.
        jumpsWithoutRefuel = 0;

        // Done before the handlers are attached, so the quest list is ready when the first
        // QuestFinished arrives.
        GetAllStarSystemsWithQuests();

        if (game.finalLocation != null)
            finalStarSystem = game.finalLocation.system;

        // Every handler attached here is detached in OnGameFinished, and the two lists must be
        // kept in step.
        game.GameFinished += OnGameFinished;
        game.PlayerFinishedTutorial += OnPlayerFinishedTutorial;
        game.SystemScanStateChanged += OnSystemScanStateChanged;
        game.JumpFinished += OnJumpFinished;
        game.MessengerVisited += OnMessengerVisited;

        game.QuestStarted += OnQuestStarted;
        game.QuestChanged += OnQuestChanged;
        game.QuestFinished += OnQuestFinished;

        game.RepairedShip += OnRepairedShip;
        game.MoneyChanged += OnMoneyChanged;
        game.Teleported += OnTeleported;
        game.FuelBoughtOverGameChanged += OnFuelBoughtOverGameChanged;
        game.EquipmentLevelChanged += OnEquipmentLevelChanged;
        game.SectorVisibilityChanged += OnSectorVisibilityChanged;
        game.PositionChanged += OnPositionChanged;
        game.DateChanged += OnDateChanged;
    }

    /// <summary>
    /// The final checks run first because they read game, which is cleared at the end of this
    /// method. A failed game only detaches the handlers.
    /// </summary>
    private void OnGameFinished(bool success) {
        if (success)
            CheckFinalAchievements();

        game.GameFinished -= OnGameFinished;
        game.PlayerFinishedTutorial -= OnPlayerFinishedTutorial;
        game.SystemScanStateChanged -= OnSystemScanStateChanged;
        game.JumpFinished -= OnJumpFinished;
        game.MessengerVisited -= OnMessengerVisited;

        game.QuestStarted -= OnQuestStarted;
        game.QuestChanged -= OnQuestChanged;
        game.QuestFinished -= OnQuestFinished;

        game.RepairedShip -= OnRepairedShip;
        game.MoneyChanged -= OnMoneyChanged;
        game.Teleported -= OnTeleported;
        game.FuelBoughtOverGameChanged -= OnFuelBoughtOverGameChanged;
        game.EquipmentLevelChanged -= OnEquipmentLevelChanged;
        game.SectorVisibilityChanged -= OnSectorVisibilityChanged;
        game.PositionChanged -= OnPositionChanged;
        game.DateChanged -= OnDateChanged;

        game = null;
    }

    /// <summary>
    /// Checked on every date change. The loan bonus remaining duration has to be at or below -1000.
    /// </summary>
    private void OnDateChanged(int days) {
        if (game.GetInventory().LoanBonus.remainingDuration <= -1000)
            achievementService.AddExceedCreditTimeLimitAchievement();
    }

    /// <summary>
    /// Walks every system on each position change and reports only when no system is unvisited. The
    /// break leaves just the inner loop, so the outer loop still walks the remaining sectors, but
    /// the flag cannot become true again.
    /// </summary>
    private void OnPositionChanged() {
        if (game.galaxy == null)
            return;

        var visitedAllSystems = true;
        for (var sectorIndex = 0; sectorIndex < game.galaxy.sectors.Count; sectorIndex++) {
            var sector = game.galaxy.sectors[sectorIndex];

            for (var systemIndex = 0; systemIndex < sector.starSystems.Count; systemIndex++) {
                var starSystem = sector.starSystems[systemIndex];

                if (starSystem.visited)
                    continue;

                visitedAllSystems = false;
                break;
            }
        }

        if (visitedAllSystems)
            achievementService.AddVisitAllStarSystemsAchievement();
    }

    /// <summary>
    /// The sector argument is not used. All sectors are rechecked each time, and the first hidden
    /// one ends the search.
    /// </summary>
    private void OnSectorVisibilityChanged(Sector sector) {
        if (game.galaxy == null)
            return;

        var allSectorsVisible = true;
        for (var sectorIndex = 0; sectorIndex < game.galaxy.sectors.Count; sectorIndex++) {
            var sectorOfGalaxy = game.galaxy.sectors[sectorIndex];

            if (sectorOfGalaxy.IsVisible)
                continue;
            
            allSectorsVisible = false;
            break;
        }

        if (allSectorsVisible)
            achievementService.AddRevealAllSectorsAchievement();
    }

    /// <summary>
    /// Both levels must equal 4 at the same moment, so whichever upgrade comes last triggers the
    /// report.
    /// </summary>
    private void OnEquipmentLevelChanged() {
        if (game.HullLevel == 4 && game.EngineLevel == 4)
            achievementService.AddUpgradedToMaximumAchievement();
    }

    /// <summary>
    /// The waste check runs for every finished SpaceQuest whatever the cause. Example: 10000
    /// credits before and 8000 after gives 8000 - 8000 = 0, which passes, while 8001 after would
    /// not. With less than 5000 starting credits it never fires.
    /// </summary>
    private void OnQuestFinished(string questname, QuestType questtype, QuestPlayer.QuestFinishCause cause) {
        if (questtype == QuestType.SpaceQuest && game.moneyBeforeLastQuestStarted >= 5000 &&
            game.moneyBeforeLastQuestStarted * 0.8f - game.Money >= 0)
            achievementService.AddWaste20PercentInSingleEventAchievement();

        // Only standalone wins are counted, and the two named quests are kept out of the tally.
        if (cause != QuestPlayer.QuestFinishCause.Win || questtype != QuestType.StandaloneQuest ||
            questname == "Tutorial" || questname == "Episode00")
            return;

        var completedTimes = IncrementQuestCompletionCount(questname);

        // Compared after the increment, so the win that adds the twentieth distinct name reports
        // on that same call.
        if (globalCompletedQuests.Count >= 20)
            achievementService.AddComplete20QuestsAchievement();
        if (completedTimes >= 10)
            achievementService.AddCompleteSameQuest10TimesAchievement();

        CheckAllQuestsInCurrentGameCompleted();
    }

    /// <summary>
    /// Starts false when the list is empty, so a game without quest systems never qualifies.
    /// Otherwise, any system with a QuestCompletedTimes of zero blocks the report.
    /// </summary>
    private void CheckAllQuestsInCurrentGameCompleted() {
        var doAllQuestsInCurrentGameCompleted = starSystemsWithQuests.Count > 0;

        for (var i = 0; i < starSystemsWithQuests.Count; i++) {
            var starSystem = starSystemsWithQuests[i];
            if (starSystem.QuestCompletedTimes == 0) {
                doAllQuestsInCurrentGameCompleted = false;
                break;
            }
        }

        if (doAllQuestsInCurrentGameCompleted)
            achievementService.AddCompleteAllQuestsInCurrentGameAchievement();
    }

    /// <summary>
    /// count is the running total carried by the event. Every such event also counts as a refuel
    /// and resets the jump streak.
    /// </summary>
    private void OnFuelBoughtOverGameChanged(int count) {
        jumpsWithoutRefuel = 0;
        if (count >= 1000)
            achievementService.AddBuy1000FuelUnitsAchievement();
    }

    private void OnTeleported() {
        achievementService.AddUseTeleportDeviceAchievement();
    }

    /// <summary>
    /// Reports on every money change while the balance is 100000 or more.
    /// </summary>
    private void OnMoneyChanged() {
        if (game.Money >= 100000)
            achievementService.AddEarn100000CreditsAchievement();
    }

    private void OnRepairedShip() {
        achievementService.ProgressRepairShip50TimesAchievement();
    }

    /// <summary>
    /// Adds one win for the quest; an absent entry starts at 0 (TryGetValue leaves count at its
    /// default), so it becomes 1. It then rewrites the whole Prefs string from the dictionary.
    /// Example: with Banket=2 stored, a Banket win yields 3, and the saved string holds "Banket,3,"
    /// among the other pairs, each ending in a comma. Returns the new count for the same-quest
    /// check.
    /// </summary>
    private int IncrementQuestCompletionCount(string questname) {
        int count;
        globalCompletedQuests.TryGetValue(questname, out count);

        count++;
        globalCompletedQuests[questname] = count;

        stringBuilder.Clear();
        foreach (var data in globalCompletedQuests)
            stringBuilder.Append(data.Key).Append(",").Append(data.Value).Append(",");

        Prefs.SetGlobalCompletedQuests(stringBuilder.ToString());

        return count;
    }

    private void OnQuestChanged() {
        UpdateQuestListener();
    }

    private void OnQuestStarted(string questname, QuestType questType) {
        UpdateQuestListener();
    }

    /// <summary>
    /// Removing the handler from the old quest before adding it to the new one keeps a single
    /// subscription, even when both events fire for the same quest. It also stops reports from a
    /// quest that is no longer current.
    /// </summary>
    private void UpdateQuestListener() {
        if (currentQuest != null)
            currentQuest.CheckAchievements -= CheckAchievements;

        currentQuest = game.QuestState.quest;
        if (currentQuest != null)
            currentQuest.CheckAchievements += CheckAchievements;
    }

    /// <summary>
    /// The current quest calls this with its location and path numbers. Each case matches one quest
    /// by name and compares those numbers or quest variables with fixed values. In the else-if
    /// chains, at most one report per chain happens per call.
    /// </summary>
    private void CheckAchievements(QuestPlayer.Quest quest, int locationNum, int pathNum) {
        switch (quest.name) {
            case "Banket":
                if (pathNum == 139)
                    achievementService.AddAskAboutSr3AtBanketAchievement();
                // All four conditions must hold at once: the first two variables are lower bounds
                // and the third is an upper bound.
                if (locationNum == 51
                    && quest.vars.GetVarByNum(14).CurValue >= (55 /* ManNumberForKinza */)
                    && quest.vars.GetVarByNum(15).CurValue >= (80 /* CinnamonNumberForKinza */)
                    && quest.vars.GetVarByNum(16).CurValue <= (10 /* DecimalNumberForKinza */))
                    achievementService.AddMakeKinzaCocktailInBanketAchievement();
                break;
            case "Rg_0004":
                // Tested on every callback from this quest, not at one location.
                if (quest.vars.GetVarByNum(22).CurValue >= 3)
                    achievementService.AddResaleRareArtefactTwiceAchievement();
                break;
            case "Doomino":
                if (locationNum != 35 && locationNum != 49)
                    break;

                // Each variable is read as a sequence of two-decimal-digit groups, and the loops
                // count the non-zero groups across both. Example: 1203 gives 03 then 12, which is
                // two groups; 500 gives 00 then 05, which is one. A total of seven or more
                // triggers the report.
                var firstCardId = quest.vars.GetVarByNum(46).CurValue;
                var secondCardId = quest.vars.GetVarByNum(47).CurValue;

                var nonZeroCardCount = 0;
                while (firstCardId > 0) {
                    if (firstCardId % 100 > 0)
                        nonZeroCardCount++;

                    firstCardId /= 100;
                }

                while (secondCardId > 0) {
                    if (secondCardId % 100 > 0)
                        nonZeroCardCount++;

                    secondCardId /= 100;
                }

                if (nonZeroCardCount >= 7)
                    achievementService.AddWinDoominoInOneTurnAchievement();
                break;
            case "Prison":
                if (pathNum == (255 /* ForkPathNumberInPrison */))
                    achievementService.AddFindForkInPrisonAchievement();
                else if (pathNum == (235 /* RoachRaceWonPathNumberInPrison */))
                    achievementService.AddWinRoachRaceInPrisonAchievement();
                else if (locationNum == (156 /* MineEscapeLocationNumberInPrison */))
                    achievementService.AddDigEscapeFromPrisonAchievement();
                break;
            case "Edelweiss":
                if (pathNum == (172 /* CircularSawPathNumberInEdelweiss */))
                    achievementService.AddUseCircularSawInEdelweiss();
                break;
            case "Deadoralive":
                if (locationNum == (50 /* CocktailLocationNumberInDeadOrAlive */))
                    achievementService.AddMakeCoctailInDeadOrAlive();
                break;
            case "Election":
                if (locationNum == (69 /* CynicPlanLocationNumberInElection */)
                    && quest.vars.GetVarByNum(18).CurValue >= (9 /* CynicPlanMilitarizationPercentInElection */))
                    achievementService.AddCynicPlanForElectionAchievement();
                if (locationNum == (9 /* LastLocationNumberInElection */)
                    && quest.vars.GetVarByNum(24).CurValue > (90 /* MaloqVotesPercentInElection */))
                    achievementService.AddGetOver90MaloqVotesInElectionAchievement();
                break;
            case "Amnesia":
                if (locationNum == (139 /* BribeCopLocationNumberInAmnesia */))
                    achievementService.AddBribeCopWithVodkaInAmnesiaAchievement();
                break;
            case "Badday":
                if (pathNum == (120 /* DistractSpiderPathNumberInBadday */) ||
                    pathNum == (121 /* LeaveBreadPathNumberInBadday*/))
                    achievementService.AddDistractSpiderWithBreadInBaddayAchievement();
                else if (pathNum == (87 /* ReturnDressPathNumberInBadday */))
                    achievementService.AddReturnDressToPelengessInBaddayAchievement();
                else if (pathNum == (161 /* GetAlcoholPathNumberInBadday */))
                    achievementService.AddThrowAlcoholInDopplegangerInBaddayAchievement();
                break;
            case "Bomber":
                if (pathNum == (224 /* KindergardenSetBombPathNumberInBomber */) ||
                    pathNum == (223 /* KindergardenAbortPathNumberInBomber */) ||
                    pathNum == (209 /* KindergardenDelayPathNumberInBomber */))
                    achievementService.AddDestroyChildcareInBomberAchievement();
                else if (locationNum == (52 /* DamNumberInBomber */))
                    achievementService.AddDestroyDamInBomberAchievement();
                break;
            case "Borzukhan":
                if (pathNum == (154 /* SetBombPath2NumberInBorzukhan */) ||
                    pathNum == (153 /* SetBombPath1NumberInBorzukhan */) ||
                    pathNum == (140 /* SetBombPath0NumberInBorzukhan */))
                    achievementService.AddSetBombInToiletInBorzukhanAchievement();
                // This test is not chained to the path test above, so both reports can come from
                // one call.
                if (locationNum == (61 /* CaveInLocationNumberInBorzukhan */))
                    achievementService.AddCaveInInBorzukhanAchievement();
                break;
            case "Citadels":
                if (pathNum == (63 /* NuclearMissilePathNumberInCitadels */))
                    achievementService.AddLaunchNuclearMissileInCitadelsAchievement();
                break;
            case "Colonization":
                if (quest.vars.GetVarByNum(9).CurValue >= (25000 /* DroidsForAchievementInColonization */))
                    achievementService.AddBuild25000DroidsInColonizationAchievement();
                break;
            case "Drugs":
                if (locationNum == (56 /* DoubleAntidoteLocationNumberInDrugs */))
                    achievementService.AddGetDoubleAntidoteInDrugsAchievement();
                break;
            case "Fight":
                if (locationNum == (9 /* LastLocationNumberInFight */))
                    achievementService.ProgressWin20FightsAchievement();
                break;
            case "Credit":
                if (pathNum == (18 /* BadmouthPathNumberInCredit */))
                    achievementService.AddBadmouthACollectorAchievement();
                break;
            case "Ministry":
                // Checked on every callback from this quest, not at one location.
                if (quest.vars.GetVarByNum(1).CurValue == 0)
                    achievementService.AddLoseAllClothesInMinistryAchievement();
                break;
            case "Muzon":
                if (pathNum == (688 /* SuccessfulFinishPathNumberInMuzon */) ||
                    pathNum == (679 /* SuccessfulIter2PathNumberInMuzon */) ||
                    pathNum == (684 /* SuccessfulIter3PathNumberInMuzon */) ||
                    pathNum == (687 /* SuccessfulIter4PathNumberInMuzon */) ||
                    pathNum == (676 /* SuccessfulIter5PathNumberInMuzon */))
                    achievementService.AddImpressCrowdInMuzonAchievement();
                break;
            case "Driver":
                if (locationNum == (49 /* SafeOpenedLocationNumberInDriver */))
                    achievementService.AddDemolishSafeInDriverAchievement();
                break;
            case "Sibolusovt":
                if (pathNum == (18/* DoubleDrugPathNumberInSibolusovt */))
                    achievementService.AddGiveAnimalDoubleDrugInSibolusovtAchievement();
                break;
            case "AllStationPeni":
                // Looked up by name rather than by number, and the lookup may return null, hence
                // the check.
                var extPlotParam = quest.vars.GetVarByName("ext_Plot");
                if (extPlotParam != null && extPlotParam.CurValue >= 10)
                    achievementService.AddEscapeFromCollectorsFor10TimesAchievement();
                break;
        }
    }

    /// <summary>
    /// Each event whose new state is anything other than NotScanned adds one to the scan stat. The
    /// all-scanned check runs for every event.
    /// </summary>
    private void OnSystemScanStateChanged(StarSystem starSystem, ScanState scanState) {
        if (scanState != ScanState.NotScanned)
            achievementService.ProgressScan100SystemsAchievement();
        CheckAllStarSystemsScanned();
    }

    /// <summary>
    /// A system still in the NotScanned state blocks the report unless it is the final system.
    /// </summary>
    private void CheckAllStarSystemsScanned() {
        var wereAllStarSystemsScanned = true;
        if (game.galaxy != null) {
            
            for (var sectorIndex = 0; sectorIndex < game.galaxy.sectors.Count; sectorIndex++) {
                var sector = game.galaxy.sectors[sectorIndex];

                for (var systemIndex = 0; systemIndex < sector.starSystems.Count; systemIndex++) {
                    var starSystem = sector.starSystems[systemIndex];

                    if (starSystem.ScanState == ScanState.NotScanned && starSystem != finalStarSystem) {
                        wereAllStarSystemsScanned = false;
                        break;
                    }
                }
            }
        }

        if (wereAllStarSystemsScanned)
            achievementService.AddAllStarSystemsScannedAchievement();
    }

    private void OnPlayerFinishedTutorial() {
        achievementService.AddTutorialFinishedAchievement();
    }

    /// <summary>
    /// Equality rather than &gt;= makes the report happen once per streak: the fourth and later
    /// jumps do not repeat it until a fuel event resets the counter. Every jump also advances the
    /// 300-jump stat.
    /// </summary>
    private void OnJumpFinished() {
        jumpsWithoutRefuel++;
        if (jumpsWithoutRefuel == 3)
            achievementService.AddMake3JumpsWithoutRefuelAchievement();

        achievementService.ProgressMake300JumpsAchievement();
    }

    /// <summary>
    /// The service receives the total number of messengers visited so far, not an identifier for
    /// the one just visited.
    /// </summary>
    private void OnMessengerVisited() {
        var messengerNumber = game.GetVisitedMessengerCount();
        achievementService.AddFindMessengerAchievement(messengerNumber);
    }

    /// <summary>
    /// Public, and it reads game directly, so a caller must invoke it while a game is loaded.
    /// OnGameFinished calls it before clearing game.
    /// </summary>
    public void CheckFinalAchievements() {
        achievementService.AddFinishGameAchievement();
        achievementService.AddFinishGameWithClassAchievement(game.playerData.shipType);
        CheckFinishedWithFewDockings();
        CheckScanCount();
        CheckFinishFinalQuestAtFirstAttempt();
        CheckNoUpgrades();
    }

    /// <summary>
    /// Level 1 for both engine and hull counts as never upgraded.
    /// </summary>
    private void CheckNoUpgrades() {
        if (game.EngineLevel == 1 && game.HullLevel == 1)
            achievementService.AddFinishedWithoutUpgradesAchievement();
    }

    private void CheckFinishFinalQuestAtFirstAttempt() {
        if (game.finalQuestFailedAttemptCount == 0)
            achievementService.AddFinishFinalQuestAtFirstAttemptAchievement();
    }

    /// <summary>
    /// Counts systems in the Scanned or ScanDisabled state across the galaxy; a count of 10 or
    /// fewer passes.
    /// </summary>
    private void CheckScanCount() {
        var scanCount = 0;

        foreach (var sector in game.galaxy.sectors)
            foreach (var starSystem in sector.starSystems)
                if (starSystem.ScanState == ScanState.Scanned || starSystem.ScanState == ScanState.ScanDisabled)
                    scanCount++;

        if (scanCount <= 10)
            achievementService.AddFinishedWithNotMoreThan10ScansAchievement();
    }

    /// <summary>
    /// Sums dockingCount over every base in every system; a total of 20 or fewer passes.
    /// </summary>
    private void CheckFinishedWithFewDockings() {
        var totalDockingCount = 0;
        
        foreach (var sector in game.galaxy.sectors)
            foreach (var starSystem in sector.starSystems)
                foreach (var spaceBase in starSystem.GetBases())
                    totalDockingCount += spaceBase.dockingCount;

        if (totalDockingCount <= 20)
            achievementService.AddFinishedWithFewDockingsAchievement();
    }
}
