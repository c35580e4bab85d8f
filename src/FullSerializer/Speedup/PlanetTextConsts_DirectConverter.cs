/*
 * Converts PlanetTextConsts to and from a key-value map with the two keys fromPlanet and toPlanet.
 * Both methods use the same key strings, so a saved object reads back onto the same members.
 */
using System;
using System.Collections.Generic;
using FullSerializer;

namespace FullSerializer.Speedup
{
    public class PlanetTextConsts_DirectConverter : fsDirectConverter<PlanetTextConsts>
    {
        /// <summary>
        /// Writes fromPlanet and then toPlanet. result combines both member results.
        /// </summary>
        protected override fsResult DoSerialize(PlanetTextConsts model, Dictionary<string, fsData> serialized)
        {
            var result = fsResult.Success;
            result += SerializeMember(serialized, "fromPlanet", model.fromPlanet);
            result += SerializeMember(serialized, "toPlanet", model.toPlanet);
            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref PlanetTextConsts model)
        {
            var result = fsResult.Success;
            var tempFromPlanet = model.fromPlanet;
            result += DeserializeMember(data, "fromPlanet", out tempFromPlanet);
            model.fromPlanet = tempFromPlanet;
            var tempToPlanet = model.toPlanet;
            result += DeserializeMember(data, "toPlanet", out tempToPlanet);
            model.toPlanet = tempToPlanet;
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            // Returns a new empty PlanetTextConsts regardless of the incoming data. Its members
            // are set later by DoDeserialize.
            return new PlanetTextConsts();
        }
    }
}
