/*
 * Saves and loads a StimulantBonus: three text fields for its description template, translation
 * phrase and stimulant name, two integer durations, and an inventory reference. DoSerialize and
 * DoDeserialize walk the same six keys in the same order, and CreateInstance supplies a new
 * StimulantBonus for DoDeserialize to fill.
 */
using FullSerializer;
using Assets.Scripts.Game.Bonuses.Stimulants;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FullSerializer.Speedup
{
    public class StimulantBonus_DirectConverter : fsDirectConverter<StimulantBonus>
    {
        protected override fsResult DoSerialize(StimulantBonus model, Dictionary<string, fsData> serialized)
        {
            var result = fsResult.Success;
            // The six string keys are the stored names; renaming one on only one side leaves that
            // member unreadable in saved data.
            result += SerializeMember(serialized, "descriptionTemplateName", model.descriptionTemplateName);
            result += SerializeMember(serialized, "stimulantNameTranslationPhrase", model.stimulantNameTranslationPhrase);
            result += SerializeMember(serialized, "stimulantName", model.stimulantName);
            result += SerializeMember(serialized, "remainingDuration", model.remainingDuration);
            // remainingDuration and remainingDurationInDays are stored separately; neither is
            // computed from the other here.
            result += SerializeMember(serialized, "remainingDurationInDays", model.remainingDurationInDays);
            result += SerializeMember(serialized, "inventory", model.inventory);
            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref StimulantBonus model)
        {
            // Each field is replaced by DeserializeMember's output, and failures are merged into
            // result while the remaining members still load.
            var result = fsResult.Success;
            { String t = model.descriptionTemplateName; result += DeserializeMember(data, "descriptionTemplateName", out t); model.descriptionTemplateName = t; }
            { String t = model.stimulantNameTranslationPhrase; result += DeserializeMember(data, "stimulantNameTranslationPhrase", out t); model.stimulantNameTranslationPhrase = t; }
            { String t = model.stimulantName; result += DeserializeMember(data, "stimulantName", out t); model.stimulantName = t; }
            { Int32 t = model.remainingDuration; result += DeserializeMember(data, "remainingDuration", out t); model.remainingDuration = t; }
            { Int32 t = model.remainingDurationInDays; result += DeserializeMember(data, "remainingDurationInDays", out t); model.remainingDurationInDays = t; }
            { Inventory t = model.inventory; result += DeserializeMember(data, "inventory", out t); model.inventory = t; }
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new StimulantBonus();
        }
    }
}
