// Stand-in for the UnityMainThreadDispatcher script (a third-party MonoBehaviour): actions queued
// from any thread run in its Update on the main thread.
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour
{
    private static UnityMainThreadDispatcher _instance;
    private readonly Queue<Action> _queue = new Queue<Action>();

    public static UnityMainThreadDispatcher Instance()
    {
        if (_instance == null) throw new Exception("UnityMainThreadDispatcher is not in the scene.");
        return _instance;
    }

    public void Enqueue(Action action)
    {
        lock (_queue) _queue.Enqueue(action);
    }

    private void Awake()
    {
        _instance = this;
    }

    private void Update()
    {
        lock (_queue)
            while (_queue.Count > 0) _queue.Dequeue()();
    }
}
