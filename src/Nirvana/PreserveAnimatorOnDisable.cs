/*
 * Saves an animator's int, float and bool parameter values and each layer's current state hash
 * when the component is disabled, and applies them again when it is enabled. The lists are filled
 * in OnDisable and cleared in OnEnable, so each enable restores only the latest snapshot. On the
 * first enable the lists are empty, and nothing is restored.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Nirvana
{
	[RequireComponent (typeof(Animator))]
	public sealed class PreserveAnimatorOnDisable : MonoBehaviour
	{
		private struct SavedParameter
		{
			public AnimatorControllerParameterType ParameterType;
			public int NameHash;
			public object Value;
		}

		private Animator animator;

		private List<SavedParameter> parameterValues = new List<SavedParameter> ();

		private List<int> stateShortNameHashs = new List<int> ();

		private void Start ()
		{
			this.animator = this.GetComponent<Animator> ();
		}

		private void OnDisable ()
		{
			// If Start found no animator, nothing is recorded, so OnEnable has nothing to restore.
			if (this.animator == null) {
				return;
			}

			// record parameters
			foreach (AnimatorControllerParameter param in this.animator.parameters) {
				SavedParameter p = new SavedParameter ();
				p.ParameterType = param.type;
				p.NameHash = param.nameHash;
				// Trigger parameters are recorded with a null Value and are skipped again on
				// restore.
				switch (param.type) {
				case AnimatorControllerParameterType.Int:
					p.Value = this.animator.GetInteger (param.nameHash);
					break;
				case AnimatorControllerParameterType.Float:
					p.Value = this.animator.GetFloat (param.nameHash);
					break;
				case AnimatorControllerParameterType.Bool:
					p.Value = this.animator.GetBool (param.nameHash);
					break;
				}

				this.parameterValues.Add (p);
			}

			// record states
			int layerCount = this.animator.layerCount;
			// One short name hash is stored per layer in layer order, because the restore uses
			// each hash's list position as its layer index.
			for (int i = 0; i < layerCount; i++) {
				AnimatorStateInfo currentStateInfo = this.animator.GetCurrentAnimatorStateInfo (i);
				this.stateShortNameHashs.Add (currentStateInfo.shortNameHash);
			}
		}

		private void OnEnable ()
		{
			foreach (SavedParameter p in this.parameterValues) {
				switch (p.ParameterType) {
				case AnimatorControllerParameterType.Int:
					this.animator.SetInteger (p.NameHash, (int)p.Value);
					break;
				case AnimatorControllerParameterType.Float:
					this.animator.SetFloat (p.NameHash, (float)p.Value);
					break;
				case AnimatorControllerParameterType.Bool:
					this.animator.SetBool (p.NameHash, (bool)p.Value);
					break;
				}
			}

			this.parameterValues.Clear ();

			int i = 0;
			foreach (int shortStateHash in this.stateShortNameHashs) {
				// For example, hashes saved for layers 0 and 1 are played on layer 0 and then on
				// layer 1.
				this.animator.Play (shortStateHash, i++);
			}

			this.stateShortNameHashs.Clear ();
		}
	}
}
