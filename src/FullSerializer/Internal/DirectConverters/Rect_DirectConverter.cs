/*
 * Lets FullSerializer store a Rect as its four edges and rebuild it from them.
 */
using System;
using System.Collections.Generic;
using FullSerializer.Internal;
using UnityEngine;

namespace FullSerializer.Internal.DirectConverters {
    public class Rect_DirectConverter : fsDirectConverter<UnityEngine.Rect> {
        protected override fsResult DoSerialize(Rect model, Dictionary<string, fsData> serialized) {
            var result = fsResult.Success;

            // Stored as edges, not as x, y, width and height; results are summed so all four are
            // written even if one fails.
            result += SerializeMember(serialized, "xMin", model.xMin);
            result += SerializeMember(serialized, "yMin", model.yMin);
            result += SerializeMember(serialized, "xMax", model.xMax);
            result += SerializeMember(serialized, "yMax", model.yMax);

            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref UnityEngine.Rect model) {
            var result = fsResult.Success;

            var t_xMin = model.xMin;
            result += DeserializeMember(data, "xMin", out t_xMin);
            // Each edge setter keeps the opposite edge, so the order is safe: from a zero Rect,
            // xMin 1 gives x 1 and width -1, then xMax 4 makes width 3.
            model.xMin = t_xMin;

            var t_yMin = model.yMin;
            result += DeserializeMember(data, "yMin", out t_yMin);
            model.yMin = t_yMin;

            var t_xMax = model.xMax;
            result += DeserializeMember(data, "xMax", out t_xMax);
            model.xMax = t_xMax;

            var t_yMax = model.yMax;
            result += DeserializeMember(data, "yMax", out t_yMax);
            model.yMax = t_yMax;

            return result;
        }

        public override object CreateInstance(fsData data, Type storageType) {
            // A zero Rect that DoDeserialize fills edge by edge.
            return new UnityEngine.Rect();
        }
    }
}
