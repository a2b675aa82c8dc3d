/*
 * Adds animator extension methods that get or create an AnimatorEventDispatcher through
 * GetOrAddComponentDontSave and pass event waits and listeners on to it. A further method looks up
 * an animation clip by name.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Nirvana
{
	public static class AnimatorExtensions
	{
		public static IEnumerator WaitEvent (this Animator animator, string eventName)
		{
			AnimatorEventDispatcher dispatcher = animator.GetOrAddComponentDontSave<AnimatorEventDispatcher> ();
			return dispatcher.WaitEvent (eventName);
		}

		public static void WaitEvent (this Animator animator, string eventName, Action<string, AnimatorStateInfo> complete)
		{
			AnimatorEventDispatcher dispatcher = animator.GetOrAddComponentDontSave<AnimatorEventDispatcher> ();
			dispatcher.WaitEvent (eventName, complete);
		}

		public static SignalHandle ListenEvent (this Animator animator, string eventName, Action<string, AnimatorStateInfo> eventDelegate)
		{
			AnimatorEventDispatcher dispatcher = animator.GetOrAddComponentDontSave<AnimatorEventDispatcher> ();
			return dispatcher.ListenEvent (eventName, eventDelegate);
		}

		public static AnimationClip GetAnimationClip (this Animator animator, string name)
		{
			RuntimeAnimatorController controller = animator.runtimeAnimatorController;
			if (controller == null) {
				return null;
			}

			// An override controller resolves the name through its indexer instead of the scan
			// below.
			AnimatorOverrideController overrideController = controller as AnimatorOverrideController;
			if (overrideController != null) {
				return overrideController [name];
			}

			// Otherwise the first clip whose name matches exactly is returned; null means there
			// was no match or no controller.
			foreach (AnimationClip clip in controller.animationClips) {
				if (clip.name == name) {
					return clip;
				}
			}

			return null;
		}
	}
}
