/*
 * Saves a Hint as its hintText and seen members and restores both, so the seen value persists
 * across a save and load.
 */
using System;
using System.Collections.Generic;

namespace FullSerializer.Speedup
{
    public class Hint_DirectConverter : fsDirectConverter<Hint>
    {
        protected override fsResult DoSerialize(Hint model, Dictionary<string, fsData> serialized)
        {
            fsResult r = fsResult.Success;

            r += SerializeMember(serialized, "hintText", model.hintText);
            r += SerializeMember(serialized, "seen", model.seen);
            return r;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref Hint model)
        {
            fsResult r = fsResult.Success;

            {
                var tmp = model.hintText;
                r += DeserializeMember(data, "hintText", out tmp);
                model.hintText = tmp;
            }

            {
                // seen is read after hintText. A problem with one key leaves the other key's
                // loaded value in place.
                var tmp = model.seen;
                r += DeserializeMember(data, "seen", out tmp);
                model.seen = tmp;
            }
            return r;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new Hint();
        }
    }
}
