/*
 * Saves and loads a StarSystem as fourteen keyed members, covering scan and quest state, position,
 * star type, bases, name, stellar class, sector, races, scan price and the visited flag.
 * CreateInstance makes a fresh StarSystem and DoDeserialize copies each stored member into it.
 * Nested values such as the SpaceBase list and the StellarClass are handed on to the serializer by
 * the same member calls.
 */
using FullSerializer;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FullSerializer.Speedup
{
    public class StarSystem_DirectConverter : fsDirectConverter<StarSystem>
    {
        protected override fsResult DoSerialize(StarSystem model, Dictionary<string, fsData> serialized)
        {
            // The keys are the stored names: the first five are capitalized and the rest
            // lower-case, and each must stay identical in DoDeserialize and in existing saves.
            var result = fsResult.Success;
            result += SerializeMember(serialized, "ScanState", model.ScanState);
            result += SerializeMember(serialized, "QuestName", model.QuestName);
            result += SerializeMember(serialized, "PlanetTextConsts", model.PlanetTextConsts);
            result += SerializeMember(serialized, "QuestCompletedTimes", model.QuestCompletedTimes);
            result += SerializeMember(serialized, "QuestLastAttemptStatus", model.QuestLastAttemptStatus);
            result += SerializeMember(serialized, "position", model.position);
            result += SerializeMember(serialized, "starType", model.starType);
            result += SerializeMember(serialized, "bases", model.bases);
            result += SerializeMember(serialized, "name", model.name);
            result += SerializeMember(serialized, "stellarClass", model.stellarClass);
            result += SerializeMember(serialized, "sector", model.sector);
            result += SerializeMember(serialized, "races", model.races);
            result += SerializeMember(serialized, "scanPriceCredits", model.scanPriceCredits);
            result += SerializeMember(serialized, "visited", model.visited);
            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref StarSystem model)
        {
            // The first five temporaries are declared without a value, which is legal because an
            // out argument need not be assigned beforehand; the later ones start from the model,
            // but DeserializeMember overwrites every one, so all fourteen fields are replaced.
            var result = fsResult.Success;
            { ScanState t; result += DeserializeMember(data, "ScanState", out t); model.ScanState = t; }
            { String t; result += DeserializeMember(data, "QuestName", out t); model.QuestName = t; }
            { PlanetTextConsts t; result += DeserializeMember(data, "PlanetTextConsts", out t); model.PlanetTextConsts = t; }
            { Int32 t; result += DeserializeMember(data, "QuestCompletedTimes", out t); model.QuestCompletedTimes = t; }
            { StarSystem.LastAttempStatus t; result += DeserializeMember(data, "QuestLastAttemptStatus", out t); model.QuestLastAttemptStatus = t; }
            { Vector2 t = model.position; result += DeserializeMember(data, "position", out t); model.position = t; }
            { Int32 t = model.starType; result += DeserializeMember(data, "starType", out t); model.starType = t; }
            { List<SpaceBase> t = model.bases; result += DeserializeMember(data, "bases", out t); model.bases = t; }
            { String t = model.name; result += DeserializeMember(data, "name", out t); model.name = t; }
            { StellarClass t = model.stellarClass; result += DeserializeMember(data, "stellarClass", out t); model.stellarClass = t; }
            { Sector t = model.sector; result += DeserializeMember(data, "sector", out t); model.sector = t; }
            { List<Race> t = model.races; result += DeserializeMember(data, "races", out t); model.races = t; }
            { Int32 t = model.scanPriceCredits; result += DeserializeMember(data, "scanPriceCredits", out t); model.scanPriceCredits = t; }
            { Boolean t = model.visited; result += DeserializeMember(data, "visited", out t); model.visited = t; }
            // The merged result carries every member's failure together, since no step returns
            // early.
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new StarSystem();
        }
    }
}
