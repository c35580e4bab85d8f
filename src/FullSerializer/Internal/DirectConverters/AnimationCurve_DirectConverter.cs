/*
 * Lets FullSerializer write an AnimationCurve as its keyframe array and two wrap modes, and
 * rebuild one from those three entries.
 */
using System;
using System.Collections.Generic;
using FullSerializer.Internal;
using UnityEngine;

namespace FullSerializer.Internal.DirectConverters {
    public class AnimationCurve_DirectConverter : fsDirectConverter<UnityEngine.AnimationCurve> {
        protected override fsResult DoSerialize(AnimationCurve model, Dictionary<string, fsData> serialized) {
            // Each member's fsResult is added to the total, so all three members are written even
            // if one reports a problem, and the combined result is returned.
            var result = fsResult.Success;

            result += SerializeMember(serialized, "keys", model.keys);
            result += SerializeMember(serialized, "preWrapMode", model.preWrapMode);
            result += SerializeMember(serialized, "postWrapMode", model.postWrapMode);

            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref UnityEngine.AnimationCurve model) {
            var result = fsResult.Success;

            var t_keys = model.keys;
            result += DeserializeMember(data, "keys", out t_keys);
            // Assigning keys replaces all keyframes at once; the curve is rebuilt from the array,
            // not edited key by key.
            model.keys = t_keys;

            var t_preWrapMode = model.preWrapMode;
            result += DeserializeMember(data, "preWrapMode", out t_preWrapMode);
            model.preWrapMode = t_preWrapMode;

            var t_postWrapMode = model.postWrapMode;
            result += DeserializeMember(data, "postWrapMode", out t_postWrapMode);
            model.postWrapMode = t_postWrapMode;

            return result;
        }

        public override object CreateInstance(fsData data, Type storageType) {
            // An empty curve for DoDeserialize to fill.
            return new UnityEngine.AnimationCurve();
        }
    }
}
