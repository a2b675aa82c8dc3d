/*
 * Holds one serialized event name and string parameter and hands them, with the current state
 * info, to the AnimatorEventDispatcher on the animator's object; if that object has no dispatcher,
 * nothing is sent.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using Nirvana;

namespace Diagnostics
{
	[Serializable]
	struct AnimatorEventAction
	{
		[SerializeField, Tooltip ("The event name.")]
		private string eventName;
		[SerializeField, Tooltip ("The event integer parameter.")]
		private string eventParam;

		internal string GetEventName ()
		{
			return this.eventName;
		}

		internal string GetEventParam ()
		{
			return this.eventParam;
		}

		internal void Dispatch (Animator animator, AnimatorStateInfo stateInfo)
		{
			AnimatorEventDispatcher dispatcher = animator.GetComponent<AnimatorEventDispatcher> ();
			if (dispatcher != null) {
				dispatcher.DispatchEvent (this.eventName, this.eventParam, stateInfo);
			}
		}
	}
}
