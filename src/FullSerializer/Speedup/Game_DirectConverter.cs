/*
 * Converts the whole Game state to and from a flat dictionary of thirty keyed members. These
 * include version and language, date and days, galaxy and playerData, several controllers,
 * messengers, hints, four game-mode members and various counters and names. DoSerialize writes
 * each member under its key and leaves nested contents to the converters the serializer picks.
 * DoDeserialize reads the same thirty keys in the same order, each through a local, and folds
 * every fsResult into one. The two key lists must stay in step: a key written only by DoSerialize
 * is saved but never restored.
 */
using System;
using System.Collections.Generic;

namespace FullSerializer.Speedup
{
    public class Game_DirectConverter : fsDirectConverter<Game>
    {
        protected override fsResult DoSerialize(Game model, Dictionary<string, fsData> serialized)
        {
            fsResult r = fsResult.Success;

            // GameOnlyVersionAndLanguage_DirectConverter reads these same "version" and "language"
            // keys. Renaming either key here would stop that converter from finding them in Game
            // data.
            r += SerializeMember(serialized, "version", model.version);
            r += SerializeMember(serialized, "language", model.language);
            // date is passed to SerializeMember like any other value. Its stored form depends on
            // the converter the serializer has for its type.
            r += SerializeMember(serialized, "date", model.date);
            r += SerializeMember(serialized, "days", model.days);
            // Nested members like galaxy and playerData are written by the serializer through the
            // converter it selects for each one's type. Their inner keys are defined in those
            // converters, not here.
            r += SerializeMember(serialized, "galaxy", model.galaxy);
            r += SerializeMember(serialized, "playerData", model.playerData);
            // occurredSpaceEventNames is stored as one whole value under a single key, not spread
            // over several keys.
            r += SerializeMember(serialized, "occurredSpaceEventNames", model.occurredSpaceEventNames);
            r += SerializeMember(serialized, "inventory", model.inventory);
            r += SerializeMember(serialized, "loanController", model.loanController);
            r += SerializeMember(serialized, "stimulantController", model.stimulantController);
            r += SerializeMember(serialized, "upgradeController", model.upgradeController);
            r += SerializeMember(serialized, "messengers", model.messengers);
            r += SerializeMember(serialized, "currentMessenger", model.currentMessenger);
            r += SerializeMember(serialized, "finalLocation", model.finalLocation);
            r += SerializeMember(serialized, "lastHint", model.lastHint);
            // gameMode, currentGameMode, gameModeNormal and gameModeTutorial are four distinct
            // keys. Each one is stored and restored independently of the other three.
            r += SerializeMember(serialized, "gameMode", model.gameMode);
            r += SerializeMember(serialized, "finalQuestFailedAttemptCount", model.finalQuestFailedAttemptCount);
            r += SerializeMember(serialized, "gameFinished", model.gameFinished);
            r += SerializeMember(serialized, "playerName", model.playerName);
            r += SerializeMember(serialized, "currentGameMode", model.currentGameMode);
            // If the serializer picks GameModeNormal_DirectConverter or
            // GameModeTutorial_DirectConverter for these values, each one writes its own nested
            // "game" key inside its entry.
            r += SerializeMember(serialized, "gameModeNormal", model.gameModeNormal);
            r += SerializeMember(serialized, "gameModeTutorial", model.gameModeTutorial);
            r += SerializeMember(serialized, "currentHintIndex", model.currentHintIndex);
            r += SerializeMember(serialized, "lastQuestReward", model.lastQuestReward);
            r += SerializeMember(serialized, "fuelBoughtOverGame", model.fuelBoughtOverGame);
            r += SerializeMember(serialized, "moneyBeforeLastQuestStarted", model.moneyBeforeLastQuestStarted);
            r += SerializeMember(serialized, "lastSeenPostMessengerDialog", model.lastSeenPostMessengerDialog);
            r += SerializeMember(serialized, "maxStructureDiff", model.maxStructureDiff);
            r += SerializeMember(serialized, "engineDiff", model.engineDiff);
            r += SerializeMember(serialized, "lastPlanetaryQuestName", model.lastPlanetaryQuestName);
            return r;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref Game model)
        {
            // r starts as Success, and each += merges in one member's outcome. After thirty calls
            // it carries every warning or failure raised along the way.
            fsResult r = fsResult.Success;


            {
                // Every block follows the same pattern. The initial copy from model only gives tmp
                // its type, since out makes DeserializeMember assign tmp before the field is set.
                var tmp = model.version;
                r += DeserializeMember(data, "version", out tmp);
                model.version = tmp;
            }
            {
                var tmp = model.language;
                r += DeserializeMember(data, "language", out tmp);
                model.language = tmp;
            }
            {
                var tmp = model.date;
                r += DeserializeMember(data, "date", out tmp);
                model.date = tmp;
            }
            {
                var tmp = model.days;
                r += DeserializeMember(data, "days", out tmp);
                model.days = tmp;
            }
            {
                // galaxy is restored before playerData and the controllers. Each block reads only
                // its own key, so this order creates no dependency between members.
                var tmp = model.galaxy;
                r += DeserializeMember(data, "galaxy", out tmp);
                model.galaxy = tmp;
            }
            {
                var tmp = model.playerData;
                r += DeserializeMember(data, "playerData", out tmp);
                model.playerData = tmp;
            }
            {
                var tmp = model.occurredSpaceEventNames;
                r += DeserializeMember(data, "occurredSpaceEventNames", out tmp);
                model.occurredSpaceEventNames = tmp;
            }
            {
                var tmp = model.inventory;
                r += DeserializeMember(data, "inventory", out tmp);
                model.inventory = tmp;
            }
            {
                var tmp = model.loanController;
                r += DeserializeMember(data, "loanController", out tmp);
                model.loanController = tmp;
            }
            {
                var tmp = model.stimulantController;
                r += DeserializeMember(data, "stimulantController", out tmp);
                model.stimulantController = tmp;
            }
            {
                var tmp = model.upgradeController;
                r += DeserializeMember(data, "upgradeController", out tmp);
                model.upgradeController = tmp;
            }
            {
                var tmp = model.messengers;
                r += DeserializeMember(data, "messengers", out tmp);
                model.messengers = tmp;
            }
            {
                var tmp = model.currentMessenger;
                r += DeserializeMember(data, "currentMessenger", out tmp);
                model.currentMessenger = tmp;
            }
            {
                var tmp = model.finalLocation;
                r += DeserializeMember(data, "finalLocation", out tmp);
                model.finalLocation = tmp;
            }
            {
                var tmp = model.lastHint;
                r += DeserializeMember(data, "lastHint", out tmp);
                model.lastHint = tmp;
            }
            {
                var tmp = model.gameMode;
                r += DeserializeMember(data, "gameMode", out tmp);
                model.gameMode = tmp;
            }
            {
                var tmp = model.finalQuestFailedAttemptCount;
                r += DeserializeMember(data, "finalQuestFailedAttemptCount", out tmp);
                model.finalQuestFailedAttemptCount = tmp;
            }
            {
                var tmp = model.gameFinished;
                r += DeserializeMember(data, "gameFinished", out tmp);
                model.gameFinished = tmp;
            }
            {
                var tmp = model.playerName;
                r += DeserializeMember(data, "playerName", out tmp);
                model.playerName = tmp;
            }
            {
                // currentGameMode is read from its own key. It is not rebuilt from gameModeNormal
                // or gameModeTutorial, which are read after it.
                var tmp = model.currentGameMode;
                r += DeserializeMember(data, "currentGameMode", out tmp);
                model.currentGameMode = tmp;
            }
            {
                var tmp = model.gameModeNormal;
                r += DeserializeMember(data, "gameModeNormal", out tmp);
                model.gameModeNormal = tmp;
            }
            {
                var tmp = model.gameModeTutorial;
                r += DeserializeMember(data, "gameModeTutorial", out tmp);
                model.gameModeTutorial = tmp;
            }
            {
                var tmp = model.currentHintIndex;
                r += DeserializeMember(data, "currentHintIndex", out tmp);
                model.currentHintIndex = tmp;
            }
            {
                var tmp = model.lastQuestReward;
                r += DeserializeMember(data, "lastQuestReward", out tmp);
                model.lastQuestReward = tmp;
            }
            {
                var tmp = model.fuelBoughtOverGame;
                r += DeserializeMember(data, "fuelBoughtOverGame", out tmp);
                model.fuelBoughtOverGame = tmp;
            }
            {
                var tmp = model.moneyBeforeLastQuestStarted;
                r += DeserializeMember(data, "moneyBeforeLastQuestStarted", out tmp);
                model.moneyBeforeLastQuestStarted = tmp;
            }
            {
                var tmp = model.lastSeenPostMessengerDialog;
                r += DeserializeMember(data, "lastSeenPostMessengerDialog", out tmp);
                model.lastSeenPostMessengerDialog = tmp;
            }
            {
                var tmp = model.maxStructureDiff;
                r += DeserializeMember(data, "maxStructureDiff", out tmp);
                model.maxStructureDiff = tmp;
            }
            {
                var tmp = model.engineDiff;
                r += DeserializeMember(data, "engineDiff", out tmp);
                model.engineDiff = tmp;
            }
            {
                // lastPlanetaryQuestName is the last of the thirty keys. A member added to Game
                // needs both a block here and a line in DoSerialize to survive a save and load.
                var tmp = model.lastPlanetaryQuestName;
                r += DeserializeMember(data, "lastPlanetaryQuestName", out tmp);
                model.lastPlanetaryQuestName = tmp;
            }
            // The combined result is returned even if some members failed. Those fields keep
            // whatever their DeserializeMember call assigned.
            return r;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            // Returns a new Game with its constructor defaults. DoDeserialize then assigns all
            // thirty members, so none of those defaults survive loading.
            return new Game();
        }
    }
}
