/*
 * Converts QuestPlayer.Location to and from data under the keys curDescription, passesMadeCount
 * and paramDeltas. paramDeltas is passed whole to SerializeMember and DeserializeMember, so its
 * contents are handled by whichever converter the serializer selects for that member's type.
 */
using System;
using System.Collections.Generic;
using FullSerializer;

namespace FullSerializer.Speedup
{
    public class QuestPlayer_Location_DirectConverter : fsDirectConverter<QuestPlayer.Location>
    {
        protected override fsResult DoSerialize(QuestPlayer.Location model, Dictionary<string, fsData> serialized)
        {
            var result = fsResult.Success;
            result += SerializeMember(serialized, "curDescription", model.curDescription);
            result += SerializeMember(serialized, "passesMadeCount", model.passesMadeCount);
            result += SerializeMember(serialized, "paramDeltas", model.paramDeltas);
            return result;
        }

        /// <summary>
        /// Reads the three keys in the same order DoSerialize writes them. Order does not affect
        /// lookup, since each key is fetched by name.
        /// </summary>
        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref QuestPlayer.Location model)
        {
            var result = fsResult.Success;
            var tempCurDescription = model.curDescription;
            result += DeserializeMember(data, "curDescription", out tempCurDescription);
            model.curDescription = tempCurDescription;
            var tempPassesMadeCount = model.passesMadeCount;
            result += DeserializeMember(data, "passesMadeCount", out tempPassesMadeCount);
            model.passesMadeCount = tempPassesMadeCount;
            var tempParamDeltas = model.paramDeltas;
            result += DeserializeMember(data, "paramDeltas", out tempParamDeltas);
            model.paramDeltas = tempParamDeltas;
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            // Returns an empty Location for the deserializer to populate. data and storageType are
            // not used.
            return new QuestPlayer.Location();
        }
    }
}
