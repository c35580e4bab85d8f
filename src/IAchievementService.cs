/// <summary>
/// Contract for reporting achievements, with one method per achievement and no return values, so
/// callers cannot tell whether a call unlocked anything. Methods named Add report a single event,
/// while the four named Progress (scanning 100 systems, 300 jumps, 20 fights, 50 repairs) report a
/// step toward a counted goal; the interface itself fixes no step size. Only two take an argument:
/// a messenger number for the found-messenger achievement and a ship type for finishing with a
/// class, and their valid ranges are left to the implementation. Many Add methods name a single
/// quest moment, such as digging out of prison.
/// </summary>
public interface IAchievementService
{
    void AddTutorialFinishedAchievement();

    void ProgressScan100SystemsAchievement();
    void AddFinishedWithFewDockingsAchievement();
    void ProgressMake300JumpsAchievement();

    void AddFindMessengerAchievement(int messengerNumber);

    void AddAskAboutSr3AtBanketAchievement();

    void AddResaleRareArtefactTwiceAchievement();

    void AddWinDoominoInOneTurnAchievement();
    void AddFindForkInPrisonAchievement();
    void AddWinRoachRaceInPrisonAchievement();
    void AddUseCircularSawInEdelweiss();
    void AddMakeCoctailInDeadOrAlive();
    void AddCynicPlanForElectionAchievement();
    void AddDigEscapeFromPrisonAchievement();
    void AddBribeCopWithVodkaInAmnesiaAchievement();
    void AddDistractSpiderWithBreadInBaddayAchievement();
    void AddReturnDressToPelengessInBaddayAchievement();
    void AddDestroyChildcareInBomberAchievement();
    void AddDestroyDamInBomberAchievement();
    void AddSetBombInToiletInBorzukhanAchievement();
    void AddLaunchNuclearMissileInCitadelsAchievement();
    void AddBadmouthACollectorAchievement();
    void AddGetDoubleAntidoteInDrugsAchievement();
    void AddLoseAllClothesInMinistryAchievement();
    void AddThrowAlcoholInDopplegangerInBaddayAchievement();
    void AddCaveInInBorzukhanAchievement();
    void AddImpressCrowdInMuzonAchievement();
    void AddDemolishSafeInDriverAchievement();
    void AddGetOver90MaloqVotesInElectionAchievement();
    void AddGiveAnimalDoubleDrugInSibolusovtAchievement();

    void AddComplete20QuestsAchievement();
    void AddCompleteSameQuest10TimesAchievement();
    void ProgressWin20FightsAchievement();
    void ProgressRepairShip50TimesAchievement();
    void AddEarn100000CreditsAchievement();
    void AddUseTeleportDeviceAchievement();
    void AddCompleteAllQuestsInCurrentGameAchievement();
    void AddBuy1000FuelUnitsAchievement();
    void AddFinishedWithNotMoreThan10ScansAchievement();
    void AddUpgradedToMaximumAchievement();
    void AddFinishGameAchievement();
    void AddFinishGameWithClassAchievement(int shipType);
    void AddFinishFinalQuestAtFirstAttemptAchievement();
    void AddFinishedWithoutUpgradesAchievement();
    void AddRevealAllSectorsAchievement();
    void AddAllStarSystemsScannedAchievement();
    void AddVisitAllStarSystemsAchievement();
    void AddWaste20PercentInSingleEventAchievement();
    void AddBuild25000DroidsInColonizationAchievement();
    void AddExceedCreditTimeLimitAchievement();
    void AddMake3JumpsWithoutRefuelAchievement();
    void AddEscapeFromCollectorsFor10TimesAchievement();
    void AddMakeKinzaCocktailInBanketAchievement();
}
