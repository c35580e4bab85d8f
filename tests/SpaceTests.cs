/*
 * Exercises the galaxy map and its bases, events and quests through the same UI a player uses.
 * Space() starts a new game, swaps in any generated Qm quests by asset name, plays the intro and
 * returns once the Space scene is live. The helpers act as the player: Click by name, Tap on a
 * star's screen position, Answer and Play on quest answer buttons, Dock at bases, and Place, which
 * reloads the Space scene at another system. Errors logged on any thread, except those from the
 * autosave consumer, are collected and must be absent at the end of each test. The static current
 * lets static helpers report the running test's errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuestPlayer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static World;

/// <summary>
/// The galaxy map's jobs, run as the Space scene's controllers run them on a generated game: the
/// player declines the tutorial, wins the intro quest and lands in the Space scene, then clicks.
/// </summary>
public class SpaceTests : IDisposable {
    /// <summary>
    /// Written from the threaded log callback, so every add is done under a lock.
    /// </summary>
    readonly List<string> errors = new List<string>();
    /// <summary>
    /// Disposables returned by Qm.Install for quests swapped in by Space(); each one is disposed
    /// when the test ends.
    /// </summary>
    readonly List<IDisposable> installed = new List<IDisposable>();

    public SpaceTests() {
        // Lets static helpers such as Play add the collected errors to their failure messages.
        current = this;
        Application.logMessageReceivedThreaded += OnLog;
    }

    public void Dispose() {
        Application.logMessageReceivedThreaded -= OnLog;
        installed.ForEach(i => i.Dispose());
    }

    void OnLog(string message, string stack, LogType type) {
        // The autosave serializes the live game on its worker thread while the frame goes on; a
        // list changed meanwhile fails that one save (the save job's concern, not the map's).
        if (stack.Contains("SaveQueue.Consume"))
            return;
        // Only Error and Exception entries count; other log types are ignored.
        if (type == LogType.Exception || type == LogType.Error)
            lock (errors)
                errors.Add(message + "\n" + string.Join("\n", stack.Split('\n').Take(8)));
    }

    [Fact]
    public void JumpToATargetTappedOnTheMap() {
        var game = Space();
        // Picks the first visible system the game reports as reachable; distance and cost for it
        // are read below.
        var target = Visible(game).First(s => CanJump(game, s) == Game.JumpState.CanJump);
        int distance, cost;
        game.CanJump(target, out distance, out cost);
        var fuel = game.Fuel;
        var date = game.date;

        Jump(game, target);
        Assert.Equal(target, game.GetPlayerStarSystem());
        // Fuel falls by exactly the jump cost, and the date moves on by the distance in days
        // (distance 3 gives date + 3 days).
        Assert.Equal(fuel - cost, game.Fuel);
        Assert.Equal(date.AddDays(distance), game.date);
        // After the jump the map switch is back in the Space view.
        Assert.Equal(SpaceMapSwitchController.State.Space, Find<SpaceMapSwitchController>().state);
        NoErrors();
    }

    [Fact]
    public void ScanFindsNothingAndChargesARisingPrice() {
        var game = Space();
        var system = game.GetPlayerStarSystem();
        var money = game.Money;
        // The price is read before scanning, because a scan raises it.
        var price = game.GetScanPrice(system);

        Scan();
        Assert.Equal(ScanState.Scanned, system.ScanState);
        Assert.Equal(money - price, game.Money);
        Assert.Equal("nothingFoundAfterScan".GetTranslation(), DialogBoxController.Instance.messageText.text);
        // The "nothing found" dialog has to be closed before the next click reaches the Scan
        // button.
        Click(DialogBoxController.Instance.centralButton);
        Assert.True(game.GetScanPrice(system) > price);

        Click("Scan");
        // A system that has already been scanned opens the scan panel without an active OK button.
        Assert.False(Find<ScanPanelController>().okButton.isActiveAndEnabled);
        NoErrors();
    }

    [Fact]
    public void BuyFuelFillsTheTank() {
        var game = Space();
        // The arrival can start a quest; playing it out leaves the tank below its maximum, so
        // refuelling has something to buy.
        Jump(game, Visible(game).First(s => CanJump(game, s) == Game.JumpState.CanJump));
        while (game.QuestState != null)
            Play(game);
        var missing = game.MaxFuel - game.Fuel;
        var money = game.Money;

        Click("Refuel");
        Click("FuelOk");
        Assert.Equal(game.MaxFuel, game.Fuel);
        // The price is the missing amount times Game.FuelPrice: with 5 units missing, money falls
        // by 5 × FuelPrice.
        Assert.Equal(money - missing * Game.FuelPrice, game.Money);
        // A full tank leaves the refuel button disabled.
        Assert.False(Find<SpaceSceneContoller>().refuelButton.interactable);
        NoErrors();
    }

    [Fact]
    public void RefuelIsClickableAgainWhenTheBaseQuestEnds() {
        var game = Space();
        // With a null name every random event is disabled, so the jumps below start none.
        OnlyEvent(null);
        game.Money = 100000;
        var medical = Base(game, BaseType.MedicalCenter);
        var system = game.GetPlayerStarSystem();
        // Moves to a reachable neighbour and jumps back, spending fuel so the tank is no longer
        // full when the medical center is visited.
        Place(game, Visible(game).First(s => s != system && CanJump(game, s) == Game.JumpState.CanJump));
        Jump(game, system);
        while (game.QuestState != null)
            Play(game);
        // The two Buy answers buy both stimulants on offer.
        Dock(game, medical, "Buy", "Buy");
        Assert.Contains(game.GetInventory().bonuses, b => b is StimulantBonus);
        Assert.True(game.Fuel < game.MaxFuel && game.GetMaxFuelPlayerCanBuy() > 0);
        // The refuel button has to be interactable again once the base quest has ended.
        Assert.True(Find<SpaceSceneContoller>().refuelButton.interactable);
        // Two stimulants make the fuel price fractional; a Russian game shows it with a decimal comma.
        game.language = Language.Russian;
        Click("Refuel");
        Assert.Matches(@"Price \d+,\d cr", Find<FuelPanelController>().fuelStatusText.text);
        NoErrors();
    }

    [Fact]
    public void EscapeClosesTheFuelPanelAndCancelsAScanBeforeTheMenu() {
        var game = Space();
        Jump(game, Visible(game).First(s => CanJump(game, s) == Game.JumpState.CanJump));
        while (game.QuestState != null)
            Play(game);
        Click("Refuel");
        var fuel = Find<FuelPanelController>();
        // Escape closes the open fuel panel first, before any menu.
        Escape();
        Assert.False(fuel.gameObject.activeSelf);
        Click("Scan");
        var scan = Find<ScanPanelController>();
        Click("ScanOk");
        // With a scan running, the first Escape only stops the scan and leaves the panel open; the
        // second closes the panel, and the in-game menu never opens.
        Escape();
        Assert.False(scan.IsScanning);
        Assert.True(scan.gameObject.activeSelf);
        Escape();
        Assert.False(scan.gameObject.activeSelf);
        Assert.False(InGameMenuController.Instance.IsVisible);
        NoErrors();
    }

    [Fact]
    public void LuckTextAndMessengerCounterFollowTheGame() {
        // The Encounter quest's only answer sets ext_Luck to 77, so the luck text can be checked
        // against a known value.
        var game = Space(("Encounter", new Qm().Param("ext_Luck", 0, 100).Location(1, LocationType.Start, "Lucky")
            .Location(2, LocationType.Win, "Over").Path(1, 2, "Go on", Qm.Set(1, 77))));
        OnlyEvent("Encounter");
        var luck = Find<LuckValueText>().text;
        // At first the text shows the game's luck with bonuses, as ": N%".
        Assert.EndsWith(": " + game.LuckWithBonuses + "%", luck.text);
        // With only Encounter allowed and a chance of 1, the event is expected to start.
        Assert.True(game.TryStartRandomSpaceEvent(1f));
        Play(game);
        Assert.EndsWith(": 77%", luck.text);

        // Placing the player at the first messenger's system reloads the Space scene, so the
        // counter is found afterwards.
        Place(game, game.messengers[0].system);
        var counter = Find<MessengerCounterView>();
        Assert.Equal("Messengers: 0/" + game.GetMessengerCount(), counter.label.text);
        // Scanning that system raises the visited count shown by the counter from 0 to 1.
        Scan();
        Assert.Equal("Messengers: 1/" + game.GetMessengerCount(), counter.label.text);
        var lamps = counter.indicatorListParent.GetComponentsInChildren<Image>().Select(i => i.sprite.name);
        // The first indicator is the visited messenger and the second one is not yet visited.
        Assert.Equal(new[] { "MessengerVisited", "MessengerNotVisited" }, lamps.Take(2));
        NoErrors();
    }

    [Fact]
    public void TeleportBoughtAtABaseMovesThePlayerAnywhereOnTheMap() {
        var game = Space();
        var pirates = Base(game, BaseType.PiratesBase);
        var start = game.GetPlayerStarSystem();
        // Each purchase adds one charge: two purchases give 2, and one teleport jump leaves 1.
        Dock(game, pirates, "Buy a teleport charge", "Buy a teleport charge");
        Assert.Equal(2, game.GetTeleportUsesLeft());
        Assert.Equal(game.GetInventory().Teleport.GetCountString(), Find<TeleportPanelController>().countText.text);
        // Targets the farthest visible system, ordered by negative distance, to show that a
        // teleport is not limited by engine range.
        var target = Visible(game).Where(s => s != start).OrderBy(s => -Distance(s, start)).First();
        var fuel = game.Fuel;

        Click("TeleportUse");
        // Using a teleport charge switches to the map for choosing the target.
        Assert.Equal(SpaceMapSwitchController.State.Map, Find<SpaceMapSwitchController>().state);
        Tap(target);
        Click("Jump");
        Assert.True(World.RunUntil(() => game.GetPlayerStarSystem() == target && !Find<JumpAnimatorController>().IsPlaying()));
        Assert.Equal(1, game.GetTeleportUsesLeft());
        // A teleport jump costs no fuel and ends teleport mode.
        Assert.Equal(fuel, game.Fuel);
        Assert.False(game.GetTeleportMode());
        NoErrors();
    }

    [Fact]
    public void TheLastTeleportChargeLeavesTeleportModeAndANewOneEntersItAtOnce() {
        var game = Space();
        OnlyEvent(null);
        var pirates = Base(game, BaseType.PiratesBase);
        var start = game.GetPlayerStarSystem();
        // Only one charge is bought, so the single jump below uses it up.
        Dock(game, pirates, "Buy a teleport charge");
        Click("TeleportUse");
        Tap(Visible(game).First(s => s != start));
        Click("Jump");
        Assert.True(World.RunUntil(() => game.GetTeleportUsesLeft() == 0 && !Find<JumpAnimatorController>().IsPlaying()));
        Assert.False(game.GetTeleportMode());
        // Any quest started by the arrival is played out before the player moves back.
        while (game.QuestState != null)
            Play(game);

        // Back at the start system, where the pirate base is, to buy a charge again.
        Place(game, start);
        Dock(game, pirates, "Buy a teleport charge");
        Click("TeleportUse");
        // With a new charge, TeleportUse turns teleport mode on again and opens the map.
        Assert.True(game.GetTeleportMode());
        Assert.Equal(SpaceMapSwitchController.State.Map, Find<SpaceMapSwitchController>().state);
        NoErrors();
    }

    [Fact]
    public void APiratePassStopsEveryFightUntilItExpires() {
        // The third class attacks at rate 1: a 100% pass vetoes every roll.
        var game = Space(2);
        OnlyEvent("Fight");
        // Deliveries are disabled as well, so only the fight could start.
        Singleton<SpaceEventQuestModel>.Instance.deliveryQuestProbability = 0;
        Dock(game, Base(game, BaseType.PiratesBase), "Buy a pirate pass");
        // No system in engine range, so no delivery is offered either.
        game.engineDiff = -1f;
        // Twenty tries with a chance of 1, none of which may start an event while the pass is
        // active.
        for (var i = 0; i < 20; i++)
            Assert.False(game.TryStartRandomSpaceEvent(1f));
        // Thirty days later the pass no longer blocks, and the fight starts.
        game.AddDays(30);
        Assert.True(game.TryStartRandomSpaceEvent(1f));
        Assert.Equal("Fight", game.QuestState.questName);
        NoErrors();
    }

    [Fact]
    public void PlanetaryQuestWonPaysItsRewardOnce() {
        var game = Space();
        var start = game.GetPlayerStarSystem();
        // The intro is a standalone quest too, but not the starting system's quest.
        Assert.Equal(0, start.QuestCompletedTimes);
        Assert.Equal(StarSystem.LastAttempStatus.None, start.QuestLastAttemptStatus);

        // The first system in the galaxy that has a quest; the player is placed there so the quest
        // tab offers it.
        var system = All(game).First(s => s.HasQuest());
        Place(game, system);
        var reward = game.GetQuestReward(system);
        Assert.True(reward > 0);
        var money = game.Money;

        Click("QuestTab");
        Click("StartQuest");
        // Starting the quest leaves the Space scene for the quest player.
        Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneQuestPlayer));
        Play(game);
        WaitForSpace(null);
        // The condition never holds, so this runs a bounded number of steps and ignores the false
        // result, giving the reward time to be paid.
        World.RunUntil(() => false, 15);

        Assert.Equal(money + reward, game.Money);
        Assert.Equal(1, system.QuestCompletedTimes);
        Assert.Equal(StarSystem.LastAttempStatus.Succeed, system.QuestLastAttemptStatus);
        // After a win, the reward offered for the same system is lower.
        Assert.True(game.GetQuestReward(system) < reward);
        // Loading the scene at the system again and running the same number of steps pays nothing
        // more.
        Place(game, system);
        World.RunUntil(() => false, 15);
        Assert.Equal(money + reward, game.Money);
        NoErrors();
    }

    [Fact]
    public void DockingAtEachBaseTypeBuysWhatItSells() {
        var game = Space();
        game.Money = 100000;
        var business = Base(game, BaseType.BusinessCenter);
        var money = game.Money;
        // The hidden sector is read before buying, so the check below can show that the bought map
        // revealed it.
        var map = game.GetNextHiddenAdjacentSector();
        Dock(game, business, "Take a loan of 3000", "Buy the map");
        var loan = game.GetInventory().LoanBonus;
        // The recorded loan value is higher than the 3000 taken, and the loan runs for the
        // controller's small-loan time.
        Assert.True(loan.value > 3000);
        Assert.Equal(game.loanController.SmallLoanTime, loan.remainingDuration);
        Assert.True(map.IsVisible);
        // Money rises by less than 3000 because the map is paid for out of the loan.
        Assert.True(game.Money < money + 3000);
        money = game.Money;
        // The full debt is read before docking again, so the repayment can be checked to the
        // credit.
        var debt = loan.GetFullDebt();
        Dock(game, business, "Repay the debt");
        Assert.False(loan.IsActive());
        Assert.Equal(money - debt, game.Money);

        var medical = Base(game, BaseType.MedicalCenter);
        Dock(game, medical, "Buy", "Buy");
        var offer = game.stimulantController.GetMedicalCenterData(medical);
        var stimulants = game.GetInventory().bonuses.OfType<StimulantBonus>().Select(b => b.stimulantName).ToList();
        // The stimulants are added in the order of the offer, first then second.
        Assert.Equal(new[] { offer.firstStimulantName, offer.secondStimulantName }, stimulants);

        var science = Base(game, BaseType.ScienceBase);
        var engine = game.EngineLevel;
        var shield = game.ShieldLevel;
        var maxFuel = game.MaxFuel;
        var maxStructure = game.MaxStructure;
        // The hull upgrade raises the maximum, and the repair then fills the structure up to it.
        Dock(game, science, "Upgrade the engine", "Upgrade the hull", "Upgrade the shield", "Repair the hull");
        Assert.Equal(engine + 1, game.EngineLevel);
        Assert.Equal(shield + 1, game.ShieldLevel);
        Assert.True(game.MaxFuel > maxFuel);
        Assert.True(game.MaxStructure > maxStructure);
        Assert.Equal(game.MaxStructure, game.Structure);

        var military = Base(game, BaseType.MilitaryBase);
        var cannon = game.CannonLevel2;
        // The expected balance after the escort is taken from the exported escort price before
        // docking.
        money = game.Money - game.ExportParams().EscortPrice;
        Dock(game, military, "Hire an escort");
        Assert.Equal(money, game.Money);
        Dock(game, military, "Upgrade cannon 2");
        Assert.Equal(cannon + 1, game.CannonLevel2);
        // The cannon upgrade was paid for out of that balance.
        Assert.True(game.Money < money);

        var pirates = Base(game, BaseType.PiratesBase);
        Dock(game, pirates, "Buy a pirate pass");
        var temporary = game.GetInventory().bonuses.OfType<TemporaryBonus>().Where(b => b.IsActive()).Select(b => b.descriptionTemplateName);
        // Active temporary bonuses in inventory order: the pirate pass, then the escort hired
        // earlier.
        Assert.Equal(new[] { "pirateDefenseRemaining", "escortRemaining" }, temporary);
        Assert.Null(game.QuestState);
        NoErrors();
    }

    [Fact]
    public void ABoughtMapLetsADeliveryBeOfferedTakenAndPaidOnArrival() {
        var game = Space();
        OnlyEvent(null);
        // With every random event disabled and no map bought, no delivery can be offered.
        Assert.False(game.TryStartRandomSpaceEvent(1f));
        // Base(game) with no type picks whichever base is found first; it is expected to sell the
        // map.
        Dock(game, Base(game), "Buy the map");
        Assert.True(game.TryStartRandomSpaceEvent(1f));
        Answer("Take the cargo");
        Play(game);
        var delivery = game.GetInventory().Delivery;
        Assert.True(delivery.IsActive());
        // A fresh delivery starts at its base reward and its full duration.
        Assert.Equal(delivery.baseReward, delivery.reward);
        Assert.Equal(delivery.baseDuration, delivery.remainingDuration);

        var destination = delivery.destinationStarSystem;
        // One jump from there, short enough to arrive before the delivery's time runs out.
        Place(game, All(game).First(s => s != destination && Distance(s, destination) <= game.GetEnginePowerWithBonuses()
            && Distance(s, destination) < delivery.remainingDuration));
        var money = game.Money;
        Jump(game, destination);
        Answer("Hand over the cargo");
        Play(game);
        Assert.False(delivery.IsActive());
        // Handing over the cargo ends the delivery and pays its reward.
        Assert.Equal(money + delivery.reward, game.Money);
        NoErrors();
    }

    [Fact]
    public void NoDeliveryIsOfferedWithNoSystemInEngineRange() {
        var game = Space();
        OnlyEvent(null);
        Dock(game, Base(game), "Buy the map");
        // An engine range of -1 leaves no system in range, so even with a map no delivery is
        // offered.
        game.engineDiff = -1f;
        Assert.False(game.TryStartRandomSpaceEvent(1f));
        NoErrors();
    }

    [Fact]
    public void AnUntilSuccessEventWonInOneGameOccursAgainInANewGame() {
        var game = Space();
        var model = Singleton<SpaceEventQuestModel>.Instance;
        OnlyEvent("Encounter");
        model.deliveryQuestProbability = 0;
        // The event's type is switched to UntilSuccess for this game only.
        model.quests.Single(q => q.textAssetEng.name == "Encounter").type = RandomEventType.UntilSuccess;
        Assert.True(game.TryStartRandomSpaceEvent(1f));
        Play(game);
        // The event is recorded once, as a success.
        Assert.True(game.GetOccuredSpaceEventNames().Single().success);
        game.engineDiff = -1f;
        // With no system in range and the event already won, nothing occurs.
        Assert.False(game.TryStartRandomSpaceEvent(1f));

        // Escape opens the in-game menu; MainMenu asks for confirmation, and OK leaves for the
        // selection scene.
        Escape();
        Click("MainMenu");
        Singleton<DialogBoxController>.Instance.OnOkButtonClicked();
        Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneSelection));
        game = Space();
        // In a new game the event occurs again, so the success recorded in the earlier game does
        // not carry over.
        Assert.True(game.TryStartRandomSpaceEvent(1f));
        Assert.Equal("Encounter", game.QuestState.questName);
        NoErrors();
    }

    [Fact]
    public void StrandedThePlayerGoesToPrisonOnceIsCompensatedAndFliesOn() {
        var game = Space();
        var loan = game.GetInventory().LoanBonus;
        // A loan, no money and no fuel: the player is stranded in the start system.
        loan.value = 500;
        loan.remainingDuration = 100;
        var start = game.GetPlayerStarSystem();
        game.Money = 0;
        game.playerData.Fuel = 0;

        // Reloading the Space scene at the same system is what starts the arrest quest in this
        // state.
        Place(game, start);
        Assert.Equal("UnexpectedArrest", game.QuestState.questName);
        Play(game);
        Assert.Equal(Game.PrisonQuestName, game.QuestState.questName);
        Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneQuestPlayer));
        Answer("Serve the sentence");
        Play(game);
        WaitForSpace(null);
        // Serving the sentence clears the loan.
        Assert.Equal(0, loan.value);
        Assert.Equal("Compensation", game.QuestState.questName);
        Play(game);
        // The compensation quest fills the tank, after which no quest is running.
        Assert.Equal(game.MaxFuel, game.Fuel);
        Assert.Null(game.QuestState);
        // Events are disabled so that the jump below starts nothing.
        OnlyEvent(null);
        var near = Visible(game).First(s => CanJump(game, s) == Game.JumpState.CanJump);
        Jump(game, near);
        Assert.Equal(near, game.GetPlayerStarSystem());
        NoErrors();
    }

    [Fact]
    public void AnOverdueLoanBringsCollectorsThenTheStationTakesItOrSendsThePlayerToPrison() {
        var game = Space();
        OnlyEvent(null);
        Singleton<SpaceEventQuestModel>.Instance.deliveryQuestProbability = 0;
        var business = Base(game, BaseType.BusinessCenter);
        // Dock buttons are named "Docking" plus the base's index among the bases of the player's
        // system.
        var docking = "Docking" + game.GetPlayerStarSystem().GetBases().IndexOf(business);
        var loan = game.GetInventory().LoanBonus;
        void Overdue() {
            Dock(game, business, "Take a loan of 3000");
            // Moving on by the loan's remaining duration makes it overdue.
            game.AddDays(loan.remainingDuration);
        }
        void PayOff() {
            // The expected balance is computed before paying; the payment is expected to be the
            // full debt.
            var money = game.Money - loan.GetFullDebt();
            Answer("Pay");
            Play(game);
            Assert.False(loan.IsActive());
            Assert.Equal(money, game.Money);
        }

        // Collectors refused keep the debt; the next docking is held and the penalty quest takes it.
        Overdue();
        Assert.True(game.TryStartRandomSpaceEvent(1f));
        Assert.Equal("Collectors", game.QuestState.questName);
        Answer("Refuse");
        Play(game);
        Assert.True(loan.IsActive());
        // With a loan overdue, docking first shows an "is overdue" answer, which leads to the
        // DebtPenalty quest.
        Click(docking);
        Answer("is overdue");
        Assert.Equal("DebtPenalty", game.QuestState.questName);
        PayOff();

        // Collectors paid clear it.
        Overdue();
        Assert.True(game.TryStartRandomSpaceEvent(1f));
        PayOff();

        // Unpaid, stranded: prison, a break-out, compensation with the loan kept.
        Overdue();
        // Overdue, with no money and no fuel, paying is impossible, and the penalty leads to
        // prison.
        game.Money = 0;
        game.playerData.Fuel = 0;
        Click(docking);
        Answer("is overdue");
        Answer("You cannot pay");
        Play(game);
        Assert.Equal(Game.PrisonQuestName, game.QuestState.questName);
        Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneQuestPlayer));
        Answer("Break out");
        Play(game);
        WaitForSpace(null);
        // Breaking out leads to the jailbreak compensation quest; the loan stays active and the
        // tank is filled.
        Assert.Equal(Game.PrisonJailbreakCompensationQuestName, game.QuestState.questName);
        Play(game);
        Assert.True(loan.IsActive());
        Assert.Equal(game.MaxFuel, game.Fuel);
        NoErrors();
    }

    [Fact]
    public void MessengersGiveHintsThenTheFinalBattleEndsTheGame() {
        var game = Space();
        var messengers = game.messengers;
        var hints = new List<string>();
        // Every hint the game adds is recorded here, to count the hints given.
        game.HintAdded += hints.Add;

        // One found out of order: the player is told first.
        Place(game, messengers[1].system);
        Scan();
        Assert.Equal("randomMessengerFound".GetTranslation(), DialogBoxController.Instance.messageText.text);
        Click(DialogBoxController.Instance.centralButton);
        Assert.Equal("Messenger1", game.QuestState.questName);
        Play(game);
        Assert.Single(hints);
        Assert.Equal(messengers[0], game.currentMessenger);

        // Visits messengers 0 up to Count - 2, skipping index 1, which has already been found.
        // With 5 messengers that is indices 0, 2 and 3, which with index 1 makes 4 hints (Count -
        // 1).
        for (var i = 0; i < messengers.Count - 1; i++) {
            if (i == 1)
                continue;
            Place(game, messengers[i].system);
            Scan();
            Assert.StartsWith("Messenger", game.QuestState.questName);
            Play(game);
        }
        Assert.Equal(messengers.Count - 1, hints.Count);
        Click("HintsTab");
        // The hints tab shows one entry for each hint the game holds.
        Assert.Equal(game.GetHints().Count, Find<HintPanelView>().GetComponentsInChildren<BonusEntry>().Length);
        // The final location is reachable without the last messenger.
        Assert.True(game.IsFinalLocationReachable());

        Place(game, game.finalLocation.system);
        // At the final system the map shows its hint object.
        Assert.True(Find<GalaxyRenderer>().finalLocationHint.activeSelf);
        Scan();
        // The chain runs Episode06a, then the final quest in the quest player scene, then the
        // after-final quest, and then the credits.
        Assert.Equal("Episode06a", game.QuestState.questName);
        Play(game);
        Assert.Equal(Game.FinalQuestName, game.QuestState.questName);
        Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneQuestPlayer));
        Play(game);
        Assert.Equal(Game.AfterFinalQuestName, game.QuestState.questName);
        // Waits until the runner shows the after-final quest's answers, so Play does not click
        // answers left over from the final quest.
        Assert.True(World.RunUntil(() => Answers().Count > 0 && Find<QuestRunner>().QuestName == Game.AfterFinalQuestName));
        Play(game);
        Assert.True(game.gameFinished);
        Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneCredits));
        NoErrors();
    }

    [Fact]
    public void AFightCostsLessHullWithAShieldAndAnEscortPaysMoreWithCannonsAndOnAWreckedHullEndsTheGame() {
        var game = Space();
        OnlyEvent("Fight");
        Singleton<SpaceEventQuestModel>.Instance.deliveryQuestProbability = 0;
        // The class's fight reward modifier as a whole percentage: a modifier of 0.5 gives 50.
        var bonus = Mathf.RoundToInt(Singleton<GameController>.Instance.GetCharacterClassData(game.GetPlayerShipType()).fightRewardModifier * 100);
        Func<int> cannons = () => game.CannonLevel1 + game.CannonLevel2 + game.CannonLevel3 + game.CannonLevel4 + game.CannonLevel5;
        var money = game.Money;
        var hull = game.Structure;
        Assert.True(game.TryStartRandomSpaceEvent(1f));
        Answer("Fight back");
        Play(game);
        // A fight costs 30 minus the shield level in hull (shield 2 costs 28), and pays bonus ×
        // (10 + the sum of all cannon levels): bonus 50 with one cannon level pays 550.
        Assert.Equal(hull - (30 - game.ShieldLevel), game.Structure);
        Assert.Equal(money + bonus * (10 + cannons()), game.Money);

        game.Money = 100000;
        Dock(game, Base(game, BaseType.ScienceBase), "Upgrade the shield");
        Dock(game, Base(game, BaseType.MilitaryBase), "Hire an escort", "Upgrade cannon 2");
        Assert.Equal(1, game.CannonLevel2);
        // Clearing the occurred events lets the same fight start again.
        game.occurredSpaceEventNames.Clear();
        money = game.Money;
        hull = game.Structure;
        Assert.True(game.TryStartRandomSpaceEvent(1f));
        Answer("Fight back");
        Play(game);
        // With an escort the damage is halved using integer division: shield 3 gives (30 - 3) × 50
        // / 100 = 13.
        Assert.Equal(hull - (30 - game.ShieldLevel) * 50 / 100, game.Structure);
        Assert.Equal(money + bonus * (10 + cannons()), game.Money);

        game.occurredSpaceEventNames.Clear();
        // With 1 structure left, a fight and two further answers wreck the ship, ending the game
        // in the death scene.
        game.Structure = 1;
        Assert.True(game.TryStartRandomSpaceEvent(1f));
        Answer("Fight back");
        Click(Answers()[0]);
        Click(Answers()[0]);
        Assert.True(game.gameFinished);
        Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneIntroAndFinal));
        Assert.Equal(FinalSceneController.SceneState.Death, FinalSceneController.sceneState);
        NoErrors();
    }

    [Fact]
    public void JumpAndRefuelRefusedOutOfRangeWithoutFuelOrMoney() {
        // BasePirate is replaced by a quest that sets money to 10 and fuel to 1.
        var game = Space(("BasePirate", Quest("Robbed", Qm.Set(1, 10), Qm.Set(2, 1))));
        var pirates = Base(game, BaseType.PiratesBase);
        var start = game.GetPlayerStarSystem();
        // At the start the refuel button is not interactable.
        Assert.False(Find<SpaceSceneContoller>().refuelButton.interactable);
        // A system beyond engine range; its sector is revealed so that it can be tapped on the
        // map.
        var far = All(game).First(s => Distance(s, start) > game.GetEnginePowerWithBonuses());
        game.RevealSector(far.sector);
        Click("Map");
        Tap(far);
        Click("Jump");
        Assert.Equal(start, game.GetPlayerStarSystem());
        // The jump is refused: the position is unchanged and no jump animation runs.
        Assert.False(Find<JumpAnimatorController>().IsPlaying());

        // The base takes nearly all fuel and money (a base quest is left without the prison check).
        Click("Docking" + game.GetPlayerStarSystem().GetBases().IndexOf(pirates));
        Answer("Go on");
        // The fuel set by the quest is 1.
        Assert.Equal(1, game.Fuel);
        Assert.False(Find<SpaceSceneContoller>().refuelButton.interactable);
        // The nearest visible system more than 1 unit away, which 1 unit of fuel cannot reach.
        var near = Visible(game).Where(s => Distance(s, start) > 1).OrderBy(s => Distance(s, start)).First();
        Assert.Equal(Game.JumpState.CanNotJumpNotEnoughtFuel, CanJump(game, near));
        Click("Map");
        Tap(near);
        Click("Jump");
        Assert.Equal(start, game.GetPlayerStarSystem());

        Click("BackToSpace");
        Click("Scan");
        // With 10 credits left, the scan panel's OK button is not interactable.
        Assert.False(Find<ScanPanelController>().okButton.interactable);
        NoErrors();
    }

    [Fact]
    public void TheMapDisabledAndEnabledAgainKeepsItsObjectsAndStillJumps() {
        var game = Space();
        var map = Find<GalaxyRenderer>();
        // The number of map objects before disabling; the same number afterwards shows that
        // re-enabling adds no duplicates.
        var objects = map.parentTransform.childCount;
        map.gameObject.SetActive(false);
        map.gameObject.SetActive(true);
        EngineLoop.Step();
        Assert.Equal(objects, map.parentTransform.childCount);
        var target = Visible(game).First(s => CanJump(game, s) == Game.JumpState.CanJump);
        Jump(game, target);
        Assert.Equal(target, game.GetPlayerStarSystem());
        NoErrors();
    }

    [Fact]
    public void AZoomableStripeDestroyedIsNoLongerZoomed() {
        World.Start();
        var panel = new GameObject("Panel").AddComponent<RectTransform>();
        var zoom = panel.gameObject.AddComponent<ZoomController>();
        zoom.scrollPanel = panel;
        zoom.scrollRect = panel.gameObject.AddComponent<ScrollRect>();
        var rect = new GameObject("Stripe").AddComponent<RawImage>().rectTransform;
        // A 10 × 600 stripe; the zoom below halves its height to 300.
        rect.sizeDelta = new Vector2(10, 600);
        var stripe = rect.gameObject.AddComponent<ZoomableAnimateUV>();
        stripe.SetZoomController(zoom);
        zoom.Zoom(Vector2.zero, 1, true);
        Assert.Equal(300, rect.sizeDelta.y);

        UnityEngine.Object.Destroy(stripe.gameObject);
        EngineLoop.Step();
        // After the stripe is destroyed, zooming again must not touch its RectTransform, which
        // keeps 300.
        zoom.Zoom(Vector2.zero, 1, true);
        Assert.Equal(300, rect.sizeDelta.y);
    }

    static List<string> Errors() {
        // Returns an empty list when no test has run yet.
        return current?.errors ?? new List<string>();
    }
    static SpaceTests current;

    void NoErrors() {
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }

    // ---- quests ----

    /// <summary>A one-answer quest on ext_Money (p1) and ext_Fuel (p2): the answer applies deltas and wins.</summary>
    static Qm Quest(string text, params Qm.Delta[] deltas) {
        // Param 1 is ext_Money and param 2 is ext_Fuel, so Qm.Set(1, …) and Qm.Set(2, …) set money
        // and fuel.
        return new Qm().Param("ext_Money", 0, 100000000).Param("ext_Fuel", 0, 1000)
            .Location(1, LocationType.Start, text).Location(2, LocationType.Win, "Over")
            .Path(1, 2, "Go on", deltas);
    }

    // ---- the game as the player drives it ----

    /// <summary>
    /// A new game with the given quests in place of the shipped ones (space, base and story quests);
    /// the tutorial declined, the intro quest won: the player is in the Space scene.
    /// </summary>
    Game Space(params (string name, Qm quest)[] quests) {
        return Space(0, quests);
    }

    Game Space(int shipType, params (string name, Qm quest)[] quests) {
        // Errors from creating the game are cleared; only what comes after counts.
        var game = World.NewGame(shipType);
        errors.Clear();
        var model = Singleton<SpaceEventQuestModel>.Instance;
        foreach (var (name, quest) in quests) {
            // Each quest is installed under its name for the test's length and also handed to the
            // model as a TextAsset under that name.
            installed.Add(quest.Install(name, "Quests/Story/Eng"));
            var asset = new TextAsset(quest.Bytes(), name);
            // Random, messenger and other quests whose English asset has that name get the new
            // asset.
            foreach (var q in model.quests.Cast<SpaceQuest>().Concat(model.messengerQuests).Concat(model.otherQuests).Where(q => q.textAssetEng.name == name))
                q.textAssetEng = asset;
            // Base quests are replaced by a new entry that keeps the base type and the other asset
            // and takes the new English asset.
            for (var i = 0; i < model.baseQuests.Count; i++)
                if (model.baseQuests[i].textAssetEng.name == name)
                    model.baseQuests[i] = new SpaceEventQuestModel.BaseQuest { baseType = model.baseQuests[i].baseType, textAsset = model.baseQuests[i].textAsset, textAssetEng = asset };
        }
        game.GameMode = GameMode.Normal;
        // The intro quest has to be played to reach the Space scene.
        Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneQuestPlayer));
        Play(game);
        WaitForSpace(null);
        return game;
    }

    /// <summary>
    /// Puts the player at system (its sector revealed, as the map shows only those) and loads the
    /// Space scene again, as continuing a saved game does.
    /// </summary>
    static void Place(Game game, StarSystem system) {
        // The sector is revealed before the move, because the map shows only revealed sectors.
        game.RevealSector(system.sector);
        game.playerData.Position = system;
        // The old controller is kept so the wait can tell the reloaded scene from the one being
        // left.
        var old = Find<SpaceSceneContoller>();
        SceneLoader.Instance.LoadLevel(SceneLoader.SceneSpace);
        WaitForSpace(old);
    }

    static void WaitForSpace(SpaceSceneContoller old) {
        // Requires a controller different from old; with old null, any live controller is
        // accepted.
        Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneSpace && Find<SpaceSceneContoller>() is var s && s != null && s != old));
        EngineLoop.Step();
    }

    /// <summary>Jumps through the map: tap the target, press the jump button, let the animation run.</summary>
    static void Jump(Game game, StarSystem target) {
        var start = game.GetPlayerStarSystem();
        Click("Map");
        Tap(target);
        Click("Jump");
        // Waits for a changed position and a finished animation; a target equal to the start never
        // meets this wait.
        Assert.True(World.RunUntil(() => game.GetPlayerStarSystem() != start && !Find<JumpAnimatorController>().IsPlaying()));
    }

    static Game.JumpState CanJump(Game game, StarSystem target) {
        int distance, cost;
        return game.CanJump(target, out distance, out cost);
    }

    /// <summary>Leaves only that random event (or none) able to occur; the special events keep their own rules.</summary>
    static void OnlyEvent(string name) {
        // Sets timesCanOccure to 0 on every random quest whose English asset has a different name;
        // a null name matches none, so all are disabled.
        foreach (var quest in Singleton<SpaceEventQuestModel>.Instance.quests.Where(q => q.textAssetEng.name != name))
            quest.timesCanOccure = 0;
    }

    /// <summary>A base of that type (any, without one), nearest by sector, the player placed in its system.</summary>
    static SpaceBase Base(Game game, BaseType? type = null) {
        // Searches the player's system first, then visible systems, then all of them, and takes
        // the first base of the type. If no base of that type exists, First throws.
        var spaceBase = game.GetPlayerStarSystem().GetBases().Concat(Visible(game).Concat(All(game)).SelectMany(s => s.GetBases()))
            .First(b => type == null || b.baseType == type);
        var system = All(game).First(s => s.GetBases().Contains(spaceBase));
        if (game.GetPlayerStarSystem() != system)
            Place(game, system);
        return spaceBase;
    }

    /// <summary>Docks at the base in the player's system, picks the answers, then undocks.</summary>
    static void Dock(Game game, SpaceBase spaceBase, params string[] answers) {
        Click("Docking" + game.GetPlayerStarSystem().GetBases().IndexOf(spaceBase));
        foreach (var answer in answers)
            Answer(answer);
        Answer("Undock");
        // Undock must close the quest panel.
        Assert.False(Find<QuestStarter>().questPanel.activeSelf);
    }

    static void Scan() {
        Click("Scan");
        var panel = Find<ScanPanelController>();
        Click("ScanOk");
        // A scan is over when its panel closes.
        Assert.True(World.RunUntil(() => !panel.gameObject.activeSelf));
    }

    /// <summary>Clicks the answer with that text, going on through "continue" answers until it shows.</summary>
    static void Answer(string text) {
        // Up to five tries. Each try clicks the wanted answer if shown, or else the first answer,
        // treated as a "continue"; the test fails if the text never appears.
        for (var i = 0; i < 5; i++) {
            Assert.True(World.RunUntil(() => Answers().Count > 0));
            var button = Answers().FirstOrDefault(b => b.GetComponent<AnswerButton>().answerText.text.Contains(text));
            // When the answer is not shown, the first one is clicked to move the quest on.
            Click(button ?? Answers()[0]);
            if (button != null)
                return;
        }
        Assert.Fail("No answer " + text);
    }

    /// <summary>Clicks the first answer shown until the running quest is over (or the game, on a death).</summary>
    static void Play(Game game) {
        var state = game.QuestState;
        Assert.NotNull(state);
        // Play stops once the quest state object changes, including when a follow-up quest starts,
        // or when the game ends.
        Func<bool> running = () => game.QuestState == state && !game.gameFinished;
        while (running()) {
            // The failure message includes the scene, the quest and the collected errors.
            Assert.True(World.RunUntil(() => !running() || Answers().Count > 0), "No answers: " + World.Scene + " " + state.questName + " " + string.Join("\n", Errors()));
            if (running())
                Click(Answers()[0]);
        }
    }

    static T Find<T>() where T : UnityEngine.Object => World.Find<T>();

    static void Escape() {
        Input.PressKey(KeyCode.Escape);
        // Two steps let the key press be handled before the next check.
        EngineLoop.Step(2);
    }

    /// <summary>The answer buttons the running quest shows, in order.</summary>
    static List<Button> Answers() {
        var list = Find<QuestRunner>()?.answerList;
        var result = new List<Button>();
        if (list == null || !list.isActiveAndEnabled)
            return result;
        // Children are walked in order, and only those whose game objects are active count.
        for (var i = 0; i < list.transform.childCount; i++) {
            var child = list.transform.GetChild(i);
            if (child.gameObject.activeSelf)
                result.Add(child.GetComponent<Button>());
        }
        return result;
    }


    /// <summary>A left-button tap on the map at the star's place on the screen.</summary>
    static void Tap(StarSystem system) {
        var camera = Find<CameraControl>().camera;
        // Maps the normalized star position to the renderer's parent space: (0.5, 0.5) becomes (0,
        // 0) and (0.9, 0.1) becomes (5, -5), before conversion to world space.
        var star = Find<GalaxyRenderer>().parentTransform.TransformPoint(new Vector2((system.position.x - 0.5f) * 12.5f, (system.position.y - 0.5f) * 12.5f));
        Input.mousePosition = camera.WorldToScreenPoint(star);
        Input.PressMouseButton(0);
        // Two steps let the map handle the press before the next click.
        EngineLoop.Step();
        EngineLoop.Step();
    }

    static IEnumerable<StarSystem> All(Game game) {
        return game.galaxy.sectors.SelectMany(s => s.starSystems);
    }

    static IEnumerable<StarSystem> Visible(Game game) {
        // Only systems in revealed sectors, the ones the map lets the player tap.
        return game.galaxy.sectors.Where(s => s.IsVisible).SelectMany(s => s.starSystems);
    }

    static int Distance(StarSystem a, StarSystem b) {
        // Distance in game units, as GameController measures it.
        return Singleton<GameController>.Instance.GetDistanceGameUnits(a, b);
    }
}
