/*
 * Converts QuestPlayer.Path using two keys, passesMadeCount and isAvailable. Both are spelled
 * identically in DoSerialize and DoDeserialize, so each value lands back on the member it came
 * from.
 */
using System;
using System.Collections.Generic;
using FullSerializer;

namespace FullSerializer.Speedup
{
    public class QuestPlayer_Path_DirectConverter : fsDirectConverter<QuestPlayer.Path>
    {
        protected override fsResult DoSerialize(QuestPlayer.Path model, Dictionary<string, fsData> serialized)
        {
            var result = fsResult.Success;
            result += SerializeMember(serialized, "passesMadeCount", model.passesMadeCount);
            result += SerializeMember(serialized, "isAvailable", model.isAvailable);
            return result;
        }

        /// <summary>
        /// A failure reading passesMadeCount does not stop isAvailable from being read. Both
        /// results are merged into the returned value.
        /// </summary>
        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref QuestPlayer.Path model)
        {
            var result = fsResult.Success;
            var tempPassesMadeCount = model.passesMadeCount;
            result += DeserializeMember(data, "passesMadeCount", out tempPassesMadeCount);
            model.passesMadeCount = tempPassesMadeCount;
            var tempIsAvailable = model.isAvailable;
            result += DeserializeMember(data, "isAvailable", out tempIsAvailable);
            model.isAvailable = tempIsAvailable;
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            // Ignores data and storageType and returns a new Path.
            return new QuestPlayer.Path();
        }
    }
}
