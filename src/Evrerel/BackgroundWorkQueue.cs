/*
 * Runs actions in order on thread-pool threads. EnqueueWork adds an action to a locked queue and
 * starts a worker when the queue was empty, and that worker keeps taking items until it finds the
 * queue empty. Work flagged NoNeed before a worker takes it is skipped.
 */
using System;
using System.Collections;
using System.Threading;
using System.Collections.Generic;

using UnityEngine;

namespace Evrerel
{
    public class BackgroundWork
    {
        public BackgroundWork(Action action)
        {
            Action = action;
        }

        public Action Action { get; private set; }

        /// <summary>
        /// Setting this after enqueuing cancels the work only if no worker has taken it yet.
        /// </summary>
        public bool NoNeed { get; set; }
    }

    public class BackgroundWorkQueue
    {
        private static BackgroundWorkQueue mainQueue = new BackgroundWorkQueue();

        public static BackgroundWorkQueue MainQueue
        {
            get
            {
                return mainQueue;
            }
        }

        private Queue<BackgroundWork> works = new Queue<BackgroundWork>();

        public BackgroundWork EnqueueWork(Action action)
        {
            BackgroundWork work = new BackgroundWork(action);
            lock (((ICollection)works).SyncRoot)
            {
                var wasEmpty = works.Count == 0;
                works.Enqueue(work);
                // A worker already draining will pick up the new item, so a worker is started only
                // when the queue goes from empty to non-empty.
                if (wasEmpty)
                {
                    ThreadPool.QueueUserWorkItem(ThreadCallback);
                }
            }
            return work;
        }

        public void Clear()
        {
            lock (((ICollection)works).SyncRoot)
            {
                works.Clear();
            }
        }

        private void ThreadCallback(object obj)
        {
            bool letsConinue = true;
            while (letsConinue)
            {
                BackgroundWork work = null;
                lock (((ICollection)works).SyncRoot)
                {
                    while (work == null && works.Count > 0)
                    {
                        var w = works.Dequeue();
                        if (!w.NoNeed)
                            work = w;
                    }
                    // The worker decides to stop under the same lock as EnqueueWork's empty check,
                    // so an item added afterwards starts its own worker.
                    if (works.Count == 0)
                    {
                        letsConinue = false;
                    }
                }
                if (work != null)
                {
                    try
                    {
                        work.Action();
                    }
                    catch (Exception ex)
                    {
                        // An exception is logged and the loop goes on to the next item.
                        Debug.LogError(ex.Message + " IN " + ex.StackTrace);
                    }
                }
            }
        }
    }
}
