/*
 * Opens the native game-services achievements screen on a click and logs the callback's error
 * string, whatever it holds.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

public class ShowAchievements : MonoBehaviour
{
    public void OnShowButtonClicked()
    {
        NPBinding.GameServices.ShowAchievementsUI(OnCompleted);
    }

    void OnCompleted(string _error)
    {
        Debug.LogWarning("ShowAchievementsUI OnCompleted: error = " + _error);
    }
}
