/*
 * Keeps static game-service state for the whole process: a flag set once authentication completes,
 * the local player's name, and the last loaded achievement array. The completion handler records
 * the name and requests the achievements. The cached array is replaced only by a non-null result,
 * so GetAchievement returns null until a load succeeds or when no achievement matches the id.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

public class GameServiceAuthentication : MonoBehaviour
{
    public GameObject textToGrabFocus;

    public static bool alreadyAsked;
    public static string playerName;

    private static Achievement[] achievements = new Achievement[0];

    public void Start()
    {
        if (alreadyAsked)
        {
            return;
        }
    }

    void OnAuthenticationCompletion(bool success, string error)
    {
        Debug.LogWarning("OnAuthenticationCompletion: success = " + success + " error = " + error);

        alreadyAsked = true;
        playerName = NPBinding.GameServices.LocalUser.Name;

        NPBinding.GameServices.LoadAchievements(OnAchievementsLoaded);
    }

    private static void OnAchievementsLoaded(Achievement[] _achievements, string _error)
    {
        if (_achievements != null)
        {
            achievements = _achievements;
        }
    }

    /// <summary>
    /// A linear search over the cached array that compares GlobalIdentifier exactly.
    /// </summary>
    public static Achievement GetAchievement(string gid)
    {
        foreach (var achievement in achievements)
        {
            if (achievement.GlobalIdentifier == gid)
            {
                return achievement;
            }
        }

        return null;
    }

}
