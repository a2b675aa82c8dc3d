/*
 * Serializable pair of an event name and a string parameter; when triggered for an animator state,
 * it forwards both with the state info to an AnimatorEventDispatcher on the animator's GameObject.
 */
using UnityEngine;

namespace Nirvana
{
    [System.Serializable]
    public struct AnimatorAction
    {
        [SerializeField]
        [Tooltip("The event name.")]
        private string eventName;

        [SerializeField]
        [Tooltip("The event integer parameter.")]
        private string eventParam;

        /// <summary>
        /// Event name
        /// </summary>
        public string EventName { get { return this.eventName; } }

        /// <summary>
        /// Event parameter
        /// </summary>
        public string EventParam { get { return eventParam; } }

        /// <summary>
        /// Trigger action
        /// </summary>
        public void TriggerAction(Animator animator, AnimatorStateInfo stateInfo)
        {
            //Find event dispatcher
            var dispatcher = animator.GetComponent<AnimatorEventDispatcher>();
            // Without a dispatcher on that GameObject the action does nothing and raises no error.
            if (dispatcher != null)
            {
                //Dispatch event
                dispatcher.DispatchEvent(eventName, eventParam, stateInfo);
            }
        } 
    }
}
