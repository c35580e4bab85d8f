/*
 * Converts PlayerParams by storing its single dictionary member under the key "dictionary".
 * Serializing and deserializing each touch only that key.
 */
using System;
using System.Collections.Generic;
using FullSerializer;

namespace FullSerializer.Speedup
{
    public class PlayerParams_DirectConverter : fsDirectConverter<PlayerParams>
    {
        protected override fsResult DoSerialize(PlayerParams model, Dictionary<string, fsData> serialized)
        {
            var result = fsResult.Success;
            result += SerializeMember(serialized, "dictionary", model.dictionary);
            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref PlayerParams model)
        {
            var result = fsResult.Success;
            var tempDictionary = model.dictionary;
            // Any other keys present in data are ignored here, since only "dictionary" is looked
            // up.
            result += DeserializeMember(data, "dictionary", out tempDictionary);
            model.dictionary = tempDictionary;
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new PlayerParams();
        }
    }
}
