/*
 * Saves and loads a VectorLineSegment as its two Vector2 points p0 and p1. CreateInstance makes a
 * new segment, and DoDeserialize overwrites both points through the ref model.
 */
using FullSerializer;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FullSerializer.Speedup
{
    public class VectorLineSegment_DirectConverter : fsDirectConverter<VectorLineSegment>
    {
        protected override fsResult DoSerialize(VectorLineSegment model, Dictionary<string, fsData> serialized)
        {
            var result = fsResult.Success;
            // p0 is written before p1, and DoDeserialize reads them under the same keys, so
            // renaming either breaks loading of existing data.
            result += SerializeMember(serialized, "p0", model.p0);
            result += SerializeMember(serialized, "p1", model.p1);
            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref VectorLineSegment model)
        {
            var result = fsResult.Success;
            { Vector2 t = model.p0; result += DeserializeMember(data, "p0", out t); model.p0 = t; }
            { Vector2 t = model.p1; result += DeserializeMember(data, "p1", out t); model.p1 = t; }
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new VectorLineSegment();
        }
    }
}
