/*
 * Stores a GameModeNormal as just its game member under the key "game". CreateInstance returns a
 * new GameModeNormal for DoDeserialize to fill.
 */
using System;
using System.Collections.Generic;

namespace FullSerializer.Speedup
{
    public class GameModeNormal_DirectConverter : fsDirectConverter<GameModeNormal>
    {
        protected override fsResult DoSerialize(GameModeNormal model, Dictionary<string, fsData> serialized)
        {
            fsResult r = fsResult.Success;
            r += SerializeMember(serialized, "game", model.game);
            return r;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref GameModeNormal model)
        {
            fsResult r = fsResult.Success;
            {
                // Only "game" is read, so any other keys present in data are left untouched by
                // this converter.
                var tmp = model.game;
                r += DeserializeMember(data, "game", out tmp);
                model.game = tmp;
            }
            return r;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new GameModeNormal();
        }
    }
}
