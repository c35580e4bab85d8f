using UnityEngine;

public class GlobalSettings : MonoBehaviour
{
    public bool preventSleep = true;

    //Sets the desired frame rate for the game (ignored on PC)
    [Range(0, 120)] public int targetFrameRateForMobiles = 30;

    void Awake()
    {
        // In the editor the mobile branch is skipped even for a mobile build target.
        if (preventSleep)
        {
            // Keeps the screen on while the game runs.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        // Set desired FPS setting only on mobile
        if (Application.isMobilePlatform && !Application.isEditor)
        {
            //If we are running on a mobile device, set the FPS to a set frame rate.
            if (targetFrameRateForMobiles > 0)
            {
                // Reached only for values above 0; 0 keeps the platform default.
                Application.targetFrameRate = targetFrameRateForMobiles;
            }
        }
        else
        {
            //Set the target frame rate to unlimited in standalone build.
            Application.targetFrameRate = 0;
        }
    }
}
