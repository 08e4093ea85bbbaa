using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Evrerel
{
    public class Dispatcher : MonoBehaviour
    {
        /// <summary>
        /// Must run on the main thread before any Add; until then the queue is null and Add throws
        /// on the lock.
        /// </summary>
        public static void EnsureDispatcher()
        {
            if (null == instance)
            {
                instance = new GameObject("[Dispatcher]")
                {
                    hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable,
                }.AddComponent<Dispatcher>();

                actions = new Queue<Action>();
            }
        }

        public static void Add(Action action)
        {
            lock (actions)
            {
                actions.Enqueue(action);
            }
        }

        public static void Add(IEnumerator routine)
        {
            lock (actions)
            {
                // The coroutine starts later, on the main thread inside Update, not at the time of
                // the call.
                actions.Enqueue(() =>
                {
                    instance.StartCoroutine(routine);
                });
            }
        }

        private static Dispatcher instance = null;
        private static Queue<Action> actions;

        private void Update()
        {
            if (null == actions)
                return;

            lock (actions)
            {
                if (actions.Count > 0)
                {
                    // The queue is copied and cleared before running, so actions queued while
                    // these run wait for the next frame. They still run under the lock, so other
                    // threads calling Add block until they finish. An action that throws is
                    // reported and the rest of the batch still runs.
                    var nactions = actions.ToArray();
                    actions.Clear();

                    foreach (Action action in nactions)
                    {
                        try
                        {
                            action.Invoke();
                        }
                        catch (Exception e)
                        {
                            Debug.LogError(e);
                        }
                    }
                }
            }
        }
    }
}
