/*
 * Converts QuestPlayer.Variables, the largest record among these converters, to and from a
 * key-value map with twenty-six keys. DoSerialize writes each member under its own name, and
 * DoDeserialize reads the same names back in the same order. The two lists must be edited together
 * whenever a member is added, removed or renamed. All results are merged into one fsResult without
 * an early exit, so a single bad member is reported while the rest still transfer. CreateInstance
 * provides the empty object that DoDeserialize fills.
 */
using System;
using System.Collections.Generic;
using FullSerializer;

namespace FullSerializer.Speedup
{
    /// <summary>
    /// Bound to QuestPlayer.Variables through its generic argument. The key list below is the whole
    /// stored shape of that type for this converter.
    /// </summary>
    public class QuestPlayer_Variables_DirectConverter : fsDirectConverter<QuestPlayer.Variables>
    {
        protected override fsResult DoSerialize(QuestPlayer.Variables model, Dictionary<string, fsData> serialized)
        {
            // Starting from success, each += folds in one member's outcome, so the returned result
            // reflects all twenty-six calls.
            var result = fsResult.Success;
            // parameters is passed as a single value, and its contents are serialized by the
            // converter chosen for its type.
            result += SerializeMember(serialized, "parameters", model.parameters);
            // The key "CriticalEvent" keeps the member's capitalized spelling, unlike the keys
            // around it. DoDeserialize must match it exactly.
            result += SerializeMember(serialized, "CriticalEvent", model.CriticalEvent);
            // toStar, toPlanet, fromPlanet and fromStar are separate entries. Swapping a to and
            // from string in only one of the two methods would exchange those values on load.
            result += SerializeMember(serialized, "toStar", model.toStar);
            result += SerializeMember(serialized, "toPlanet", model.toPlanet);
            result += SerializeMember(serialized, "fromPlanet", model.fromPlanet);
            result += SerializeMember(serialized, "fromStar", model.fromStar);
            result += SerializeMember(serialized, "ranger", model.ranger);
            // curDate goes through SerializeMember like the other members, so its stored form is
            // whatever the serializer uses for its type.
            result += SerializeMember(serialized, "curDate", model.curDate);
            result += SerializeMember(serialized, "rewardMoney", model.rewardMoney);
            result += SerializeMember(serialized, "startingMoney", model.startingMoney);
            result += SerializeMember(serialized, "deliveryToStar", model.deliveryToStar);
            result += SerializeMember(serialized, "deliveryFromStar", model.deliveryFromStar);
            result += SerializeMember(serialized, "deliveryDays", model.deliveryDays);
            result += SerializeMember(serialized, "hint", model.hint);
            result += SerializeMember(serialized, "sectorMap", model.sectorMap);
            result += SerializeMember(serialized, "stationName", model.stationName);
            // stimulantOne and stimulantTwo each have a description key written two lines later.
            // Each value and its description are stored as independent entries.
            result += SerializeMember(serialized, "stimulantOne", model.stimulantOne);
            result += SerializeMember(serialized, "stimulantTwo", model.stimulantTwo);
            result += SerializeMember(serialized, "stimulantOneDescription", model.stimulantOneDescription);
            result += SerializeMember(serialized, "stimulantTwoDescription", model.stimulantTwoDescription);
            // The three base values are followed by their three upgrade counterparts. These are
            // also independent keys, with no link between them in the stored data.
            result += SerializeMember(serialized, "enginePower", model.enginePower);
            result += SerializeMember(serialized, "maxFuel", model.maxFuel);
            result += SerializeMember(serialized, "maxStructure", model.maxStructure);
            result += SerializeMember(serialized, "enginePowerUpgrade", model.enginePowerUpgrade);
            result += SerializeMember(serialized, "maxFuelUpgrade", model.maxFuelUpgrade);
            result += SerializeMember(serialized, "maxStructureUpgrade", model.maxStructureUpgrade);
            // Returns the merged result. Nothing here removes entries already placed in
            // serialized, whatever the result reports.
            return result;
        }

        /// <summary>
        /// model is taken by ref and updated one member at a time, so if a later member fails, the
        /// earlier ones already hold their new values.
        /// </summary>
        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref QuestPlayer.Variables model)
        {
            var result = fsResult.Success;
            // Each member is read into a local before assignment because an out argument cannot be
            // a property. The same shape works for fields too.
            var tempParameters = model.parameters;
            result += DeserializeMember(data, "parameters", out tempParameters);
            model.parameters = tempParameters;
            // CriticalEvent is looked up with the same capitalized key that DoSerialize writes.
            var tempCriticalEvent = model.CriticalEvent;
            result += DeserializeMember(data, "CriticalEvent", out tempCriticalEvent);
            model.CriticalEvent = tempCriticalEvent;
            // The four star and planet members are read in write order. Lookup is by key, so the
            // order only decides which assignment happens first.
            var tempToStar = model.toStar;
            result += DeserializeMember(data, "toStar", out tempToStar);
            model.toStar = tempToStar;
            var tempToPlanet = model.toPlanet;
            result += DeserializeMember(data, "toPlanet", out tempToPlanet);
            model.toPlanet = tempToPlanet;
            var tempFromPlanet = model.fromPlanet;
            result += DeserializeMember(data, "fromPlanet", out tempFromPlanet);
            model.fromPlanet = tempFromPlanet;
            var tempFromStar = model.fromStar;
            result += DeserializeMember(data, "fromStar", out tempFromStar);
            model.fromStar = tempFromStar;
            var tempRanger = model.ranger;
            result += DeserializeMember(data, "ranger", out tempRanger);
            model.ranger = tempRanger;
            // curDate is restored through DeserializeMember like the other members, with no
            // further checks here.
            var tempCurDate = model.curDate;
            result += DeserializeMember(data, "curDate", out tempCurDate);
            model.curDate = tempCurDate;
            var tempRewardMoney = model.rewardMoney;
            result += DeserializeMember(data, "rewardMoney", out tempRewardMoney);
            model.rewardMoney = tempRewardMoney;
            var tempStartingMoney = model.startingMoney;
            result += DeserializeMember(data, "startingMoney", out tempStartingMoney);
            model.startingMoney = tempStartingMoney;
            var tempDeliveryToStar = model.deliveryToStar;
            result += DeserializeMember(data, "deliveryToStar", out tempDeliveryToStar);
            model.deliveryToStar = tempDeliveryToStar;
            var tempDeliveryFromStar = model.deliveryFromStar;
            result += DeserializeMember(data, "deliveryFromStar", out tempDeliveryFromStar);
            model.deliveryFromStar = tempDeliveryFromStar;
            var tempDeliveryDays = model.deliveryDays;
            result += DeserializeMember(data, "deliveryDays", out tempDeliveryDays);
            model.deliveryDays = tempDeliveryDays;
            var tempHint = model.hint;
            result += DeserializeMember(data, "hint", out tempHint);
            model.hint = tempHint;
            // sectorMap and the members after it are still read even when an earlier member has
            // merged a failure into result.
            var tempSectorMap = model.sectorMap;
            result += DeserializeMember(data, "sectorMap", out tempSectorMap);
            model.sectorMap = tempSectorMap;
            var tempStationName = model.stationName;
            result += DeserializeMember(data, "stationName", out tempStationName);
            model.stationName = tempStationName;
            // Each stimulant and its description are read separately, so one can load while the
            // other reports a failure.
            var tempStimulantOne = model.stimulantOne;
            result += DeserializeMember(data, "stimulantOne", out tempStimulantOne);
            model.stimulantOne = tempStimulantOne;
            var tempStimulantTwo = model.stimulantTwo;
            result += DeserializeMember(data, "stimulantTwo", out tempStimulantTwo);
            model.stimulantTwo = tempStimulantTwo;
            var tempStimulantOneDescription = model.stimulantOneDescription;
            result += DeserializeMember(data, "stimulantOneDescription", out tempStimulantOneDescription);
            model.stimulantOneDescription = tempStimulantOneDescription;
            var tempStimulantTwoDescription = model.stimulantTwoDescription;
            result += DeserializeMember(data, "stimulantTwoDescription", out tempStimulantTwoDescription);
            model.stimulantTwoDescription = tempStimulantTwoDescription;
            // Base values and their upgrades are restored independently. Nothing here checks one
            // against the other.
            var tempEnginePower = model.enginePower;
            result += DeserializeMember(data, "enginePower", out tempEnginePower);
            model.enginePower = tempEnginePower;
            var tempMaxFuel = model.maxFuel;
            result += DeserializeMember(data, "maxFuel", out tempMaxFuel);
            model.maxFuel = tempMaxFuel;
            var tempMaxStructure = model.maxStructure;
            result += DeserializeMember(data, "maxStructure", out tempMaxStructure);
            model.maxStructure = tempMaxStructure;
            var tempEnginePowerUpgrade = model.enginePowerUpgrade;
            result += DeserializeMember(data, "enginePowerUpgrade", out tempEnginePowerUpgrade);
            model.enginePowerUpgrade = tempEnginePowerUpgrade;
            var tempMaxFuelUpgrade = model.maxFuelUpgrade;
            result += DeserializeMember(data, "maxFuelUpgrade", out tempMaxFuelUpgrade);
            model.maxFuelUpgrade = tempMaxFuelUpgrade;
            var tempMaxStructureUpgrade = model.maxStructureUpgrade;
            result += DeserializeMember(data, "maxStructureUpgrade", out tempMaxStructureUpgrade);
            model.maxStructureUpgrade = tempMaxStructureUpgrade;
            // The merged result covers all twenty-six lookups.
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            // data and storageType are ignored. A fresh Variables is returned for DoDeserialize to
            // fill.
            return new QuestPlayer.Variables();
        }
    }
}
