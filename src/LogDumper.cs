/*
 * Collects Unity log messages from any thread and writes them, together with the save controller's
 * queue dump, to a timestamped CSV file on demand. Errors and exceptions go to a list that keeps
 * every entry, while other messages go to a queue trimmed to maxRecordsInLog. Each collection has
 * its own lock because the callback may run off the main thread. Collection lasts from OnEnable to
 * OnDisable.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public class LogDumper : MonoBehaviour
{
    public SaveController saveController;
    public int maxRecordsInLog = 1000;
    public readonly List<QueuedLog> exceptions = new List<QueuedLog>();
    public readonly Queue<QueuedLog> logQueue = new Queue<QueuedLog>();
    public readonly object exceptionsLock = new object();
    public readonly object logLock = new object();

    public class QueuedLog
    {
        public string message;
        public string stackTrace;
        public LogType type;
        private DateTime timestamp;

        public QueuedLog(string message, string stackTrace, LogType type, DateTime timestamp)
        {
            this.message = message;
            this.stackTrace = stackTrace;
            this.type = type;
            this.timestamp = timestamp;
        }

        public override string ToString()
        {
            // The O format gives a round-trip ISO 8601 timestamp; the four parts are joined with
            // commas as they are.
            return timestamp.ToString("O") + "," + type + "," + message + "," + stackTrace;
        }
    }

    private void OnEnable()
    {
        Application.logMessageReceivedThreaded += LogCallback;
    }

    private void OnDisable()
    {
        Application.logMessageReceivedThreaded -= LogCallback;
    }

    void LogCallback(string message, string stacktrace, LogType type)
    {
        var log = new QueuedLog(message, stacktrace, type, DateTime.Now);
        if (type == LogType.Error || type == LogType.Exception)
        {
            lock (exceptionsLock)
            {
                exceptions.Add(log);
            }
        }
        else
        {
            lock (logLock)
            {
                logQueue.Enqueue(log);
                // With maxRecordsInLog at 1000, the 1001st message drops the oldest, so only the
                // latest 1000 remain; warnings and asserts count here too.
                while (logQueue.Count > maxRecordsInLog)
                {
                    logQueue.Dequeue();
                }
            }
        }
    }

    public void DumpToFile()
    {
        var sb = new StringBuilder();
        sb.AppendLine(saveController.DumpQueue());

        lock (exceptionsLock)
        {
            sb.AppendLine("     !!!!!     EXCEPTIONS     !!!!!");
            foreach (var exception in exceptions)
            {
                sb.AppendLine(exception.ToString());
            }
        }

        lock (logLock)
        {
            sb.AppendLine("     !!!!!     USUAL LOG     !!!!!");
            foreach (var queuedLog in logQueue)
            {
                sb.AppendLine(queuedLog.ToString());
            }
        }

        // The name carries the current time to the second, so dumps made in different seconds get
        // separate files.
        var path = Application.persistentDataPath + "/dumplog_" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv";
        System.IO.File.WriteAllText(path, sb.ToString());
    }
}
