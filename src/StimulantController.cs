/*
 * Keeps, per space base, the two stimulants its medical center offers and their base durations.
 * The record is rerolled when it is missing or more than 80 days old. SetStimulants must supply
 * the pool before any update, and GetMedicalCenterData returns the current record or null.
 */
using System;
using System.Collections.Generic;

using Assets.Scripts.Game.Bonuses.Stimulants;
using FullSerializer;
using QuestPlayer;
using UnityEngine;

[fsObject]
public class StimulantController{
    [fsObject]
    public class MedicalCenterData{
        public DateTime lastUpdateDateTime;

        public string firstStimulantName;
        public string secondStimulantName;

        public int firstStimulantDurationBase;
        public int secondStimulantDurationBase;
    }
    List<StimulantData> stimulantList;
    public Dictionary<SpaceBase, MedicalCenterData> starSystemMedicalCenterData = new Dictionary<SpaceBase, MedicalCenterData>();

    public void SetStimulants(List<StimulantData> stimulantList) {
        this.stimulantList = stimulantList;
    }

    public void UpdateMedicalCenterData(Game game, SpaceBase spaceBase) {
        bool isNeedUpdate = false;
        MedicalCenterData medicalCenterData = null;

        if (starSystemMedicalCenterData.ContainsKey(spaceBase)){
            medicalCenterData = starSystemMedicalCenterData[spaceBase];
            DateTime lastUpdateDateTime = medicalCenterData.lastUpdateDateTime;
            var difference = game.date - lastUpdateDateTime;
            if (difference.Days > 80){
                isNeedUpdate = true;
            }
        } else {
            isNeedUpdate = true;
        }

        if (isNeedUpdate) {
            // Needs at least two distinct entries in the list: the loop repeats until the second
            // pick is a different object from the first, so a one-entry pool never ends it.
            var firstStimulantData = stimulantList.PickRandomItem();
            StimulantData secondStimulantData;
            do {
                secondStimulantData = stimulantList.PickRandomItem();
            } while (firstStimulantData == secondStimulantData);

            // A fresh record replaces the old one, so both stimulants and both durations change
            // together. Durations are 90–110 and 130–150, because integer Range excludes its max.
            medicalCenterData = new MedicalCenterData {
                lastUpdateDateTime = game.date,
                firstStimulantName = firstStimulantData.name,
                secondStimulantName = secondStimulantData.name,
                firstStimulantDurationBase = UnityEngine.Random.Range(90, 111),
                secondStimulantDurationBase = UnityEngine.Random.Range(130, 151),
            };

            starSystemMedicalCenterData[spaceBase] = medicalCenterData;
        }
    }

    public MedicalCenterData GetMedicalCenterData(SpaceBase spaceBase) {
        MedicalCenterData medicalCenterData;
        starSystemMedicalCenterData.TryGetValue(spaceBase, out medicalCenterData);
        return medicalCenterData;
    }
}
