/*
 * Copies the autosave file into persistent data as autosave_ plus a 14-digit local timestamp,
 * overwriting a backup made in the same second.
 */
using System.IO;
using System;
using UnityEngine;

public class SaveBackupCreator : MonoBehaviour
{
    public void OnCreateBackupButtonClicked()
    {
        string saveName = SaveController.GetAutosaveName();
        string backupName = "/autosave_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".sav";
        string fullPath = Application.persistentDataPath + backupName;

        File.Copy(saveName, fullPath, true);
    }
}
