/*
 * Lets FullSerializer store a Gradient as its alpha key and color key arrays and rebuild it from
 * them.
 */
using System;
using System.Collections.Generic;
using FullSerializer.Internal;
using UnityEngine;

namespace FullSerializer.Internal.DirectConverters {
    public class Gradient_DirectConverter : fsDirectConverter<UnityEngine.Gradient> {
        protected override fsResult DoSerialize(Gradient model, Dictionary<string, fsData> serialized) {
            var result = fsResult.Success;

            // Results are summed so both arrays are written even if one fails.
            result += SerializeMember(serialized, "alphaKeys", model.alphaKeys);
            result += SerializeMember(serialized, "colorKeys", model.colorKeys);

            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref UnityEngine.Gradient model) {
            var result = fsResult.Success;

            var t_alphaKeys = model.alphaKeys;
            result += DeserializeMember(data, "alphaKeys", out t_alphaKeys);
            // Each setter replaces that whole set of keys; the alpha and color sets are
            // independent arrays.
            model.alphaKeys = t_alphaKeys;

            var t_colorKeys = model.colorKeys;
            result += DeserializeMember(data, "colorKeys", out t_colorKeys);
            model.colorKeys = t_colorKeys;

            return result;
        }

        public override object CreateInstance(fsData data, Type storageType) {
            // A new Gradient for DoDeserialize to fill.
            return new UnityEngine.Gradient();
        }
    }
}
