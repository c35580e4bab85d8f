/*
 * Implements IAchievementService on top of Steamworks SteamUserStats, turning each game-side call
 * into either a one-time unlock or a counted step. One-time calls pass a fixed achievement ID to
 * ReportProgressWithGlobalId. Counted calls pass a constant ID and a target to
 * ReportIncrementalProgressWithGlobalId, which finds the backing stat through
 * AchievementStatNames, increments it and unlocks the achievement at the target. Both helpers end
 * with StoreStats, so each call commits its change immediately. The fuel achievement is the single
 * case that writes its stat straight to the target before unlocking.
 */
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

public class SteamAchievementService : MonoBehaviour, IAchievementService {
    /// <summary>
    /// These are the achievement IDs that have a backing stat. Each must appear as a key in
    /// AchievementStatNames, because the counted helper and the fuel method look up the stat by
    /// this ID.
    /// </summary>
    private const string AchievementScans = "ACH_SCANS";
    private const string AchievementJumps = "ACH_JUMPS";
    private const string AchievementEscapes = "ACH_ESCAPE_ARTIST";
    private const string AchievementBattlesWon = "ACH_BATTLES";
    private const string AchievementRepairs = "ACH_REPAIR";
    private const string AchievementFuelBought = "ACH_FUEL";

    /// <summary>
    /// Maps each counted achievement ID to its Steam stat name. Indexing with an ID that is missing
    /// here throws KeyNotFoundException, so any new counted achievement needs an entry.
    /// </summary>
    private static readonly Dictionary<string, string> AchievementStatNames = new Dictionary<string, string> {
        {AchievementScans, "STAT_SYSTEMS_SCANNED"},
        {AchievementJumps, "STAT_HYPERJUMPS"},
        {AchievementEscapes, "STAT_ENFORCEMENT_ESCAPED"},
        {AchievementBattlesWon, "STAT_BATTLES_WON"},
        {AchievementRepairs, "STAT_SHIP_REPAIRS"},
        {AchievementFuelBought, "STAT_FUEL_PURCHASED"}
    };

    public void AddTutorialFinishedAchievement() {
        ReportProgressWithGlobalId("ACH_TUTORIAL");
    }

    public void ProgressScan100SystemsAchievement() {
        ReportIncrementalProgressWithGlobalId(AchievementScans, 100);
    }

    public void AddFinishedWithFewDockingsAchievement() {
        ReportProgressWithGlobalId("ACH_LONER");
    }

    public void ProgressMake300JumpsAchievement() {
        ReportIncrementalProgressWithGlobalId(AchievementJumps, 300);
    }

    /// <summary>
    /// Maps the number of visited messengers to one ID each, so the n-th messenger unlocks the n-th
    /// ID. Example: 3 reports ACH_FILLER. Values of 0 or above 5 leave the name null and report
    /// nothing.
    /// </summary>
    public void AddFindMessengerAchievement(int messengerNumber) {
        string messagerAchievementName = null;
        switch (messengerNumber) {
            case 1:
                messagerAchievementName = "ACH_PREQUEL";
                break;
            case 2:
                messagerAchievementName = "ACH_SEQUEL";
                break;
            case 3:
                messagerAchievementName = "ACH_FILLER";
                break;
            case 4:
                messagerAchievementName = "ACH_SPINOFF";
                break;
            case 5:
                messagerAchievementName = "ACH_REMAKE";
                break;
        }

        if (messagerAchievementName != null)
            ReportProgressWithGlobalId(messagerAchievementName);
    }

    public void AddAskAboutSr3AtBanketAchievement() {
        ReportProgressWithGlobalId("ACH_VANGA");
    }

    public void AddResaleRareArtefactTwiceAchievement() {
        ReportProgressWithGlobalId("ACH_ARTEFACT");
    }

    public void AddWinDoominoInOneTurnAchievement() {
    }

    public void AddFindForkInPrisonAchievement() {
        ReportProgressWithGlobalId("ACH_FORK");
    }

    public void AddUseCircularSawInEdelweiss() {
        ReportProgressWithGlobalId("ACH_SAW");
    }

    public void AddWinRoachRaceInPrisonAchievement() {
        ReportProgressWithGlobalId("ACH_ROACH");
    }

    public void AddMakeCoctailInDeadOrAlive() {
    }

    public void AddCynicPlanForElectionAchievement() {
        ReportProgressWithGlobalId("ACH_ELECTION");
    }

    public void AddDigEscapeFromPrisonAchievement() {
        ReportProgressWithGlobalId("ACH_PRISON_ESCAPE");
    }

    public void AddBribeCopWithVodkaInAmnesiaAchievement() {
    }

    public void AddDistractSpiderWithBreadInBaddayAchievement() {
        ReportProgressWithGlobalId("ACH_FEED_SPIDER");
    }

    public void AddReturnDressToPelengessInBaddayAchievement() {
        ReportProgressWithGlobalId("ACH_DRESS");
    }

    public void AddDestroyChildcareInBomberAchievement() {
    }

    public void AddDestroyDamInBomberAchievement() {
    }

    public void AddSetBombInToiletInBorzukhanAchievement() {
        ReportProgressWithGlobalId("ACH_BOMB");
    }

    public void AddLaunchNuclearMissileInCitadelsAchievement() {
    }

    public void AddBuild25000DroidsInColonizationAchievement() {
    }

    public void AddExceedCreditTimeLimitAchievement() {
        ReportProgressWithGlobalId("ACH_LOAN");
    }

    public void AddMake3JumpsWithoutRefuelAchievement() {
        ReportProgressWithGlobalId("ACH_MARATHON");
    }

    /// <summary>
    /// Adds one step per call. The controller calls this on every callback where ext_Plot is 10 or
    /// more, so each such callback adds one to the stat.
    /// </summary>
    public void AddEscapeFromCollectorsFor10TimesAchievement() {
        ReportIncrementalProgressWithGlobalId(AchievementEscapes, 10);
    }

    public void AddGetDoubleAntidoteInDrugsAchievement() {
    }

    public void AddLoseAllClothesInMinistryAchievement() {
        ReportProgressWithGlobalId("ACH_NAKED");
    }

    public void AddMakeKinzaCocktailInBanketAchievement() {
        ReportProgressWithGlobalId("ACH_BARMEN");
    }

    public void AddThrowAlcoholInDopplegangerInBaddayAchievement() {
        ReportProgressWithGlobalId("ACH_THROW_ALCOHOL");
    }

    public void AddCaveInInBorzukhanAchievement() {
        ReportProgressWithGlobalId("ACH_CAVEIN");
    }

    public void AddImpressCrowdInMuzonAchievement() {
        ReportProgressWithGlobalId("ACH_MUZON");
    }

    public void AddDemolishSafeInDriverAchievement() {
        ReportProgressWithGlobalId("ACH_BLOW_SAFE");
    }

    public void AddGetOver90MaloqVotesInElectionAchievement() {
        ReportProgressWithGlobalId("ACH_MILITARISM");
    }

    public void AddGiveAnimalDoubleDrugInSibolusovtAchievement() {
        ReportProgressWithGlobalId("ACH_DOUBLE_CURE");
    }

    public void AddBadmouthACollectorAchievement() {
        ReportProgressWithGlobalId("ACH_PRANK");
    }

    public void AddComplete20QuestsAchievement() {
        ReportProgressWithGlobalId("ACH_QUESTS_DIFF");
    }

    public void AddCompleteSameQuest10TimesAchievement() {
        ReportProgressWithGlobalId("ACH_QUESTS_SAME");
    }

    public void ProgressWin20FightsAchievement() {
        ReportIncrementalProgressWithGlobalId(AchievementBattlesWon, 20);
    }

    public void ProgressRepairShip50TimesAchievement() {
        ReportIncrementalProgressWithGlobalId(AchievementRepairs, 50);
    }

    public void AddEarn100000CreditsAchievement() {
        ReportProgressWithGlobalId("ACH_MONEY");
    }

    public void AddUseTeleportDeviceAchievement() {
        ReportProgressWithGlobalId("ACH_TELEPORT");
    }

    public void AddCompleteAllQuestsInCurrentGameAchievement() {
        ReportProgressWithGlobalId("ACH_ALL_QUESTS");
    }

    public void AddBuy1000FuelUnitsAchievement() {
        // Called by the controller only once the running fuel total reaches 1000, not once per
        // unit, so the stat is at its target.
        SteamUserStats.SetStat(AchievementStatNames[AchievementFuelBought], 1000);
        // The fuel ID is in the stat map only for the lookup above. The unlock itself goes through
        // the one-time helper.
        ReportProgressWithGlobalId(AchievementFuelBought);
    }

    public void AddFinishedWithNotMoreThan10ScansAchievement() {
        ReportProgressWithGlobalId("ACH_MIN_SCANS");
    }

    public void AddUpgradedToMaximumAchievement() {
        ReportProgressWithGlobalId("ACH_UPGRADE");
    }

    public void AddFinishGameAchievement() {
        ReportProgressWithGlobalId("ACH_FINITA");
    }

    /// <summary>
    /// Only the three ship type constants listed map to an achievement; any other value reports
    /// nothing.
    /// </summary>
    public void AddFinishGameWithClassAchievement(int shipType) {
        switch (shipType) {
            case Ship.TRADER:
                ReportProgressWithGlobalId("ACH_TRADER");
                break;
            case Ship.PIRATE:
                ReportProgressWithGlobalId("ACH_PIRATE");
                break;
            case Ship.SOLDIER:
                ReportProgressWithGlobalId("ACH_WARRIOR");
                break;
        }
    }

    public void AddFinishFinalQuestAtFirstAttemptAchievement() {
        ReportProgressWithGlobalId("ACH_FINAL_QUEST");
    }

    public void AddFinishedWithoutUpgradesAchievement() {
        ReportProgressWithGlobalId("ACH_NO_UPGRADE");
    }

    public void AddRevealAllSectorsAchievement() {
        ReportProgressWithGlobalId("ACH_MAP");
    }

    public void AddAllStarSystemsScannedAchievement() {
        ReportProgressWithGlobalId("ACH_ALL_SCAN");
    }

    public void AddVisitAllStarSystemsAchievement() {
        ReportProgressWithGlobalId("ACH_ALL_VISIT");
    }

    public void AddWaste20PercentInSingleEventAchievement() {
        ReportProgressWithGlobalId("ACH_LOSER");
    }

    /// <summary>
    /// Unlocks the achievement and stores it.
    /// </summary>
    private static void ReportProgressWithGlobalId(string achievementGid) {
        // StoreStats follows each unlock, so the change is committed without waiting for another
        // call.
        SteamUserStats.SetAchievement(achievementGid);
        SteamUserStats.StoreStats();
    }

    /// <summary>
    /// Adds one to the achievement's stat and unlocks the achievement once the stat reaches max.
    /// </summary>
    private static void ReportIncrementalProgressWithGlobalId(string achievementGid, int max) {
        // Throws for an ID that has no entry in AchievementStatNames.
        string statName = AchievementStatNames[achievementGid];
        int value;
        SteamUserStats.GetStat(statName, out value);
        // Pre-increment, so the stored value is the same one that gets tested. Example: a stat of
        // 99 with a max of 100 becomes 100 and unlocks. Calls past the target keep raising the
        // stat and set the achievement again.
        SteamUserStats.SetStat(statName, ++value);
        if (value >= max)
            SteamUserStats.SetAchievement(achievementGid);
        SteamUserStats.StoreStats();
    }
}
