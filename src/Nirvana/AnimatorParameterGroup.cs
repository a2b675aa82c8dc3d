/*
 * Applies a serialized list of animator parameter values to one animator by parameter ID. This
 * happens on demand through SetParameters, or once at Start when activeOnInitialize is set. If the
 * animator is not yet initialized at Start, a coroutine checks once per frame and applies the
 * values once it is ready.
 */
using System;
using UnityEngine;
using System.Collections;

namespace Nirvana
{
	/// <summary>
	/// The animator parameter group component.
	/// </summary>
	public sealed class AnimatorParameterGroup : MonoBehaviour
	{
		[Serializable]
		private struct ParameterEntry
		{
			[SerializeField]
			public string Name;

			[SerializeField]
			public int ID;

			[SerializeField]
			public AnimatorControllerParameterType ParameterType;

			[SerializeField]
			public bool BooleanValue;

			[SerializeField]
			public int IntegerValue;

			[SerializeField]
			public float FloatValue;
		}

		[SerializeField]
		private Animator animator;

		[SerializeField]
		private ParameterEntry[] parameters;

		[SerializeField]
		private bool activeOnInitialize = true;

		public Animator GetAnimator ()
		{
			return this.animator;
		}

		public void SetParameters ()
		{
			if (this.animator == null) {
				return;
			}

			foreach (ParameterEntry parameter in this.parameters) {
				// Each entry is applied according to its ParameterType. For a trigger,
				// BooleanValue chooses between setting and resetting it, and any other type is
				// skipped.
				switch (parameter.ParameterType) {
				case AnimatorControllerParameterType.Float:
					this.animator.SetFloat (parameter.ID, parameter.FloatValue);
					break;
				case AnimatorControllerParameterType.Int:
					this.animator.SetInteger (parameter.ID, parameter.IntegerValue);
					break;
				case AnimatorControllerParameterType.Bool:
					this.animator.SetBool (parameter.ID, parameter.BooleanValue);
					break;
				case AnimatorControllerParameterType.Trigger:
					if (parameter.BooleanValue) {
						this.animator.SetTrigger (parameter.ID);
					} else {
						this.animator.ResetTrigger (parameter.ID);
					}
					break;
				}
			}
		}

		private void Start ()
		{
			// A null animator or a cleared activeOnInitialize skips the automatic apply.
			if (this.activeOnInitialize && this.animator != null) {
				if (this.animator.isInitialized) {
					SetParameters ();
				} else {
					StartCoroutine (this.DelayInitialize ());
				}
			}
		}

		private IEnumerator DelayInitialize ()
		{
			while (!this.animator.isInitialized) {
				yield return null;
			}

			this.SetParameters ();
		}
	}
}
