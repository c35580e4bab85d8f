// Stand-in for Steamworks.NET's SteamUserStats (Steam is not available here; the platform
// service is not rebuilt): stats and achievements are kept in memory for this process.
using System.Collections.Generic;

namespace Steamworks {
    public static class SteamUserStats {
        private static readonly object Sync = new object();
        private static readonly Dictionary<string, int> Stats = new Dictionary<string, int>();
        private static readonly HashSet<string> Achievements = new HashSet<string>();

        public static bool GetStat(string name, out int data) {
            lock (Sync) {
                Stats.TryGetValue(name, out data);
                return true;
            }
        }

        public static bool SetStat(string name, int data) {
            lock (Sync) Stats[name] = data;
            return true;
        }

        public static bool SetAchievement(string name) {
            lock (Sync) Achievements.Add(name);
            return true;
        }

        public static bool GetAchievement(string name, out bool achieved) {
            lock (Sync) achieved = Achievements.Contains(name);
            return true;
        }

        public static bool StoreStats() {
            return true;
        }

        /// <summary>Clears every stat and achievement (for tests).</summary>
        public static void Reset() {
            lock (Sync) {
                Stats.Clear();
                Achievements.Clear();
            }
        }
    }
}
