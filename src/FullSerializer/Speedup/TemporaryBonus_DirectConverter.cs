/*
 * Saves and loads a TemporaryBonus: an integer value, its remaining duration, a ParamNames pair, a
 * description template name and an inventory. CreateInstance creates the object, and DoDeserialize
 * fills all five members under the same keys DoSerialize writes.
 */
using FullSerializer;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FullSerializer.Speedup
{
    public class TemporaryBonus_DirectConverter : fsDirectConverter<TemporaryBonus>
    {
        protected override fsResult DoSerialize(TemporaryBonus model, Dictionary<string, fsData> serialized)
        {
            var result = fsResult.Success;
            result += SerializeMember(serialized, "value", model.value);
            result += SerializeMember(serialized, "remainingDuration", model.remainingDuration);
            // paramNames is a nested TemporaryBonus.ParamNames, which has its own converter in
            // this set, keyed by valueParamName and durationParamName.
            result += SerializeMember(serialized, "paramNames", model.paramNames);
            result += SerializeMember(serialized, "descriptionTemplateName", model.descriptionTemplateName);
            result += SerializeMember(serialized, "inventory", model.inventory);
            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref TemporaryBonus model)
        {
            // Each of the five fields is replaced by DeserializeMember's output, with failures
            // merged into result.
            var result = fsResult.Success;
            { Int32 t = model.value; result += DeserializeMember(data, "value", out t); model.value = t; }
            { Int32 t = model.remainingDuration; result += DeserializeMember(data, "remainingDuration", out t); model.remainingDuration = t; }
            { TemporaryBonus.ParamNames t = model.paramNames; result += DeserializeMember(data, "paramNames", out t); model.paramNames = t; }
            { String t = model.descriptionTemplateName; result += DeserializeMember(data, "descriptionTemplateName", out t); model.descriptionTemplateName = t; }
            { Inventory t = model.inventory; result += DeserializeMember(data, "inventory", out t); model.inventory = t; }
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new TemporaryBonus();
        }
    }
}
