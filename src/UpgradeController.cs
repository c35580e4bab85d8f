/*
 * Tracks, per space base, the next engine and hull upgrade level it offers and a random price
 * offset for each. UpdateSpaceBaseData refreshes each part on its own, and GetScienceBaseData
 * returns the stored record or null.
 */
using System;
using System.Collections.Generic;

using FullSerializer;
using UnityEngine;

[fsObject]
public class UpgradeController {
    [fsObject]
    public class ScienceBaseData{
        public DateTime lastUpdateDateTime;

        public int engineUpgradeLevel;
        public float enginePriceDifference;
        public int hullUpgradeLevel;
        public float hullPriceDifference;
    }

    public Dictionary<SpaceBase, ScienceBaseData> starSystemSpaceBaseDatas = new Dictionary<SpaceBase, ScienceBaseData>();

    public void UpdateSpaceBaseData(Game game, SpaceBase spaceBase) {
        bool isNeedUpdateEngine = false;
        bool isNeedUpdateHull = false;

        ScienceBaseData scienceBaseData = null;
        if (starSystemSpaceBaseDatas.ContainsKey(spaceBase)) {
            scienceBaseData = starSystemSpaceBaseDatas[spaceBase];
            DateTime lastUpdateDateTime = scienceBaseData.lastUpdateDateTime;
            int currentEngineLevel = game.EngineLevel;
            int currentHullLevel = game.HullLevel;
            // After more than 80 days both parts refresh; otherwise a part refreshes only when its
            // stored level is no longer the current level + 1. Example: an engine at level 3 with
            // 4 on offer is kept; once the engine reaches 4, 4+1 ≠ 4, so the offer becomes 5 with
            // a new offset.
            var difference = game.date - lastUpdateDateTime;
            if (difference.Days > 80){
                isNeedUpdateEngine = true;
                isNeedUpdateHull = true;
            } else {
                if (currentHullLevel + 1 != scienceBaseData.hullUpgradeLevel){
                    isNeedUpdateHull = true;
                }
                if (currentEngineLevel + 1 != scienceBaseData.engineUpgradeLevel){
                    isNeedUpdateEngine = true;
                }
            }
        } else {
            isNeedUpdateEngine = true;
            isNeedUpdateHull = true;
        }

        if (scienceBaseData == null) {
            scienceBaseData = new ScienceBaseData();
            starSystemSpaceBaseDatas.Add(spaceBase, scienceBaseData);
        }

        // The timer resets only when both parts refresh, so a single-part refresh keeps the old
        // date.
        if (isNeedUpdateEngine && isNeedUpdateHull){
            scienceBaseData.lastUpdateDateTime = game.date;
        }

        if (isNeedUpdateEngine){
            scienceBaseData.engineUpgradeLevel = game.EngineLevel + 1;
            // Float Range includes both ends, so the offsets lie in -0.2 to 0.2.
            scienceBaseData.enginePriceDifference = UnityEngine.Random.Range(-0.2f, 0.2f);
        }

        if (isNeedUpdateHull){
            scienceBaseData.hullUpgradeLevel = game.HullLevel + 1;
            scienceBaseData.hullPriceDifference = UnityEngine.Random.Range(-0.2f, 0.2f);
        }
    }

    public ScienceBaseData GetScienceBaseData(SpaceBase spaceBase) {
        ScienceBaseData scienceBaseData;
        starSystemSpaceBaseDatas.TryGetValue(spaceBase, out scienceBaseData);
        return scienceBaseData;
    }
}
