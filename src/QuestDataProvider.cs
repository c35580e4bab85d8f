/*
 * Loads a quest's raw bytes by language and name. In debug builds it first looks in the persistent
 * data folder for questName.qmm and then questName.bytes. After that it tries Resources at
 * Quests/Story/<lang>/<name> and then at Quests/<lang>/<name>. The first source found wins.
 */
using System.IO;
using UnityEngine;

public static class QuestDataProvider
{
    public static void GetQuestData(Language language, string questName, out byte[] data)
    {
        var langPath = language.GetString();

        if (Debug.isDebugBuild)
        {
            var pathQmm = Application.persistentDataPath + "/" + questName + ".qmm";
            var pathBytes = Application.persistentDataPath + "/" + questName + ".bytes";
            if (GetQuestDataByPath(pathQmm, out data))
                return;
            if (GetQuestDataByPath(pathBytes, out data))
                return;
        }
        var resourcesPathStory = "Quests/Story/" + langPath + "/" + questName;
        var resourcesPath = "Quests/" + langPath + "/" + questName;
        if (GetQuestDataInResources(resourcesPathStory, out data))
            return;
        // The result is not checked, so when no source has the quest, data ends up null.
        // SaveController treats that null as a version mismatch.
        GetQuestDataInResources(resourcesPath, out data);
    }

    private static bool GetQuestDataByPath(string path, out byte[] data)
    {
        if (!File.Exists(path))
        {
            data = null;
            return false;
        }

        Debug.LogWarningFormat("Loading quest data from external path: {0}", path);
        data = File.ReadAllBytes(path);

        return true;
    }

    private static bool GetQuestDataInResources(string path, out byte[] data)
    {
        // Resources.Load takes a path without a file extension.
        var asset = Resources.Load<TextAsset>(path);
        if (asset == null)
        {
            data = null;
            return false;
        }

        Debug.LogWarningFormat("Loading quest data from resources path: {0}", path);
        data = asset.bytes;

        return true;
    }

}
