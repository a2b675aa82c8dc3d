/*
 * Dispatches the configured AnimatorEventActions in array order when its state is entered and
 * again when it is exited. A null array dispatches nothing, and each action goes to the
 * AnimatorEventDispatcher on the animator's object.
 */
using UnityEngine;
using Diagnostics;

namespace Nirvana
{
	[SharedBetweenAnimators]
	public sealed class AnimatorStateBehaviour : StateMachineBehaviour
	{
		[SerializeField]
		[Tooltip ("The state enter event to dispatch.")]
		private AnimatorEventAction[] enterActions;

		[Tooltip ("The state exit event to dispatch.")]
		[SerializeField]
		private AnimatorEventAction[] exitActions;

		public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if (this.enterActions != null) {
				foreach (AnimatorEventAction e in this.enterActions) {
					e.Dispatch (animator, stateInfo);
				}
			}
		}

		public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if (this.exitActions != null) {
				foreach (AnimatorEventAction e in this.exitActions) {
					e.Dispatch (animator, stateInfo);
				}
			}
		}
	}
}
