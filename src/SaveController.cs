/*
 * Owns the autosave file and its backup under the persistent data path. A save is queued whenever
 * a game is generated or a loaded game reports a state change, and each new request first cancels
 * the one queued before it. Loading first switches to the Transition scene, then reads, decrypts
 * and deserializes the save and applies its language. A saved quest is kept only if its major
 * version still matches the available quest data, and then the matching scene is loaded. Any
 * failure during loading leads to the Selection scene.
 */
using FullSerializer;
using Lean;
using QuestPlayer;
using UnityEngine;
using System.IO;
using UnityEngine.SceneManagement;

public class SaveController : Singleton<SaveController> {
    public GameController gameController;

    private SaveQueue saveQueue;
    private QuestPlayer.QuestRunner questRunner;
    private string saveFileName;
    private string backupSaveFileName;
    private bool loadBackup;
    /// <summary>
    /// Cached once from Application.persistentDataPath; it is static so the name helpers work
    /// without an instance.
    /// </summary>
    private static string savePath;
    /// <summary>
    /// Id of the most recently queued save, or -1 before any save has been queued.
    /// </summary>
    private int lastEnqueuedSave = -1;

    public static string GetAutosaveName()
    {
        GetSavePath();
        return savePath + "/autosave.sav";
    }

    public static string GetAutosaveBackupName()
    {
        GetSavePath();
        return savePath + "/autosave.bak";
    }

    private static void GetSavePath()
    {
        if (savePath == null)
        {
            savePath = Application.persistentDataPath;
        }
    }

    void Awake()
    {
        saveFileName = GetAutosaveName();
        backupSaveFileName = GetAutosaveBackupName();

        saveQueue = new SaveQueue();

        gameController.GameGenerated += OnGameGenerated;
        gameController.GameLoaded += OnGameLoaded;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        gameController.GameGenerated -= OnGameGenerated;
        gameController.GameLoaded -= OnGameLoaded;
        saveQueue.Shutdown(true);
    }

    public void LoadGame(bool loadBackup = false)
    {
        // Subscribes before loading, so OnTransitionSceneLoaded runs once Transition is ready; the
        // handler then removes itself.
        Singleton<SceneLoader>.Instance.TransitionSceneLoaded += OnTransitionSceneLoaded;
        Singleton<SceneLoader>.Instance.LoadLevel("Transition", false);
        this.loadBackup = loadBackup;
    }

    void OnTransitionSceneLoaded()
    {
        Singleton<SceneLoader>.Instance.TransitionSceneLoaded -= OnTransitionSceneLoaded;
        if (loadBackup)
        {
            // Restoring the backup overwrites the autosave file before it is read.
            File.Copy(backupSaveFileName, saveFileName, true);
        }
        if (File.Exists(saveFileName))
        {
            try
            {
                var encrypted = File.ReadAllText(saveFileName);
                var decrypted = SaveQueue.Decrypt(encrypted);

                var gameSave = (FullGameSave)StringSerializationAPI.Deserialize(typeof(FullGameSave), decrypted);

                SaveQueue.SetBackup(gameSave.gameBackup);

                // Only English and Russian are accepted. Any other value throws, and the catch
                // below turns that into a move to Selection.
                switch (gameSave.game.language)
                {
                    case Language.English:
                        LeanLocalization.Instance.SetLanguage("English");
                        break;
                    case Language.Russian:
                        LeanLocalization.Instance.SetLanguage("Russian");
                        break;
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }
                var spaceEventQuestModel = Singleton<SpaceEventQuestModel>.Instance;
                spaceEventQuestModel.SetLanguage(gameSave.game.language);

                if (gameSave.QuestState != null)
                {
                    int savedMajor = gameSave.QuestState.quest.majorVersion;
                    byte[] questData;
                    string questName = gameSave.QuestState.questName;
                    // The saved major version is compared with the model's quest if it has one,
                    // otherwise with the raw data from QuestDataProvider. No data at all counts as
                    // a mismatch.
                    Quest quest = spaceEventQuestModel.GetQuestWithoutProcessing(questName); //this one should be without ovverride
                    bool dataMajorIsOK = true;
                    if (quest != null)
                    {
                        dataMajorIsOK = savedMajor == quest.majorVersion;
                    }
                    else
                    {
                        QuestDataProvider.GetQuestData(gameSave.game.language, questName, out questData);
                        if (questData != null)
                        {
                            QuestBasicInfo questBasicInfo = new QuestBasicInfo(questName, questData);
                            dataMajorIsOK = savedMajor == questBasicInfo.majorVersion;
                        }
                        else
                        {
                            dataMajorIsOK = false;
                        }
                    }
                    if (dataMajorIsOK)
                    {
                        gameController.Game = gameSave.game;
                        gameController.Game.QuestState = gameSave.QuestState;
                    }
                    else
                    {
                        // On a mismatch the in-progress quest is dropped. The game comes from
                        // gameBackup, or from the main save when the backup deserializes to null,
                        // and QuestState is cleared in both cases.
                        var gameFromBackup = (Game)StringSerializationAPI.Deserialize(typeof(Game), gameSave.gameBackup);
                        if (gameFromBackup != null)
                        {
                            gameController.Game = gameFromBackup;
                            gameController.Game.QuestState = null;
                        }
                        else
                        {
                            gameController.Game = gameSave.game;
                            gameController.Game.QuestState = null;
                        }
                    }
                }
                else
                {
                    gameController.Game = gameSave.game;
                    gameController.Game.QuestState = null;
                }
                if (gameController.Game.QuestState != null)
                {
                    if (gameController.Game.QuestState.questType == QuestType.StandaloneQuest)
                    {
                        // Standalone quests (planetary, prison, story) open the QuestPlayer scene;
                        // space and base quests open the Space scene, where QuestStarter resumes them.
                        Singleton<SceneLoader>.Instance.LoadLevel("QuestPlayer", false);
                    }
                    else if (gameController.Game.QuestState.questType == QuestType.SpaceQuest ||
                             gameController.Game.QuestState.questType == QuestType.Base)
                    {
                        Singleton<SceneLoader>.Instance.LoadLevel("Space", false);
                    }
                }
                else
                {
                    Singleton<SceneLoader>.Instance.LoadLevel("Space", false);
                }
            }
            catch (System.Exception e)
            {
                // Any exception during loading ends here, including the unsupported-language case
                // above.
                UnityEngine.Debug.LogException(e);
                Singleton<SceneLoader>.Instance.LoadLevel("Selection", false);
                return;
            }
        }
    }

    private void OnGameGenerated()
    {
        SaveGame();
    }

    private void OnGameLoaded()
    {
        // Each load subscribes the newly loaded Game, so later changes to it trigger saves.
        gameController.Game.GameStateChanged += OnGameStateChanged;
    }

    private void OnGameStateChanged()
    {
        SaveGame();
    }

    /// <summary>
    /// Skips saving when Structure is 0, when there is no galaxy, or when the mode is not Normal.
    /// </summary>
    private void SaveGame()
    {
        if (gameController.Game.Structure == 0)
        {
            return;
        }
        if (gameController.Game.galaxy == null)
        {
            return;
        }
        if (gameController.Game.GameMode != GameMode.Normal)
            return;
        // Calls CancelTask with the id of the previously queued save before queuing the new one;
        // on the first save that id is -1.
        saveQueue.CancelTask(lastEnqueuedSave);
        var forSerialization = new FullGameSave(gameController.Game, gameController.Game.QuestState);
        // The backup file name is passed only when no quest is active; during a quest null is
        // passed instead.
        string backupPath = gameController.Game.QuestState == null ? backupSaveFileName : null;
        lastEnqueuedSave = saveQueue.EnqueueSave(new Save(saveFileName,
            backupPath, forSerialization));
    }

    public int GetQueueLength()
    {
        return saveQueue.GetQueueLength();
    }

    public bool IsSaving()
    {
        return saveQueue.IsSaving();
    }

    /// <summary>
    /// True whenever the autosave file exists; its contents are not checked.
    /// </summary>
    public bool CanLoadSave()
    {
        return File.Exists(saveFileName);
    }

    public string DumpQueue()
    {
        return saveQueue.DumpQueue();
    }

}
