/*
 * Supplies game prices and limits: upgrade prices by current level, engine power, hull structure,
 * service prices and stimulant data, including lookup by name.
 */
using Assets.Scripts.Game.Bonuses.Stimulants;
using System.Collections.Generic;

public interface IConstProvider {
    int GetEnginePower(int engineLevel);
    int GetSectorMapPrice();
    int GetRepairPrice();
    int GetEngineUpgradePrice(int currentLevel);
    int GetCannonUpgradePrice(int currentLevel);
    int GetPitateDefencePrice();
    int GetEscortPrice();
    int GetHullUpgradePrice(int currentLevel);
    int GetMaxHullStructure(int hullLevel);

    List<StimulantData> GetStimulantsData();
    StimulantData GetStimulantDataByName(string name);
    int GetShieldUpgradePrice(int currentLevel);
}
