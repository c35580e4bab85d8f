/*
 * Converts MessengerData to and from FullSerializer's key-value form using seven keys, from system
 * through isFinalBattle. DoSerialize writes them and DoDeserialize reads back the same strings, so
 * the two methods must be changed together or a round trip loses a member. CreateInstance supplies
 * the empty object that DoDeserialize then fills.
 */
using System;
using System.Collections.Generic;
using FullSerializer;

namespace FullSerializer.Speedup
{
    /// <summary>
    /// Bound to MessengerData by its generic argument. Each member is handled by an explicit call
    /// below rather than found automatically.
    /// </summary>
    public class MessengerData_DirectConverter : fsDirectConverter<MessengerData>
    {
        /// <summary>
        /// Writes each member into serialized under a key matching its member name, in declaration
        /// order. The dictionary is filled in place.
        /// </summary>
        protected override fsResult DoSerialize(MessengerData model, Dictionary<string, fsData> serialized)
        {
            // Each += merges one member's result into this one. No call returns early, so a
            // problem with one member still lets the remaining members be written.
            var result = fsResult.Success;
            result += SerializeMember(serialized, "system", model.system);
            result += SerializeMember(serialized, "commonHints", model.commonHints);
            result += SerializeMember(serialized, "specialHints", model.specialHints);
            result += SerializeMember(serialized, "preciseMessengerHints", model.preciseMessengerHints);
            result += SerializeMember(serialized, "preciseFinalHint", model.preciseFinalHint);
            result += SerializeMember(serialized, "visited", model.visited);
            result += SerializeMember(serialized, "isFinalBattle", model.isFinalBattle);
            return result;
        }

        /// <summary>
        /// Reads each key into a local first because an out argument cannot be a property. The
        /// local is then copied back onto model.
        /// </summary>
        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref MessengerData model)
        {
            var result = fsResult.Success;
            var tempSystem = model.system;
            result += DeserializeMember(data, "system", out tempSystem);
            model.system = tempSystem;
            var tempCommonHints = model.commonHints;
            result += DeserializeMember(data, "commonHints", out tempCommonHints);
            model.commonHints = tempCommonHints;
            var tempSpecialHints = model.specialHints;
            result += DeserializeMember(data, "specialHints", out tempSpecialHints);
            model.specialHints = tempSpecialHints;
            var tempPreciseMessengerHints = model.preciseMessengerHints;
            result += DeserializeMember(data, "preciseMessengerHints", out tempPreciseMessengerHints);
            model.preciseMessengerHints = tempPreciseMessengerHints;
            var tempPreciseFinalHint = model.preciseFinalHint;
            result += DeserializeMember(data, "preciseFinalHint", out tempPreciseFinalHint);
            model.preciseFinalHint = tempPreciseFinalHint;
            var tempVisited = model.visited;
            result += DeserializeMember(data, "visited", out tempVisited);
            model.visited = tempVisited;
            var tempIsFinalBattle = model.isFinalBattle;
            result += DeserializeMember(data, "isFinalBattle", out tempIsFinalBattle);
            // isFinalBattle is read last. A failure reported for any key is merged into result,
            // while the members already assigned stay on model.
            model.isFinalBattle = tempIsFinalBattle;
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            // data and storageType are ignored. Every call builds a fresh MessengerData with its
            // parameterless constructor.
            return new MessengerData();
        }
    }
}
