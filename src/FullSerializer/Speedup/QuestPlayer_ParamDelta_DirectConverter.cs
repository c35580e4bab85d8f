/*
 * Converts QuestPlayer.ParamDelta by writing and reading its single param member under the key
 * "param".
 */
using System;
using System.Collections.Generic;
using FullSerializer;

namespace FullSerializer.Speedup
{
    public class QuestPlayer_ParamDelta_DirectConverter : fsDirectConverter<QuestPlayer.ParamDelta>
    {
        protected override fsResult DoSerialize(QuestPlayer.ParamDelta model, Dictionary<string, fsData> serialized)
        {
            var result = fsResult.Success;
            result += SerializeMember(serialized, "param", model.param);
            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref QuestPlayer.ParamDelta model)
        {
            var result = fsResult.Success;
            var tempParam = model.param;
            // The local receives whatever DeserializeMember assigns to its out argument and is
            // then stored on model.
            result += DeserializeMember(data, "param", out tempParam);
            model.param = tempParam;
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            // Returns a new ParamDelta, filled afterwards through DoDeserialize.
            return new QuestPlayer.ParamDelta();
        }
    }
}
