/*
 * Writes game saves on one background thread. EnqueueSave puts a numbered task on the queue and
 * wakes the worker. Consume serializes each save with an embedded game backup, encrypts the JSON,
 * writes it, and copies the file to the backup path when one is given. Tasks can be cancelled by
 * id before their write starts, and Shutdown queues a null save that makes the worker return.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using UnityEngine;

public class SaveQueue {
    private readonly Thread worker;
    private readonly object queueLocker = new object();
    private readonly Queue<SaveTask> queue = new Queue<SaveTask>();
    /// <summary>
    /// Ids of cancelled tasks. Each id is removed the first time the worker checks it.
    /// </summary>
    private readonly HashSet<int> cancelledTasks = new HashSet<int>();
    private readonly object cancelledTasksLocker = new object();

    private int id;
    private volatile bool isRunning;
    private int itemId;
    /// <summary>
    /// The serialized game that saves embed as their backup. It is static, so SetBackup can seed it
    /// without a queue instance.
    /// </summary>
    private static string backupGameSave;

    private static readonly byte[] KeyArray = Encoding.UTF8.GetBytes("01234567890123456789012345678901");

    public SaveQueue() {
        worker = new Thread(Consume);
        worker.Start();
    }

    public void CancelTask(int id) {
        lock (cancelledTasksLocker) {
            cancelledTasks.Add(id);
        }
    }

    public bool IsTaskCancelled(int id) {
        lock (cancelledTasksLocker) {
            return cancelledTasks.Contains(id);
        }
    }

    public void Shutdown(bool waitForWorker) {
        // The null save is a stop marker. Saves queued before it still run, and any queued after
        // it never do.
        EnqueueSave(null);

        if (waitForWorker) {
            worker.Join();
        }
    }

    public int EnqueueSave(Save save) {
        int saveId;
        lock (queueLocker) {
            id++;
            saveId = id;
            queue.Enqueue(new SaveTask(id, save));
            // Wakes the worker if it is waiting in Consume. Ids start at 1 and rise by one per
            // call.
            Monitor.Pulse(queueLocker);
        }

        return saveId;
    }

    public int GetQueueLength() {
        lock (queueLocker) {
            return queue.Count;
        }
    }

    public bool IsSaving() {
        return isRunning;
    }

    private void Consume() {
        while (true) {
            // Cleared before waiting, so IsSaving reports false while the queue is empty.
            isRunning = false;
            SaveTask saveTask;
            lock (queueLocker) {
                while (queue.Count == 0) {
                    Monitor.Wait(queueLocker);
                }
                saveTask = queue.Dequeue();
            }

            isRunning = true;

            var save = saveTask.save;
            // Stop task
            if (save == null) {
                return;
            }

            itemId = saveTask.id;

            if (CheckIfCancelled(itemId)) {
                continue;
            }

            // Prepare save
            string json;
            string backup = null;
            try {
                // A fresh game backup is serialized only when the save has no quest state.
                if (save.gameSave.QuestState == null) {
                    backup = StringSerializationAPI.Serialize(typeof(Game), save.gameSave.game);
                }

                if (backupGameSave == null) {
                    backupGameSave = backup;
                }

                // The save embeds the backup from an earlier save without quest state, or its own
                // backup when none existed yet. The stored backup moves forward only after the
                // cancel check below.
                save.gameSave.gameBackup = backupGameSave;
                json = StringSerializationAPI.Serialize(typeof(FullGameSave), save.gameSave);
            } catch (Exception e) {
                Debug.LogException(e);
                // A save that fails to serialize is logged and dropped.
                continue;
            }

            if (CheckIfCancelled(itemId)) {
                continue;
            }

            if (backup != null) {
                backupGameSave = backup;
            }
            var encryptedValue = Encrypt(json);

            // Save
            try {
                File.WriteAllText(save.filename, encryptedValue);
                if (save.backupFilename != null) {
                    // The copy runs only after the write succeeds, because a write failure jumps
                    // to the catch.
                    File.Copy(save.filename, save.backupFilename, true);
                }
            } catch (Exception e) {
                Debug.LogException(e);
            }
        }
    }

    private bool CheckIfCancelled(int itemId) {
        lock (cancelledTasksLocker) {
            if (IsTaskCancelled(itemId)) {
                cancelledTasks.Remove(itemId);
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Encodes the text as UTF-8, encrypts it with Rijndael in ECB mode with PKCS7 padding, and
    /// Base64-encodes the result. A 20-byte string pads to 32 bytes and becomes 44 characters.
    /// Decrypt reverses these steps with the same key.
    /// </summary>
    public static string Encrypt(string toEncrypt) {
        byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);
        var rDel = new RijndaelManaged { Key = KeyArray, Mode = CipherMode.ECB, Padding = PaddingMode.PKCS7 };
        var cTransform = rDel.CreateEncryptor();
        var resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        return Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }

    public static string Decrypt(string toDecrypt) {
        byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);
        var rDel = new RijndaelManaged { Key = KeyArray, Mode = CipherMode.ECB, Padding = PaddingMode.PKCS7 };
        var cTransform = rDel.CreateDecryptor();
        var resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        return Encoding.UTF8.GetString(resultArray);
    }

    public string DumpQueue() {
        // Holds the queue lock while also taking the cancel lock, so neither collection changes
        // while the snapshot is built.
        lock (queueLocker) {
            var queuedIds = new StringBuilder();
            foreach (var saveTask in queue) {
                queuedIds.Append(saveTask.id).Append(" ");
            }
            var cancelledIds = new StringBuilder();
            lock (cancelledTasksLocker) {
                foreach (var cancelledTaskId in cancelledTasks) {
                    cancelledIds.Append(cancelledTaskId).Append(" ");
                }
            }
            return "Is Running: " + isRunning + " Last id: " + itemId + " Queue Size: " + queue.Count + " Queued Ids: " + queuedIds + " Cancelled Ids: " + cancelledIds;
        }
    }

    public static void SetBackup(string gameBackup) {
        backupGameSave = gameBackup;
    }


    private struct SaveTask {
        public int id;
        public Save save;

        public SaveTask(int id, Save save) {
            this.id = id;
            this.save = save;
        }
    }
}
