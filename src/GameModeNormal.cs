/*
 * Game-mode policies the game queries for refuelling, jump targets, system info, docking,
 * post-jump events and quest rewards, each acting on the Game it holds. GameModeNormal applies the
 * regular rules. GameModeTutorial inherits them and limits most of them to one tutorial quest
 * system, behind public flags it never sets itself.
 */
using System.Linq;
using FullSerializer;
using UnityEngine;

[fsObject]
public class GameModeNormal : IGameMode {
    public Game game;
    public GameModeNormal(Game game) {
        this.game = game;
    }
    public GameModeNormal() {}

    public virtual bool CanRefuel() {
        // All three must hold: the tank is below MaxFuel, the player can buy a positive amount,
        // and no quest is running.
        return game.Fuel < game.MaxFuel && game.GetMaxFuelPlayerCanBuy() > 0
            && !game.IsRunningQuest;
    }

    public virtual void DockSpaceBase(SpaceBase spaceBase) {
        // Bases outside the player's current star system are ignored, so docking elsewhere has no
        // effect.
        if (!game.GetPlayerStarSystem().Contains(spaceBase)) {
            return;
        }
        // Base data is refreshed before the quest name is looked up and started.
        game.UpdateBaseData(spaceBase);

        var eventName = game.spaceEventQuestModel.GetBaseQuestName(spaceBase);
        game.StartSpaceBaseQuest(eventName, spaceBase);
    }

    public virtual bool CanShowSystemInfo(StarSystem starSystem) {
        return true;
    }

    public virtual bool CanSetJumpTarget(StarSystem starSystem) {
        return true;
    }

    public virtual void AfterJump() {
        // The || short-circuits, so the checks run only up to the first one that returns true.
        var wasQuestRunning = game.CheckDelivery() || game.CheckShouldGoToPrison() || game.CheckShouldSeePostMessengerDialog();
        // A state-changed event fires only when no quest check returned true and no random event
        // began.
        if (!wasQuestRunning && !game.TryStartRandomSpaceEvent(Game.EventProbabilityAfterJump)) {
            game.FireStateChangedEvent();
        }
        // Jump-finished fires on every path, after any quest or event has started.
        game.FireJumpFinished();
    }

    public virtual StarSystem GetPlayerStarSystem() {
        return game.playerData.position;
    }

    public virtual bool ShouldGiveQuestReward() {
        return true;
    }
}

[fsObject]
public class GameModeTutorial : GameModeNormal {
    public bool allowRefuel;
    public bool allowSetJumpTarget;
    public bool allowShowSystemInfo;
    public StarSystem tutorialQuestSystem;
    StarSystem tutorialQuestSystemCopy;
    public GameModeTutorial(Game game, StarSystem tutorialQuestSystem) : base(game) {
        this.tutorialQuestSystem = tutorialQuestSystem;
    }
    public GameModeTutorial() : base() {}

    public override bool CanRefuel() {
        return base.CanRefuel() && allowRefuel;
    }

    public override bool CanSetJumpTarget(StarSystem starSystem) {
        // Jump targets are limited to the tutorial system, and only while allowSetJumpTarget is
        // true.
        return starSystem == tutorialQuestSystem && allowSetJumpTarget;
    }

    public override bool CanShowSystemInfo(StarSystem starSystem) {
        return starSystem == tutorialQuestSystem && allowShowSystemInfo;
    }

    /// <summary>
    /// Unlike the normal mode, this does not check that the base lies in the player's system.
    /// </summary>
    public override void DockSpaceBase(SpaceBase spaceBase) {
        game.UpdateBaseData(spaceBase);
        var quest = game.spaceEventQuestModel.GetTutorialBaseQuest(spaceBase);
        game.StartSpaceBaseQuest(quest.name, spaceBase);
    }

    public override void AfterJump() {
        game.StartTutorialEvent();
        game.FireJumpFinished();
    }

    public override StarSystem GetPlayerStarSystem() {
        var starSystem = base.GetPlayerStarSystem();
        if (starSystem == tutorialQuestSystem) {
            if (tutorialQuestSystemCopy == null) {
                // The copy is made once and cached, so later calls return the same object with
                // QuestName already set.
                tutorialQuestSystemCopy = starSystem.ShallowCopy();
                tutorialQuestSystemCopy.QuestName = "Tutorial";
            }
            return tutorialQuestSystemCopy;
        }
        return starSystem;
    }

    public override bool ShouldGiveQuestReward() {
        return false;
    }
}
