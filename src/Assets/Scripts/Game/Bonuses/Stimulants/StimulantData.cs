/*
 * Holds the effect values of one stimulant, plus a serializable list of such entries. Clear zeroes
 * every field, including name, price and extFlagVariableName. Add sums only the nine numeric bonus
 * fields of another entry into this one, so a cleared entry can gather the combined bonuses of
 * several stimulants.
 */
using System;
using System.Collections.Generic;
namespace Assets.Scripts.Game.Bonuses.Stimulants {
    [Serializable]
    public class StimulantData {
        public string name;
        /// <summary>
        /// A new entry starts at this price; Clear sets it to 0.
        /// </summary>
        public int price = 8000;
        public float jumpRangeBonus;
        public float jumpCostBonus;
        public int jumpStructureRecoveryPerParsec;
        public int luckBonus;
        public float rewardForFirstQuestPassBonus;
        public float rewardForRepeatedQuestPassBonus;
        public float globalPriceBonus;
        public float shipDestructionRewardBonus;
        public int stimulantCountBonus;

        public string extFlagVariableName;

        public StimulantData(){
            
        }

        public void Clear() {
            this.name = string.Empty;
            this.price = 0;
            this.jumpRangeBonus = 0;
            this.jumpCostBonus = 0;
            this.jumpStructureRecoveryPerParsec = 0;
            this.luckBonus = 0;
            this.rewardForFirstQuestPassBonus = 0;
            this.rewardForRepeatedQuestPassBonus = 0;
            this.globalPriceBonus = 0;
            this.shipDestructionRewardBonus = 0;
            this.stimulantCountBonus = 0;
            this.extFlagVariableName = string.Empty;
        }

        /// <summary>
        /// Leaves name, price and extFlagVariableName as they are. For example, a jumpRangeBonus of
        /// 0.1 plus another entry's 0.2 gives 0.3. A null other throws when its first field is
        /// read.
        /// </summary>
        public void Add(StimulantData other) {
            this.jumpRangeBonus += other.jumpRangeBonus;
            this.jumpCostBonus += other.jumpCostBonus;
            this.jumpStructureRecoveryPerParsec += other.jumpStructureRecoveryPerParsec;
            this.luckBonus += other.luckBonus;
            this.rewardForFirstQuestPassBonus += other.rewardForFirstQuestPassBonus;
            this.rewardForRepeatedQuestPassBonus += other.rewardForRepeatedQuestPassBonus;
            this.globalPriceBonus += other.globalPriceBonus;
            this.shipDestructionRewardBonus += other.shipDestructionRewardBonus;
            this.stimulantCountBonus += other.stimulantCountBonus;
        }
    }

    [Serializable]
    public class Stimulants {
        /// <summary>
        /// Initialized at declaration so Add works on a freshly constructed instance without
        /// further setup.
        /// </summary>
        public List<StimulantData> stimulants = new List<StimulantData>(); 

        public Stimulants() {}

        public void Add (StimulantData stimulantData) {
            stimulants.Add(stimulantData);
        }   
    }
}
