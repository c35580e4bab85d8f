/*
 * Serializes a GameModeTutorial as its allowRefuel, allowSetJumpTarget and allowShowSystemInfo
 * members, its tutorialQuestSystem and its game, each under a matching key, and reads them back in
 * the same order. Every member call runs and its fsResult is added into r. A bad value for one
 * member therefore does not stop the others from loading.
 */
using System;
using System.Collections.Generic;

namespace FullSerializer.Speedup
{
    public class GameModeTutorial_DirectConverter : fsDirectConverter<GameModeTutorial>
    {
        protected override fsResult DoSerialize(GameModeTutorial model, Dictionary<string, fsData> serialized)
        {
            fsResult r = fsResult.Success;

            r += SerializeMember(serialized, "allowRefuel", model.allowRefuel);
            r += SerializeMember(serialized, "allowSetJumpTarget", model.allowSetJumpTarget);
            r += SerializeMember(serialized, "allowShowSystemInfo", model.allowShowSystemInfo);
            r += SerializeMember(serialized, "tutorialQuestSystem", model.tutorialQuestSystem);
            // game is written last here and read last in DoDeserialize. The order does not affect
            // how values are found, because each one is looked up by its key.
            r += SerializeMember(serialized, "game", model.game);
            return r;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref GameModeTutorial model)
        {
            fsResult r = fsResult.Success;

            {
                // When "allowRefuel" is missing from data, the field still takes the value
                // DeserializeMember assigns through out rather than keeping its earlier value.
                var tmp = model.allowRefuel;
                r += DeserializeMember(data, "allowRefuel", out tmp);
                model.allowRefuel = tmp;
            }

            {
                var tmp = model.allowSetJumpTarget;
                r += DeserializeMember(data, "allowSetJumpTarget", out tmp);
                model.allowSetJumpTarget = tmp;
            }
            {
                var tmp = model.allowShowSystemInfo;
                r += DeserializeMember(data, "allowShowSystemInfo", out tmp);
                model.allowShowSystemInfo = tmp;
            }
            {
                var tmp = model.tutorialQuestSystem;
                r += DeserializeMember(data, "tutorialQuestSystem", out tmp);
                model.tutorialQuestSystem = tmp;
            }
            {
                var tmp = model.game;
                r += DeserializeMember(data, "game", out tmp);
                model.game = tmp;
            }
            return r;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new GameModeTutorial();
        }


    }
}
