/*
 * Pairs a Unity CustomYieldInstruction with optional step and completion callbacks so that a
 * caller can poll the wait without running a coroutine.
 */
using System;

using UnityEngine;

namespace Nirvana
{
    public class CustomYieldAction
    {
        private Action updateAction;
        private Action completeAction;
        private CustomYieldInstruction wait;

        public CustomYieldAction(CustomYieldInstruction wait, Action updateAction, Action completeAction)
        {
            this.updateAction = updateAction;
            this.completeAction = completeAction;
            this.wait = wait;
        }

        /// <summary>
        /// Runs the step callback before it reads keepWaiting, so the callback also runs on the
        /// poll that reports the wait is over. True means keep polling. The wait must not be null.
        /// </summary>
        public bool Update()
        {
            if (updateAction != null)
                updateAction();

            return wait.keepWaiting;
        }

        /// <summary>
        /// Does not check keepWaiting; the caller decides when to call it.
        /// </summary>
        public void Complete()
        {
            if (completeAction != null)
                completeAction();
        }
    }
}
