/*
 * Reads and writes only a version member and a language member. It uses the same "version" and
 * "language" keys that Game_DirectConverter writes for a Game. Because DoDeserialize looks up just
 * those two keys, it can take a dictionary that also holds the other Game keys and leave them
 * unread.
 */
using System;
using System.Collections.Generic;

namespace FullSerializer.Speedup
{
    public class GameOnlyVersionAndLanguage_DirectConverter : fsDirectConverter<GameOnlyVersionAndLanguage>
    {
        protected override fsResult DoSerialize(GameOnlyVersionAndLanguage model, Dictionary<string, fsData> serialized)
        {
            fsResult r = fsResult.Success;

            r += SerializeMember(serialized, "version", model.version);
            r += SerializeMember(serialized, "language", model.language);
            return r;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref GameOnlyVersionAndLanguage model)
        {
            fsResult r = fsResult.Success;

            {
                var tmp = model.version;
                r += DeserializeMember(data, "version", out tmp);
                model.version = tmp;
            }

            {
                // A problem reading language is added to the result from version rather than
                // replacing it.
                var tmp = model.language;
                r += DeserializeMember(data, "language", out tmp);
                model.language = tmp;
            }
            return r;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new GameOnlyVersionAndLanguage();
        }
    }
}
