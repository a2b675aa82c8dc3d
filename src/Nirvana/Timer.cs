/*
 * Runs an action once after a delay in seconds, counted down by Time.deltaTime on each
 * Scheduler.FrameEvent. Delay takes an instance from a static pool, sets it up and subscribes
 * Tick. When the counter runs out, Tick runs the task, logs any exception and disposes, which
 * unsubscribes and returns the instance to the pool. Calling Dispose earlier cancels the task. A
 * held Timer can be handed out again by a later Delay once it has fired or been disposed.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Nirvana
{
    public class Timer
    {
        private static LinkedList<Timer> pool = new LinkedList<Timer>();

        private float delay;
        private Action task;
        /// <summary>
        /// Makes Dispose a no-op while the task runs, so a task that disposes its own timer doesn't
        /// recycle it mid-run; Tick disposes afterwards.
        /// </summary>
        private bool executing = false;
        private float counter;
        /// <summary>
        /// Stops a second Dispose from putting the same instance into the pool twice.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// 执行一个延迟任务
        /// </summary>
        /// <param name="delay">延迟执行的时间</param>
        /// <param name="task">执行的任务</param>
        /// <returns>表示这个task的Timer实例</returns>
        public static Timer Delay(float delay, Action task)
        {
            Timer timer = Spawn();
            timer.delay = delay;
            timer.task = task;
            timer.Start();
            return timer;
        }

        private static Timer Spawn()
        {
            Timer timer = null;
            if (pool.Count > 0)
            {
                timer = pool.Last.Value;
                // Cleared so that the reused instance can be disposed again.
                timer.disposed = false;
                pool.RemoveLast();
            }
            else
            {
                timer = new Timer();
            }
            return timer;
        }

        private static void Recycle(Timer timer)
        {
            // Set delegate to null to make garbage collection work.
            timer.task = null;
            pool.AddLast(timer);
        }

        private void Start()
        {
            // Example: a delay of 0.5 at 60 fps fires after about 30 frames. A delay of zero or
            // less fires on the first frame event.
            counter = delay;
            Scheduler.FrameEvent += Tick;
        }

        private void Stop()
        {
            Scheduler.FrameEvent -= Tick;
        }

        /// <summary>
        /// 提前清除任务，在Delayed完之前调用
        /// </summary>
        public void Dispose()
        {
            if (disposed || executing)
            {
                return;
            }
            disposed = true;
            Stop();
            Recycle(this);
        }

        /// <summary>
        /// 执行任务，如果成功，则回收实例
        /// </summary>
        void Tick()
        {
            counter -= Time.deltaTime;
            if (counter <= 0.0f)
            {
                if (task != null)
                {
                    try
                    {
                        executing = true;
                        task();
                        // Reset on both paths so that the Dispose below is not skipped.
                        executing = false;
                    }
                    catch (Exception ex)
                    {
                        executing = false;
                        Debug.LogError("Timer::Exe task:" + ex.ToString());
                    }
                }
                // Runs even when the task is null or throws.
                Dispose();
            }
        }
    }
}
