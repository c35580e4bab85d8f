/*
 * Saves and loads the ParamNames pair of TemporaryBonus: two strings under valueParamName and
 * durationParamName. CreateInstance returns default(TemporaryBonus.ParamNames), which
 * DoDeserialize then fills through the ref model.
 */
using FullSerializer;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FullSerializer.Speedup
{
    public class TemporaryBonus_ParamNames_DirectConverter : fsDirectConverter<TemporaryBonus.ParamNames>
    {
        protected override fsResult DoSerialize(TemporaryBonus.ParamNames model, Dictionary<string, fsData> serialized)
        {
            var result = fsResult.Success;
            // These keys are what TemporaryBonus data holds inside its paramNames entry, so they
            // must match in both methods.
            result += SerializeMember(serialized, "valueParamName", model.valueParamName);
            result += SerializeMember(serialized, "durationParamName", model.durationParamName);
            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref TemporaryBonus.ParamNames model)
        {
            // Both strings are overwritten with DeserializeMember's output.
            var result = fsResult.Success;
            { String t = model.valueParamName; result += DeserializeMember(data, "valueParamName", out t); model.valueParamName = t; }
            { String t = model.durationParamName; result += DeserializeMember(data, "durationParamName", out t); model.durationParamName = t; }
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return default(TemporaryBonus.ParamNames);
        }
    }
}
