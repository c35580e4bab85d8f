// Stand-in for VoxelBusters Native Plugins' game services (the package is not available here;
// sign-in and platform game services are not rebuilt): there is no signed-in user unless a
// caller sets one, and without one every request reports failure.
using System;

namespace VoxelBusters.NativePlugins {
    public static class NPBinding {
        public static readonly GameServices GameServices = new GameServices();
    }

    public class LocalUser {
        public string Name;
        public bool isAuthenticated;
    }

    public class Achievement {
        public string GlobalIdentifier;
        public double PercentageCompleted;
    }

    public class GameServices {
        private const string NotAuthenticated = "The local user is not authenticated.";

        public LocalUser LocalUser = new LocalUser();

        public void LoadAchievements(Action<Achievement[], string> onCompletion) {
            if (LocalUser.isAuthenticated) onCompletion(new Achievement[0], null);
            else onCompletion(null, NotAuthenticated);
        }

        public void ReportProgressWithGlobalID(string globalID, double progress, Action<bool, string> onCompletion) {
            onCompletion(LocalUser.isAuthenticated, LocalUser.isAuthenticated ? null : NotAuthenticated);
        }

        /// <summary>No achievement metadata is configured here, so each one completes in a single step.</summary>
        public int GetNoOfStepsForCompletingAchievement(string globalID) {
            return 1;
        }

        public void ShowAchievementsUI(Action<string> onCompletion) {
            onCompletion(LocalUser.isAuthenticated ? null : NotAuthenticated);
        }
    }
}
