// Stand-in for UnityThreadHelper (the package is not available here): TaskDistributor runs work
// on a background thread; Dispatcher queues actions that a hidden component runs on the main
// thread in its next Update.
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using UnityEngine;

public class UnityThreadHelper : MonoBehaviour {
    private static UnityThreadHelper helper;
    private static readonly ConcurrentQueue<Action> MainThreadActions = new ConcurrentQueue<Action>();

    public static readonly TaskDistributorQueue TaskDistributor = new TaskDistributorQueue();
    public static readonly MainThreadDispatcher Dispatcher = new MainThreadDispatcher();

    /// <summary>Makes the hidden component that runs dispatched actions; call on the main thread.</summary>
    public static void EnsureHelper() {
        if (helper == null) {
            var gameObject = new GameObject("[UnityThreadHelper]");
            DontDestroyOnLoad(gameObject);
            helper = gameObject.AddComponent<UnityThreadHelper>();
        }
    }

    private void Update() {
        while (MainThreadActions.TryDequeue(out var action)) action();
    }

    public class TaskDistributorQueue {
        public Task Dispatch(Action action) {
            return Task.Run(action);
        }
    }

    public class MainThreadDispatcher {
        public void Dispatch(Action action) {
            MainThreadActions.Enqueue(action);
        }
    }
}
