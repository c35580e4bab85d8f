/*
 * Holds the player's bonuses in one list and forwards per-bonus calls to each of them.
 * CreateDefault builds the starting set and binds each bonus to this inventory. BindGame then
 * binds them to the Game and hooks date changes, which age the stimulant bonuses. Add and Remove
 * change the list and raise BonusUpdated, and Add also replaces a stimulant of the same name.
 */
using System.Collections.Generic;
using System;
using Assets.Scripts.Game.Bonuses.Stimulants;
using FullSerializer;

[fsObject]
public class Inventory {
    Game game;
    public event Action<Bonus> BonusUpdated;

    public List<Bonus> bonuses = new List<Bonus>();

    public TeleportBonus Teleport { get; set; }
    public LoanBonus LoanBonus { get; set; }
    public Delivery Delivery { get; set; }

    /// <summary>
    /// Appends to bonuses without clearing it, so a second call adds a second set; it must run
    /// before BindGame so that the new bonuses get the game.
    /// </summary>
    public void CreateDefault() {
        Teleport = new TeleportBonus(0);
        bonuses.Add(Teleport);

        // Each bonus is built from the PlayerParams keys it reads and writes.
        bonuses.Add(new TemporaryBonus(new TemporaryBonus.ParamNames(
            PlayerParams.KeyPirateDefenceRate,
            PlayerParams.KeyPirateDefenceDuration), "pirateDefenseRemaining"));

        bonuses.Add(new TemporaryBonus(new TemporaryBonus.ParamNames(
            PlayerParams.KeyEscortRate,
            PlayerParams.KeyEscortDuration), "escortRemaining"));

        Delivery = new Delivery(PlayerParams.KeyDeliveryState,
            "ext_DeliveryPayment", "deliveryRemaining");
        bonuses.Add(Delivery);

        LoanBonus = new LoanBonus(
            new LoanBonus.LoanParamNames(PlayerParams.KeyLoanValue,
            PlayerParams.KeyLoanDuration, PlayerParams.KeyLoanPercent), "loanNormal");
        bonuses.Add(LoanBonus);

        BindInventory();
    }

    void BindInventory() {
        for (var i = 0; i < bonuses.Count; i++) {
            var bonus = bonuses[i];
            bonus.BindInventory(this);
        }
    }

    public void BindGame(Game game) {
        this.game = game;

        for (var i = 0; i < bonuses.Count; i++) {
            var bonus = bonuses[i];
            bonus.BindGame(game);
        }
        game.DateChanged += GameOnDateChanged;
    }

    /// <summary>
    /// Each stimulant gets DaysPassed(days, 2) when more stimulants are active than 2 plus the
    /// aggregate stimulantCountBonus, and DaysPassed(days, 1) otherwise. Example: with a bonus of 0
    /// and three active stimulants, 2 &lt; 3, so the second argument is 2.
    /// </summary>
    void GameOnDateChanged(int days) {
        GetStimulantBonuses(activeStimulantBonuses);
        var aggregateData = GetAggregateStimulantData();
        var useSlowBonusDown = 2 +
            aggregateData.stimulantCountBonus < activeStimulantBonuses.Count;

        for (var i = 0; i < activeStimulantBonuses.Count; i++) {
            activeStimulantBonuses[i].DaysPassed(days,
                useSlowBonusDown
                ? 2
                : 1);
        }
    }

    public void Update(PlayerParams playerParams) {
        for (var i = 0; i < bonuses.Count; i++) {
            var bonus = bonuses[i];
            bonus.Update(playerParams);
        }
    }

    public void Export(PlayerParams playerParams) {
        for (var i = 0; i < bonuses.Count; i++) {
            var bonus = bonuses[i];
            bonus.ExportValues(playerParams);
        }
    }

    /// <summary>
    /// Scratch list shared by several methods to avoid new allocations; each caller refills it
    /// before use.
    /// </summary>
    readonly List<StimulantBonus> activeStimulantBonuses = new List<StimulantBonus>();
    /// <summary>
    /// Clears outBonuses first, then adds every StimulantBonus in list order.
    /// </summary>
    public void GetStimulantBonuses(List<StimulantBonus> outBonuses) {
        outBonuses.Clear();
        for (var i = 0; i < bonuses.Count; i++) {
            var bonus = bonuses[i];
            var stimulantBonus = bonus as StimulantBonus;
            if (stimulantBonus != null) {
                outBonuses.Add(stimulantBonus);
            }
        }
    }

    readonly StimulantData aggregateStimulantData = new StimulantData();
    /// <summary>
    /// Returns one shared instance that is cleared and rebuilt on each call, so a result kept by a
    /// caller changes on the next call.
    /// </summary>
    public StimulantData GetAggregateStimulantData() {
        aggregateStimulantData.Clear();
        GetStimulantBonuses(activeStimulantBonuses);

        var gameController = GameController.Instance;
        foreach (var bonus in activeStimulantBonuses) {
            aggregateStimulantData.Add(gameController.GetStimulantDataByName(bonus.stimulantName));
        }
        return aggregateStimulantData;
    }

    public void FireBonusUpdatedEvent(Bonus bonus) {
        if (BonusUpdated != null) {
            BonusUpdated(bonus);
        }
    }

    public void Add(Bonus bonus) {
        var stimulantBonus = bonus as StimulantBonus;
        if (stimulantBonus != null) {
            // A stimulant whose name has no data is dropped silently, and no event fires.
            if (GameController.Instance.GetStimulantDataByName(stimulantBonus.stimulantName) == null) {
                return;
            }
            GetStimulantBonuses(activeStimulantBonuses);
            // Only the first active stimulant with the same name is removed; the loop walks the
            // scratch list, not bonuses.
            foreach (var activeBonus in activeStimulantBonuses) {
                if (activeBonus.stimulantName == stimulantBonus.stimulantName) {
                    activeBonus.RemoveSelf();
                    break;
                }
            }
        }
        bonus.BindInventory(this);
        bonus.BindGame(game);

        bonuses.Add(bonus);
        FireBonusUpdatedEvent(bonus);
        // Relies on BindGame having run, since the game field is used here.
        game.UpdateState();
    }

    /// <summary>
    /// Unlike Add, this does not call game.UpdateState.
    /// </summary>
    public void Remove(Bonus bonus) {
        bonuses.Remove(bonus);
        FireBonusUpdatedEvent(bonus);
    }
}
