/*
 * Holds a list of per-class starting data: ship part levels, luck, money, and multipliers for
 * prices, rewards, attack and repairs.
 */
using System.Collections.Generic;

public class CharacterClasses {

        /// <summary>
        /// A new instance starts with an empty list rather than null.
        /// </summary>
        public List<CharacterClassData> characterClasses = new List<CharacterClassData>();

        public CharacterClasses(){
            
        }
}

[System.Serializable]
public class CharacterClassData {
    
    public int id;
    /// <summary>
    /// A new instance starts with level 1 engine and hull, the first cannon slot at 4 and the
    /// others at 0, luck 50, money 10000, and each modifier at 1.
    /// </summary>
    public int defaultEngineLevel = 1;
    public int defaultHullLevel = 1;
    public int defaultCannonLevel1 = 4;
    public int defaultCannonLevel2;
    public int defaultCannonLevel3;
    public int defaultCannonLevel4;
    public int defaultCannonLevel5;
    public int baseLuck = 50;
    public int startMoney = 10000;
    public int creditPercentReduction;
    public float escortPriceModifier = 1;
    public float stimulantsPriceModifier = 1;
    public float attackRate = 1;
    public float fightRewardModifier = 1;
    public float piratePassModifier = 1;
    public float questRewardModifier = 1;
    public float repairModifier = 1;

    public CharacterClassData() {

    }
}
