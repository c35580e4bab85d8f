/*
 * Converts an AdjacentEdge to and from a keyed dictionary with three members: vectorLineSegment,
 * sector1 and sector2. Each member gets its own SerializeMember or DeserializeMember call. Every
 * call's fsResult is added into one result, so a problem with one key is recorded and the
 * remaining keys are still processed.
 */
using System;
using System.Collections.Generic;

namespace FullSerializer.Speedup
{
    public class AdjacentEdge_DirectConverter : fsDirectConverter<AdjacentEdge>
    {
        protected override fsResult DoSerialize(AdjacentEdge model, Dictionary<string, fsData> serialized)
        {
            fsResult r = fsResult.Success;

            r += SerializeMember(serialized, "vectorLineSegment", model.vectorLineSegment);
            r += SerializeMember(serialized, "sector1", model.sector1);
            r += SerializeMember(serialized, "sector2", model.sector2);

            return r;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref AdjacentEdge model)
        {
            fsResult r = fsResult.Success;

            {
                // Because the argument is out, the value read from model is discarded. The field
                // ends up with whatever DeserializeMember assigns, even when the key is absent
                // from data.
                var tmp = model.vectorLineSegment;
                r += DeserializeMember(data, "vectorLineSegment", out tmp);
                model.vectorLineSegment = tmp;
            }
            {
                var tmp = model.sector1;
                r += DeserializeMember(data, "sector1", out tmp);
                model.sector1 = tmp;
            }
            {
                var tmp = model.sector2;
                r += DeserializeMember(data, "sector2", out tmp);
                model.sector2 = tmp;
            }

            return r;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new AdjacentEdge();
        }
    }
}
