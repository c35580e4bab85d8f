/*
 * Converts QuestPlayer.Quest using six keys: name, locations, paths, vars, majorVersion and
 * minorVersion. The nested members are passed whole to SerializeMember and DeserializeMember, so
 * their contents go through whatever converters the serializer picks for their types. Both methods
 * use the same key strings, and each member's result is merged into a single fsResult.
 */
using System;
using System.Collections.Generic;
using FullSerializer;

namespace FullSerializer.Speedup
{
    public class QuestPlayer_Quest_DirectConverter : fsDirectConverter<QuestPlayer.Quest>
    {
        /// <summary>
        /// Writes six keys. majorVersion and minorVersion are plain members here and are not
        /// compared with anything during deserialization.
        /// </summary>
        protected override fsResult DoSerialize(QuestPlayer.Quest model, Dictionary<string, fsData> serialized)
        {
            var result = fsResult.Success;
            result += SerializeMember(serialized, "name", model.name);
            result += SerializeMember(serialized, "locations", model.locations);
            result += SerializeMember(serialized, "paths", model.paths);
            result += SerializeMember(serialized, "vars", model.vars);
            result += SerializeMember(serialized, "majorVersion", model.majorVersion);
            result += SerializeMember(serialized, "minorVersion", model.minorVersion);
            return result;
        }

        /// <summary>
        /// Each key is looked up by name and copied onto model through a local. A failure on one
        /// key, such as the nested locations value, is merged into result while the rest are still
        /// read.
        /// </summary>
        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref QuestPlayer.Quest model)
        {
            var result = fsResult.Success;
            var tempName = model.name;
            result += DeserializeMember(data, "name", out tempName);
            model.name = tempName;
            var tempLocations = model.locations;
            result += DeserializeMember(data, "locations", out tempLocations);
            model.locations = tempLocations;
            var tempPaths = model.paths;
            result += DeserializeMember(data, "paths", out tempPaths);
            model.paths = tempPaths;
            var tempVars = model.vars;
            result += DeserializeMember(data, "vars", out tempVars);
            model.vars = tempVars;
            var tempMajorVersion = model.majorVersion;
            result += DeserializeMember(data, "majorVersion", out tempMajorVersion);
            model.majorVersion = tempMajorVersion;
            var tempMinorVersion = model.minorVersion;
            result += DeserializeMember(data, "minorVersion", out tempMinorVersion);
            model.minorVersion = tempMinorVersion;
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            // Returns a new empty Quest for DoDeserialize to fill.
            return new QuestPlayer.Quest();
        }
    }
}
