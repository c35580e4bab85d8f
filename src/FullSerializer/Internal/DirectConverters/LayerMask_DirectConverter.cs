/*
 * Lets FullSerializer store a LayerMask as its single int value and rebuild it from that.
 */
using System;
using System.Collections.Generic;
using FullSerializer.Internal;
using UnityEngine;

namespace FullSerializer.Internal.DirectConverters {
    public class LayerMask_DirectConverter : fsDirectConverter<UnityEngine.LayerMask> {
        protected override fsResult DoSerialize(LayerMask model, Dictionary<string, fsData> serialized) {
            var result = fsResult.Success;

            // value holds one bit per layer, e.g. layers 0 and 3 give 1 + 8 = 9.
            result += SerializeMember(serialized, "value", model.value);

            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref UnityEngine.LayerMask model) {
            var result = fsResult.Success;

            var t_value = model.value;
            result += DeserializeMember(data, "value", out t_value);
            model.value = t_value;

            return result;
        }

        public override object CreateInstance(fsData data, Type storageType) {
            // The struct's default, mask 0, until DoDeserialize sets value.
            return new UnityEngine.LayerMask();
        }
    }
}
