using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// Runs work off the main thread (RunAsync) and hands actions back to the main thread
/// (QueueOnMainThread), where they run in the next Update of the one Loom object.
/// </summary>
public class Loom : MonoBehaviour
{
    private static Loom _current;
    private static readonly List<Action> queue = new List<Action>();

    /// <summary>
    /// Makes the Loom object once; it survives scene loads. Must be called on the main thread.
    /// </summary>
    public static void Initialize()
    {
        if (_current == null)
        {
            GameObject go = new GameObject("Loom");
            DontDestroyOnLoad(go);
            _current = go.AddComponent<Loom>();
        }
    }

    public static void QueueOnMainThread(Action action)
    {
        lock (queue)
        {
            queue.Add(action);
        }
    }

    /// <summary>
    /// An exception in the work is logged on the main thread.
    /// </summary>
    public static void RunAsync(Action action)
    {
        ThreadPool.QueueUserWorkItem(state =>
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                QueueOnMainThread(() => Debug.LogException(e));
            }
        });
    }

    void Update()
    {
        Action[] actions;
        lock (queue)
        {
            actions = queue.ToArray();
            queue.Clear();
        }
        foreach (Action action in actions)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
