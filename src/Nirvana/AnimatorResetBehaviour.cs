/*
 * Resets listed animator triggers when its state is entered and again when it is exited. Each list
 * of names is hashed on the first matching callback and cached.
 */
using UnityEngine;

namespace Nirvana
{
	[SharedBetweenAnimators]
	public sealed class AnimatorResetBehaviour : StateMachineBehaviour
	{
		[Tooltip ("The reset triggers when enter this state.")]
		[SerializeField]
		private string[] enterResets;

		[Tooltip ("The reset triggers when leave this state.")]
		[SerializeField]
		private string[] exitResets;

		int[] enterHashedResets;
		int[] exitHashedResets;

		public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			// The names are hashed on the first enter, and setting enterResets to null marks that
			// as done. The behaviour is shared between animators, so every animator uses the same
			// cached hashes.
			if (this.enterResets != null) {
				this.enterHashedResets = new int[this.enterResets.Length];
				for (int i = 0; i < this.enterHashedResets.Length; i++) {
					this.enterHashedResets [i] = Animator.StringToHash (this.enterResets [i]);
				}

				this.enterResets = null;
			}

			// With no names configured there are no hashes, so nothing is reset.
			if (this.enterHashedResets == null) {
				return;
			}

			foreach (int hashedReset in this.enterHashedResets) {
				animator.ResetTrigger (hashedReset);
			}
		}

		public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			// This is the same one-time hashing as on enter, done separately for the exit list.
			if (this.exitResets != null) {
				this.exitHashedResets = new int[this.exitResets.Length];
				for (int i = 0; i < this.exitHashedResets.Length; i++) {
					this.exitHashedResets [i] = Animator.StringToHash (this.exitResets [i]);
				}

				this.exitResets = null;
			}

			if (this.exitHashedResets == null) {
				return;
			}

			foreach (int hashedReset in this.exitHashedResets) {
				animator.ResetTrigger (hashedReset);
			}
		}
	}
}
