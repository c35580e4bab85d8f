/*
 * Reports game achievements to the Voxel Busters native game services plugin, mapping each game
 * event method to a global achievement id. One-off achievements are reported at 100 percent.
 * Incremental ones add one step's share of 100 percent to a per-id score kept in a static
 * dictionary, then report the running total. That score is seeded from the achievement's stored
 * completion the first time an id is seen. Every report passes an empty callback, so success or
 * error results are not acted on.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;
using System.Collections.Generic;

public class VoxelBustersAchievementService : IAchievementService
{
    /// <summary>
    /// Shared by all instances for the life of the process. Keys are achievement ids; values are
    /// percentages accumulated since the id was first reported.
    /// </summary>
    private static readonly Dictionary<string, double> AchievementScore = new Dictionary<string, double>();

    public void AddTutorialFinishedAchievement()
    {
        ReportProgressWithGlobalId("finishTutorial");
    }

    /// <summary>
    /// Incremental: each call advances scan100Systems by one step as counted by the plugin, rather
    /// than reporting completion.
    /// </summary>
    public void ProgressScan100SystemsAchievement()
    {
        ReportIncrementalProgressWithGlobalId("scan100Systems", 100);
    }

    public void AddFinishedWithFewDockingsAchievement()
    {
        ReportProgressWithGlobalId("finishedWithFewDockings");
    }

    public void ProgressMake300JumpsAchievement()
    {
        ReportIncrementalProgressWithGlobalId("make300Jumps", 300);
    }

    /// <summary>
    /// Only numbers 1 to 5 report, building ids findMessenger1 to findMessenger5; any other number
    /// does nothing.
    /// </summary>
    public void AddFindMessengerAchievement(int messengerNumber)
    {
        if (messengerNumber >= 1 && messengerNumber <= 5)
        {
            ReportProgressWithGlobalId("findMessenger" + messengerNumber);
        }
    }

    public void AddAskAboutSr3AtBanketAchievement()
    {
        ReportProgressWithGlobalId("askAboutSR3AtBanket");
    }

    public void AddResaleRareArtefactTwiceAchievement()
    {
        ReportProgressWithGlobalId("resaleRareArtefactTwice");
    }

    public void AddWinDoominoInOneTurnAchievement()
    {
        
    }

    public void AddFindForkInPrisonAchievement()
    {
        ReportProgressWithGlobalId("findForkInPrison");
    }

    public void AddUseCircularSawInEdelweiss()
    {
        ReportProgressWithGlobalId("useCircularSawInEdelweiss");
    }

    public void AddWinRoachRaceInPrisonAchievement()
    {
        ReportProgressWithGlobalId("winRoachRaceInPrison");
    }

    public void AddMakeCoctailInDeadOrAlive()
    {
        
    }

    public void AddCynicPlanForElectionAchievement()
    {
        ReportProgressWithGlobalId("cynicPlanForElection");
    }

    public void AddDigEscapeFromPrisonAchievement()
    {
        ReportProgressWithGlobalId("digEscapeFromPrison");
    }

    public void AddBribeCopWithVodkaInAmnesiaAchievement()
    {
        
    }

    public void AddDistractSpiderWithBreadInBaddayAchievement()
    {
        ReportProgressWithGlobalId("distractSpiderWithBreadInBadday");
    }

    public void AddReturnDressToPelengessInBaddayAchievement()
    {
        ReportProgressWithGlobalId("returnDressToPelengessInBadday");
    }

    public void AddDestroyChildcareInBomberAchievement()
    {
        
    }

    public void AddDestroyDamInBomberAchievement()
    {
        
    }

    public void AddSetBombInToiletInBorzukhanAchievement()
    {
        ReportProgressWithGlobalId("setBombInToiletInBorzukhan");
    }

    public void AddLaunchNuclearMissileInCitadelsAchievement()
    {
        
    }

    public void AddBuild25000DroidsInColonizationAchievement()
    {
        
    }

    public void AddExceedCreditTimeLimitAchievement()
    {
        ReportProgressWithGlobalId("exceedCreditTimeLimit");
    }

    public void AddMake3JumpsWithoutRefuelAchievement()
    {
        ReportProgressWithGlobalId("make3JumpsWithoutRefuel");
    }

    public void AddEscapeFromCollectorsFor10TimesAchievement()
    {
        ReportIncrementalProgressWithGlobalId("escapeFromCollectorsFor10Times", 10);
    }

    public void AddGetDoubleAntidoteInDrugsAchievement()
    {
        
    }

    public void AddLoseAllClothesInMinistryAchievement()
    {
        ReportProgressWithGlobalId("loseAllClothesInMinistry");
    }

    public void AddMakeKinzaCocktailInBanketAchievement()
    {
        ReportProgressWithGlobalId("makeKinzaCocktailInBanket");
    }

    public void AddThrowAlcoholInDopplegangerInBaddayAchievement()
    {
        ReportProgressWithGlobalId("throwAlcoholInDopplegangerInBadday");
    }

    public void AddCaveInInBorzukhanAchievement()
    {
        ReportProgressWithGlobalId("caveInInBorzukhan");
    }

    public void AddImpressCrowdInMuzonAchievement()
    {
        ReportProgressWithGlobalId("impressCrowdInMuzon");
    }

    public void AddDemolishSafeInDriverAchievement()
    {
        ReportProgressWithGlobalId("demolishSafeInDriver");
    }

    public void AddGetOver90MaloqVotesInElectionAchievement()
    {
        ReportProgressWithGlobalId("getOver90MaloqVotesInElection");
    }

    public void AddGiveAnimalDoubleDrugInSibolusovtAchievement()
    {
        ReportProgressWithGlobalId("giveAnimalDoubleDrugInSibolusovt");
    }

    public void AddBadmouthACollectorAchievement()
    {
        ReportProgressWithGlobalId("badmouthACollector");
    }

    /// <summary>
    /// Reported whole on each call, so the twenty-quest count is not tracked here and the caller
    /// decides when it is reached.
    /// </summary>
    public void AddComplete20QuestsAchievement()
    {
        ReportProgressWithGlobalId("complete20quests");
    }

    public void AddCompleteSameQuest10TimesAchievement()
    {
        ReportProgressWithGlobalId("completeSameQuest10Times");
    }

    public void ProgressWin20FightsAchievement()
    {
        ReportIncrementalProgressWithGlobalId("win20Fights", 20);
    }

    public void ProgressRepairShip50TimesAchievement()
    {
        ReportIncrementalProgressWithGlobalId("repairShip50Times", 50);
    }

    public void AddEarn100000CreditsAchievement()
    {
        ReportProgressWithGlobalId("earn100000Credits");
    }

    public void AddUseTeleportDeviceAchievement()
    {
        ReportProgressWithGlobalId("useTeleportDevice");
    }

    public void AddCompleteAllQuestsInCurrentGameAchievement()
    {
        ReportProgressWithGlobalId("completeAllQuestsInCurrentGame");
    }

    /// <summary>
    /// Despite the Add prefix, this is incremental like the Progress methods: one plugin-defined
    /// step per call.
    /// </summary>
    public void AddBuy1000FuelUnitsAchievement()
    {
        ReportIncrementalProgressWithGlobalId("buy1000FuelUnits", 1000);
    }

    public void AddFinishedWithNotMoreThan10ScansAchievement()
    {
        ReportProgressWithGlobalId("finishedWithNotMoreThan10Scans");
    }

    public void AddUpgradedToMaximumAchievement()
    {
        ReportProgressWithGlobalId("upgradeAllToMaximum");
    }

    public void AddFinishGameAchievement()
    {
        ReportProgressWithGlobalId("finishGame");
    }

    /// <summary>
    /// Only the three Ship class constants map to ids; any other shipType reports nothing.
    /// </summary>
    public void AddFinishGameWithClassAchievement(int shipType)
    {
        switch (shipType)
        {
            case Ship.TRADER:
                ReportProgressWithGlobalId("finishGameTrader");
                break;
            case Ship.PIRATE:
                ReportProgressWithGlobalId("finishGamePirate");
                break;
            case Ship.SOLDIER:
                ReportProgressWithGlobalId("finishGameSoldier");
                break;
        }
    }

    public void AddFinishFinalQuestAtFirstAttemptAchievement()
    {
        ReportProgressWithGlobalId("finishFinalQuestAtFirstAttempt");
    }

    public void AddFinishedWithoutUpgradesAchievement()
    {
        ReportProgressWithGlobalId("finishWithoutUpgrades");
    }

    public void AddRevealAllSectorsAchievement()
    {
        ReportProgressWithGlobalId("revealAllSectors");
    }

    public void AddAllStarSystemsScannedAchievement()
    {
        ReportProgressWithGlobalId("scanAllStarSystems");
    }

    public void AddVisitAllStarSystemsAchievement()
    {
        ReportProgressWithGlobalId("visitAllStarSystems");
    }

    public void AddWaste20PercentInSingleEventAchievement()
    {
        ReportProgressWithGlobalId("waste20PercentMoneyInSingleEvent");
    }

    /// <summary>
    /// Reports full completion, 100.0 percent, in a single call.
    /// </summary>
    static void ReportProgressWithGlobalId(string achievementGid)
    {
        NPBinding.GameServices.ReportProgressWithGlobalID(achievementGid, 100.0, (success, error) => { });
    }

    static void ReportIncrementalProgressWithGlobalId(string achievementGid, int max)
    {
        // Each call's share is 100 divided by the plugin's step count for the id. For example, 20
        // steps give 5 points per call, so the twentieth call from zero reaches 100.
        double points = 100.0 / NPBinding.GameServices.GetNoOfStepsForCompletingAchievement(achievementGid);

        if (AchievementScore.ContainsKey(achievementGid))
        {
            AchievementScore[achievementGid] += points;
        }
        else
        {
            // On the first call for an id, the score starts from the completion stored by the
            // authentication layer plus one step, so progress from earlier sessions carries
            // forward.
            VoxelBusters.NativePlugins.Achievement existingAchievement = GameServiceAuthentication.GetAchievement(achievementGid);

            if (existingAchievement != null)
            {
                AchievementScore[achievementGid] = existingAchievement.PercentageCompleted + points;

                Debug.LogWarning("achievement.PercentageCompleted =  " + AchievementScore[achievementGid]);
            }
            else
            {
                // With no stored achievement, the count starts from this single step.
                AchievementScore[achievementGid] = points;
            }
        }

        Debug.LogWarning("ReportProgressWithGlobalID gid: " + achievementGid + " score: " + AchievementScore[achievementGid]);

        // The accumulated score is sent without clamping, so calls beyond the step count send
        // values above 100.
        NPBinding.GameServices.ReportProgressWithGlobalID(achievementGid, AchievementScore[achievementGid], (success, error) => { });
    }
}
