using System;
using System.Collections.Generic;
using UnityEngine;

namespace Nirvana
{
    /// <summary>
    /// Raises FrameEvent once every frame, and runs the tasks posted from any thread on the main
    /// loop in the next frame. It lives on a hidden object that persists through scene loads.
    /// </summary>
    public sealed class Scheduler : MonoBehaviour
    {
        private static Queue<Action> postedTasks = new Queue<Action>();
        private List<Action> executingTasks = new List<Action>();

        public static event Action FrameEvent;

        [RuntimeInitializeOnLoadMethod]
        private static void Initialize()
        {
            GameObject go = new GameObject("Scheduler");
            go.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(go);
            go.AddComponent<Scheduler>();
        }

        public static void PostTask(Action task)
        {
            lock (postedTasks)
                postedTasks.Enqueue(task);
        }

        private void Update()
        {
            lock (postedTasks)
            {
                this.executingTasks.AddRange(postedTasks);
                postedTasks.Clear();
            }

            // A throwing task is logged so the others still run.
            foreach (Action task in this.executingTasks)
            {
                try
                {
                    task();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            this.executingTasks.Clear();

            Action frameEvent = FrameEvent;
            if (frameEvent != null)
                frameEvent();
        }
    }
}
