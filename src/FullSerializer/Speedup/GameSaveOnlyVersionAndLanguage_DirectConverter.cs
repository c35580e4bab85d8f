/*
 * Handles a value with a single member, stored under the key "game". FullGameSave_DirectConverter
 * uses the same key, so data written for a FullGameSave carries a "game" entry this converter can
 * read while leaving "gameBackup" and "QuestState" unread.
 */
using System;
using System.Collections.Generic;

namespace FullSerializer.Speedup
{
    public class GameSaveOnlyVersionAndLanguage_DirectConverter : fsDirectConverter<GameSaveOnlyVersionAndLanguage>
    {
        protected override fsResult DoSerialize(GameSaveOnlyVersionAndLanguage model, Dictionary<string, fsData> serialized)
        {
            fsResult r = fsResult.Success;
            r += SerializeMember(serialized, "game", model.game);
            return r;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref GameSaveOnlyVersionAndLanguage model)
        {
            fsResult r = fsResult.Success;

            {
                // The nested game value is read with whatever converter the serializer has for
                // that member's type.
                var tmp = model.game;
                r += DeserializeMember(data, "game", out tmp);
                model.game = tmp;
            }
            return r;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new GameSaveOnlyVersionAndLanguage();
        }
    }
}
