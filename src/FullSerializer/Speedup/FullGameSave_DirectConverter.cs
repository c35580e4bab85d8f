/*
 * Serializes a FullGameSave as three nested members, game, gameBackup and QuestState, each under
 * its own key. The serializer handles each value's contents through whichever converter matches
 * its type. This class only names the keys and merges the three fsResult values.
 */
using System;
using System.Collections.Generic;

namespace FullSerializer.Speedup
{
    public class FullGameSave_DirectConverter : fsDirectConverter<FullGameSave>
    {
        protected override fsResult DoSerialize(FullGameSave model, Dictionary<string, fsData> serialized)
        {
            fsResult r = fsResult.Success;
            r += SerializeMember(serialized, "game", model.game);
            r += SerializeMember(serialized, "gameBackup", model.gameBackup);
            r += SerializeMember(serialized, "QuestState", model.QuestState);
            return r;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref FullGameSave model)
        {
            fsResult r = fsResult.Success;

            {
                // Each block copies the field, lets DeserializeMember overwrite the copy through
                // out, then stores it back. So a missing key still sets its field to whatever the
                // call assigned.
                var tmp = model.game;
                r += DeserializeMember(data, "game", out tmp);
                model.game = tmp;
            }
            {
                var tmp = model.gameBackup;
                r += DeserializeMember(data, "gameBackup", out tmp);
                model.gameBackup = tmp;
            }
            {
                var tmp = model.QuestState;
                r += DeserializeMember(data, "QuestState", out tmp);
                model.QuestState = tmp;
            }
            return r;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new FullGameSave();
        }
    }
}
