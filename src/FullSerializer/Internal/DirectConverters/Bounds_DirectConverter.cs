/*
 * Lets FullSerializer store a Bounds struct as its center and size vectors and rebuild it from
 * them.
 */
using System;
using System.Collections.Generic;
using FullSerializer.Internal;
using UnityEngine;

namespace FullSerializer.Internal.DirectConverters {
    public class Bounds_DirectConverter : fsDirectConverter<UnityEngine.Bounds> {
        protected override fsResult DoSerialize(Bounds model, Dictionary<string, fsData> serialized) {
            var result = fsResult.Success;

            // Results are summed so both members are written even if one fails.
            result += SerializeMember(serialized, "center", model.center);
            result += SerializeMember(serialized, "size", model.size);

            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref UnityEngine.Bounds model) {
            var result = fsResult.Success;

            var t_center = model.center;
            result += DeserializeMember(data, "center", out t_center);
            model.center = t_center;

            var t_size = model.size;
            result += DeserializeMember(data, "size", out t_size);
            // Setting size keeps the center, so the order is safe: center (1,0,0) with size
            // (2,2,2) gives min (0,-1,-1) and max (2,1,1).
            model.size = t_size;

            return result;
        }

        public override object CreateInstance(fsData data, Type storageType) {
            return new UnityEngine.Bounds();
        }
    }
}
