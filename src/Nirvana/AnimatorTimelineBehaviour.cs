/*
 * Dispatches animator events at set normalized times within a state, once per loop of that state.
 * OnStateEnter clears each TimelineEvent's triggered flag and loop index. OnStateUpdate compares
 * the whole-loop count of stateInfo.normalizedTime with the event's last loop to rearm the event,
 * and fires it once the fraction of the current loop reaches the event's time.
 */
using System;
using UnityEngine;
using Diagnostics;

namespace Nirvana
{
	public sealed class AnimatorTimelineBehaviour : StateMachineBehaviour
	{
		[Serializable]
		public class TimelineEvent
		{
			[SerializeField]
			[Tooltip("The normalized time when the time line triggered.")]
			private float normalizedTime;

			[Tooltip ("The time line event action.")]
			[SerializeField]
			private AnimatorEventAction action;

			/// <summary>
			/// This is the loop count seen at the last update; together with dispatched, it limits
			/// each event to one dispatch per loop.
			/// </summary>
			private int lastLoopIndex;

			private bool dispatched;

			public float NormalizedTime {
				get {
					return this.normalizedTime;
				}
				set {
					this.normalizedTime = value;
				}
			}

			public string EventName {
				get {
					return this.action.GetEventName ();
				}
			}

			public string EventParam {
				get {
					return this.action.GetEventParam ();
				}
			}

			internal int GetLastLoopIndex ()
			{
				return this.lastLoopIndex;
			}

			internal void SetLastLoopIndex (int last)
			{
				this.lastLoopIndex = last;
			}

			internal bool IsTriggered ()
			{
				return this.dispatched;
			}

			internal void SetTriggered (bool value)
			{
				this.dispatched = value;
			}

			internal void Dispatch (Animator animator, AnimatorStateInfo stateInfo)
			{
				this.action.Dispatch (animator, stateInfo);
			}
		}

		[SerializeField]
		[Tooltip ("The time line event and actions.")]
		private TimelineEvent[] timelineEvents;

		public TimelineEvent[] TimelineEvents {
			get {
				return this.timelineEvents;
			}
		}

		public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			foreach (TimelineEvent timeline in this.timelineEvents) {
				timeline.SetTriggered (false);
				timeline.SetLastLoopIndex (0);
			}
		}

		public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			foreach (TimelineEvent timeline in this.timelineEvents) {
				int loopIndex = (int)Math.Floor (stateInfo.normalizedTime);
				// When a new loop starts, an event that fired is rearmed. An event that did not
				// fire is dispatched now if its time lies in 0 to 1. For an event at 0.9, updates
				// at 0.85 and then 1.05 dispatch it here.
				if (loopIndex > timeline.GetLastLoopIndex ()) {
					if (timeline.IsTriggered ()) {
						timeline.SetTriggered (false);
					} else if (timeline.NormalizedTime >= 0f && timeline.NormalizedTime <= 1f) {
						timeline.Dispatch (animator, stateInfo);
					}

					timeline.SetLastLoopIndex (loopIndex);
				}

				if (!timeline.IsTriggered ()) {
					// For example, normalizedTime 2.3 gives loopIndex 2 and loopTime 0.3. An event
					// at 0.25 then fires and stays marked as triggered until loop 3.
					float loopTime = stateInfo.normalizedTime - loopIndex;
					if (loopTime >= timeline.NormalizedTime) {
						timeline.Dispatch (animator, stateInfo);
						timeline.SetTriggered (true);
					}
				}
			}
		}
	}
}
