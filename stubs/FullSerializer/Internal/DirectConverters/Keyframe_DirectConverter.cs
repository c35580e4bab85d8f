// Stand-in for FullSerializer's Keyframe_DirectConverter (the library's core is not in the
// project), made like its siblings in src/FullSerializer/Internal/DirectConverters.
using System;
using System.Collections.Generic;
using FullSerializer.Internal;
using UnityEngine;

namespace FullSerializer.Internal.DirectConverters {
    /// <summary>
    /// Stores the time, the value and both tangents of one curve key.
    /// </summary>
    public class Keyframe_DirectConverter : fsDirectConverter<Keyframe> {
        protected override fsResult DoSerialize(Keyframe model, Dictionary<string, fsData> serialized) {
            var result = fsResult.Success;

            // Only time, value and the two tangents are stored; FullSerializer's own Keyframe
            // converter also stores tangentMode.
            result += SerializeMember(serialized, "time", model.time);
            result += SerializeMember(serialized, "value", model.value);
            result += SerializeMember(serialized, "inTangent", model.inTangent);
            result += SerializeMember(serialized, "outTangent", model.outTangent);

            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref Keyframe model) {
            var result = fsResult.Success;

            var t_time = model.time;
            result += DeserializeMember(data, "time", out t_time);
            model.time = t_time;

            var t_value = model.value;
            result += DeserializeMember(data, "value", out t_value);
            model.value = t_value;

            var t_inTangent = model.inTangent;
            result += DeserializeMember(data, "inTangent", out t_inTangent);
            model.inTangent = t_inTangent;

            var t_outTangent = model.outTangent;
            result += DeserializeMember(data, "outTangent", out t_outTangent);
            model.outTangent = t_outTangent;

            return result;
        }

        public override object CreateInstance(fsData data, Type storageType) {
            return new Keyframe();
        }
    }
}
