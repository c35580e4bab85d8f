/*
 * String-keyed integer store for player values, with typed properties over it. Each property reads
 * through GetInt or GetBool, so a missing key yields 0 or false. Each writes through SetInt or
 * SetBool, which add or overwrite the entry, and booleans are stored as 1 or 0. Only the
 * dictionary is serialized, and Update merges another instance into this one.
 */
using System.Collections.Generic;


using FullSerializer;
using UnityEngine;

[fsObject(MemberSerialization = fsMemberSerialization.OptIn)]
public class PlayerParams
{
    /// <summary>
    /// Dictionary keys; Inventory's bonuses use some of them directly, such as the pirate defence,
    /// escort, loan and delivery keys.
    /// </summary>
    public const string KeyMoney = "ext_Money";
    public const string KeyFuel = "ext_Fuel";
    public const string KeyStructure = "ext_Structure";
    public const string KeyMaxStructure = "ext_MaxStructure";
    public const string KeyLuck = "ext_Luck";
    public const string KeyFuelTankLevel = "ext_LevelTank";
    public const string KeyEngineLevel = "ext_LevelEngine";
    public const string KeyCannonLevel1 = "ext_LevelCannon1";
    public const string KeyCannonLevel2 = "ext_LevelCannon2";
    public const string KeyCannonLevel3 = "ext_LevelCannon3";
    public const string KeyCannonLevel4 = "ext_LevelCannon4";
    public const string KeyCannonLevel5 = "ext_LevelCannon5";
    public const string KeySectorMapPrice = "ext_PriceMap";
    public const string KeyPlayerBoughtMap = "ext_PlayerBuysMap";
    public const string KeyRepairPrice = "ext_PriceRepair";
    public const string KeyEngineUpgradePrice = "ext_PriceUpEngine";
    public const string KeyFuelTankUpgradePrice = "ext_PriceUpTank";
    public const string KeyCannonUpgradePrice1 = "ext_PriceUpCannon1";
    public const string KeyCannonUpgradePrice2 = "ext_PriceUpCannon2";
    public const string KeyCannonUpgradePrice3 = "ext_PriceUpCannon3";
    public const string KeyCannonUpgradePrice4 = "ext_PriceUpCannon4";
    public const string KeyCannonUpgradePrice5 = "ext_PriceUpCannon5";
    public const string KeyTeleportCharge = "ext_Teleport";
    public const string KeyPirateDefenceRate = "ext_PirateDefence";
    public const string KeyPirateDefencePrice = "ext_PriceDefence";
    public const string KeyPirateDefenceDuration = "ext_TimeDefence";
    public const string KeyEscortRate = "ext_RateEscort";
    public const string KeyEscortPrice = "ext_PriceEscort";
    public const string KeyEscortDuration = "ext_TimeEscort";
    public const string KeyStimulantOnePrice = "ext_PriceStimulantOne";
    public const string KeyStimulantTwoPrice = "ext_PriceStimulantTwo";
    public const string KeyStimulantOneDuration = "ext_StimulantOneTime";
    public const string KeyStimulantTwoDuration = "ext_StimulantTwoTime";
    public const string KeyHullLevel = "ext_LevelHull";
    public const string KeyHullUpgradePrice = "ext_PriceUpHull";
    public const string KeySmallLoanTime = "ext_SmallTimeCredit";
    public const string KeySmallLoanPercent = "ext_SmallPctCredit";
    public const string KeyLargeLoanTime = "ext_BigTimeCredit";
    public const string KeyLargeLoanPercent = "ext_BigPctCredit";
    /// <summary>
    /// These three loan keys are the ones Inventory passes to LoanBonus.
    /// </summary>
    public const string KeyLoanValue = "ext_Credit";
    public const string KeyLoanDuration = "ext_TimeCredit";
    public const string KeyLoanPercent = "ext_PercentCredit";
    public const string KeyPlayerGotHint = "ext_Hint";
    public const string KeyDays = "ext_Way";
    public const string KeyTimeForStimulantOne = "ext_TimeForStimOne";
    public const string KeyTimeForStimulantTwo = "ext_TimeForStimTwo";
    public const string KeyAttackerType = "ext_WhyAttack";
    public const string KeyLoanPenalty = "ext_Peni";
    public const string KeySpeciality = "ext_WhoRanger";
    public const string KeyShieldLevel = "ext_LevelShield";
    public const string KeyShieldUpgradePrice = "ext_PriceUpShield";
    /// <summary>
    /// The key Inventory's Delivery bonus is built with.
    /// </summary>
    public const string KeyDeliveryState = "ext_Delivery";
    public const string KeyFightRewardBonus = "ext_FightBonus";

    /// <summary>
    /// The only serialized member; every property value is stored here.
    /// </summary>
    [SerializeField]
    public Dictionary<string, int> dictionary = new Dictionary<string, int>();

    public PlayerParams() {}
    /// <summary>
    /// Copy constructor: copies every entry into this instance's own dictionary, and because the
    /// values are ints, later changes to either side do not affect the other.
    /// </summary>
    public PlayerParams(PlayerParams playerParams) {
        Update(playerParams);
    }

    /// <summary>
    /// Removes every key, so all properties then read as their defaults.
    /// </summary>
    public void DeleteAll() {
        dictionary.Clear();
    }

    /// <summary>
    /// Removing an absent key does nothing.
    /// </summary>
    public void DeleteKey(string key) {
        dictionary.Remove(key);
    }

    /// <summary>
    /// Merges rather than replaces: each key in the source is written here, overwriting any
    /// existing value, and keys present only here stay. The key list is copied first, so passing
    /// this same instance does not modify the dictionary while it is being enumerated.
    /// </summary>
    public void Update(PlayerParams playerParams)
    {
        List<string> keys = new List<string>(playerParams.dictionary.Keys);
        for(int i = 0; i < keys.Count; i++) {
            string key = keys[i];
            dictionary[key] = playerParams.dictionary[key];
        }
    }

    /// <summary>
    /// Returns defaultValue, which is 0 unless given, when the key is absent; a stored 0 is
    /// returned as 0.
    /// </summary>
    public int GetInt(string key, int defaultValue = 0) {
        int value;
        if (dictionary.TryGetValue(key, out value)) {
            return value;
        }
        return defaultValue;
    }

    /// <summary>
    /// Adds the key or overwrites its value.
    /// </summary>
    public void SetInt(string key, int value) {
        dictionary[key] = value;
    }

    /// <summary>
    /// Tells an absent key apart from a stored 0, which GetInt cannot.
    /// </summary>
    public bool HasKey(string key) {
        return dictionary.ContainsKey(key);
    }

    /// <summary>
    /// Any non-zero stored value reads as true, so 5 and -1 both give true.
    /// </summary>
    public bool GetBool(string key, bool defaultValue = false) {
        int value;
        if (dictionary.TryGetValue(key, out value)) {
            return value != 0;
        }
        return defaultValue;
    }

    /// <summary>
    /// Stores true as 1 and false as 0, in the same dictionary as the int values.
    /// </summary>
    public void SetBool(string key, bool value) {
        dictionary[key] = value ? 1 : 0;
    }

    /// <summary>
    /// Money, fuel and structure fall back to GetInt's default of 0 when unset.
    /// </summary>
    public int Money {
        get { return GetInt(KeyMoney); }
        set { SetInt(KeyMoney, value); }
    }

    public int Fuel {
        get { return GetInt(KeyFuel); }
        set { SetInt(KeyFuel, value); }
    }

    public int Structure {
        get { return GetInt(KeyStructure); }
        set { SetInt(KeyStructure, value); }
    }

    public int Luck {
        get { return GetInt(KeyLuck); }
        set { SetInt(KeyLuck, value); }
    }

    /// <summary>
    /// FuelTankLevel has its own key, but PlayerData exposes no link for it.
    /// </summary>
    public int FuelTankLevel {
        get { return GetInt(KeyFuelTankLevel); }
        set { SetInt(KeyFuelTankLevel, value); }
    }

    public int EngineLevel {
        get { return GetInt(KeyEngineLevel); }
        set { SetInt(KeyEngineLevel, value); }
    }

    /// <summary>
    /// Five cannon slots, each with its own level key.
    /// </summary>
    public int CannonLevel1 {
        get { return GetInt(KeyCannonLevel1); }
        set { SetInt(KeyCannonLevel1, value); }
    }

    public int CannonLevel2 {
        get { return GetInt(KeyCannonLevel2); }
        set { SetInt(KeyCannonLevel2, value); }
    }

    public int CannonLevel3 {
        get { return GetInt(KeyCannonLevel3); }
        set { SetInt(KeyCannonLevel3, value); }
    }

    public int CannonLevel4 {
        get { return GetInt(KeyCannonLevel4); }
        set { SetInt(KeyCannonLevel4, value); }
    }

    public int CannonLevel5 {
        get { return GetInt(KeyCannonLevel5); }
        set { SetInt(KeyCannonLevel5, value); }
    }

    /// <summary>
    /// Prices are only stored here as ints; this class does not compute them.
    /// </summary>
    public int SectorMapPrice {
        get { return GetInt(KeySectorMapPrice); }
        set { SetInt(KeySectorMapPrice, value); }
    }

    /// <summary>
    /// Kept as 1 or 0 under its key; an unset key reads false.
    /// </summary>
    public bool PlayerBoughtMap {
        get { return GetBool(KeyPlayerBoughtMap); }
        set { SetBool(KeyPlayerBoughtMap, value); }
    }

    public int RepairPrice {
        get { return GetInt(KeyRepairPrice); }
        set { SetInt(KeyRepairPrice, value); }
    }

    public int EngineUpgradePrice {
        get { return GetInt(KeyEngineUpgradePrice); }
        set { SetInt(KeyEngineUpgradePrice, value); }
    }
    public int FuelTankUpgradePrice {
        get { return GetInt(KeyFuelTankUpgradePrice); }
        set { SetInt(KeyFuelTankUpgradePrice, value); }
    }

    /// <summary>
    /// The cannon upgrade prices mirror the five cannon level keys, one per slot.
    /// </summary>
    public int CannonUpgradePrice1 {
        get { return GetInt(KeyCannonUpgradePrice1); }
        set { SetInt(KeyCannonUpgradePrice1, value); }
    }

    public int CannonUpgradePrice2 {
        get { return GetInt(KeyCannonUpgradePrice2); }
        set { SetInt(KeyCannonUpgradePrice2, value); }
    }

    public int CannonUpgradePrice3 {
        get { return GetInt(KeyCannonUpgradePrice3); }
        set { SetInt(KeyCannonUpgradePrice3, value); }
    }

    public int CannonUpgradePrice4 {
        get { return GetInt(KeyCannonUpgradePrice4); }
        set { SetInt(KeyCannonUpgradePrice4, value); }
    }

    public int CannonUpgradePrice5 {
        get { return GetInt(KeyCannonUpgradePrice5); }
        set { SetInt(KeyCannonUpgradePrice5, value); }
    }

    public int TeleportCharge {
        get { return GetInt(KeyTeleportCharge); }
        set { SetInt(KeyTeleportCharge, value); }
    }

    /// <summary>
    /// The rate and duration keys here are the pair Inventory passes to the pirate defence
    /// TemporaryBonus.
    /// </summary>
    public int PirateDefenceRate {
        get { return GetInt(KeyPirateDefenceRate); }
        set { SetInt(KeyPirateDefenceRate, value); }
    }

    public int PirateDefencePrice {
        get { return GetInt(KeyPirateDefencePrice); }
        set { SetInt(KeyPirateDefencePrice, value); }
    }

    /// <summary>
    /// Reads and writes the duration key.
    /// </summary>
    public int PirateDefenceDuration {
        get { return GetInt(KeyPirateDefenceDuration); }
        set { SetInt(KeyPirateDefenceDuration, value); }
    }

    /// <summary>
    /// The escort rate and duration keys likewise feed Inventory's escort TemporaryBonus.
    /// </summary>
    public int EscortRate {
        get { return GetInt(KeyEscortRate); }
        set { SetInt(KeyEscortRate, value); }
    }

    public int EscortPrice {
        get { return GetInt(KeyEscortPrice); }
        set { SetInt(KeyEscortPrice, value); }
    }

    public int EscortDuration {
        get { return GetInt(KeyEscortDuration); }
        set { SetInt(KeyEscortDuration, value); }
    }

    /// <summary>
    /// Two stimulant offers, each with a price key and a duration key.
    /// </summary>
    public int StimulantOnePrice {
        get { return GetInt(KeyStimulantOnePrice); }
        set { SetInt(KeyStimulantOnePrice, value); }
    }

    public int StimulantOneDuration {
        get { return GetInt(KeyStimulantOneDuration); }
        set { SetInt(KeyStimulantOneDuration, value); }
    }

    public int StimulantTwoPrice {
        get { return GetInt(KeyStimulantTwoPrice); }
        set { SetInt(KeyStimulantTwoPrice, value); }
    }

    public int StimulantTwoDuration {
        get { return GetInt(KeyStimulantTwoDuration); }
        set { SetInt(KeyStimulantTwoDuration, value); }
    }
    /// <summary>
    /// MaxStructure is a separate key from Structure; nothing here clamps one by the other.
    /// </summary>
    public int MaxStructure {
        get { return GetInt(KeyMaxStructure); }
        set { SetInt(KeyMaxStructure, value); }
    }

    public int HullLevel {
        get { return GetInt(KeyHullLevel); }
        set { SetInt(KeyHullLevel, value); }
    }

    public int HullUpgradePrice {
        get { return GetInt(KeyHullUpgradePrice); }
        set { SetInt(KeyHullUpgradePrice, value); }
    }

    /// <summary>
    /// The small and large loan time and percent keys are separate from the KeyLoanValue,
    /// KeyLoanDuration and KeyLoanPercent trio that Inventory gives LoanBonus.
    /// </summary>
    public int SmallLoanTime {
        get { return GetInt(KeySmallLoanTime); }
        set { SetInt(KeySmallLoanTime, value); }
    }

    public int SmallLoanPercent {
        get { return GetInt(KeySmallLoanPercent); }
        set { SetInt(KeySmallLoanPercent, value); }
    }

    public int LargeLoanTime {
        get { return GetInt(KeyLargeLoanTime); }
        set { SetInt(KeyLargeLoanTime, value); }
    }

    public int LargeLoanPercent {
        get { return GetInt(KeyLargeLoanPercent); }
        set { SetInt(KeyLargeLoanPercent, value); }
    }

    public bool PlayerGotHint {
        get { return GetBool(KeyPlayerGotHint); }
        set { SetBool(KeyPlayerGotHint, value); }
    }

    public int Days {
        get { return GetInt(KeyDays); }
        set { SetInt(KeyDays, value); }
    }

    /// <summary>
    /// Per-stimulant time values, kept apart from the StimulantOneDuration and StimulantTwoDuration
    /// keys.
    /// </summary>
    public int TimeForStimulantOne {
        get { return GetInt(KeyTimeForStimulantOne); }
        set { SetInt(KeyTimeForStimulantOne, value); }
    }

    public int TimeForStimulantTwo {
        get { return GetInt(KeyTimeForStimulantTwo); }
        set { SetInt(KeyTimeForStimulantTwo, value); }
    }

    /// <summary>
    /// Stored as the enum's int value, so an unset key reads as (AttackerType)0.
    /// </summary>
    public AttackerType AttackerType {
        get { return (AttackerType)GetInt(KeyAttackerType, 0); }
        set { SetInt(KeyAttackerType, (int)value); }
    }

    public int LoanPenalty {
        get { return GetInt(KeyLoanPenalty); }
        set { SetInt(KeyLoanPenalty, value); }
    }

    /// <summary>
    /// Stored as a plain int; this class gives it no further meaning.
    /// </summary>
    public int Speciality {
        get { return GetInt(KeySpeciality); }
        set { SetInt(KeySpeciality, value); }
    }

    /// <summary>
    /// ShieldLevel and its upgrade price follow the same pattern as hull and engine.
    /// </summary>
    public int ShieldLevel {
        get { return GetInt(KeyShieldLevel); }
        set { SetInt(KeyShieldLevel, value); }
    }

    public int ShieldUpgradePrice {
        get { return GetInt(KeyShieldUpgradePrice); }
        set { SetInt(KeyShieldUpgradePrice, value); }
    }

    public int FightRewardBonus {
        get { return GetInt(KeyFightRewardBonus); }
        set { SetInt(KeyFightRewardBonus, value); }
    }
}
