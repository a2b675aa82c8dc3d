using UnityEngine;

namespace Nirvana
{
	[RequireComponent (typeof(Animator))]
	[AddComponentMenu ("Nirvana/Animator/Animator Synchronizer")]
	public sealed class AnimatorSynchronizer : MonoBehaviour
	{
		[Tooltip ("The source animator")]
		[SerializeField]
		private Animator source;

		/// <summary>
		/// Indicator which boolean parameters from the source to this animator.
		/// </summary>
		[SerializeField]
		private string[] booleanParams;

		/// <summary>
		/// Indicator which integer parameters from the source to this animator.
		/// </summary>
		[SerializeField]
		private string[] integerParams;

		/// <summary>
		/// Indicator which float parameters from the source to this animator.
		/// </summary>
		[SerializeField]
		private string[] floatParams;

		/// <summary>
		/// The animator.
		/// </summary>
		private Animator animator;

		/// <summary>
		/// The boolean parameters.
		/// </summary>
		private int[] booleanParameters;

		/// <summary>
		/// The integer parameters.
		/// </summary>
		private int[] integerParameters;

		/// <summary>
		/// The float parameters.
		/// </summary>
		private int[] floatParameters;

		/// <summary>
		/// May be swapped at runtime. Copying starts from the new source on the next Update.
		/// </summary>
		public Animator Source {
			get {
				return this.source;
			}
			set {
				this.source = value;
			}
		}

		/// <summary>
		/// Awake is called when the script instance is being loaded.
		/// </summary>
		private void Awake ()
		{
			// The Animator is guaranteed present by RequireComponent.
			this.animator = this.GetComponent<Animator> ();

			// Names are hashed once here and the string arrays are then nulled. Only the hash
			// arrays are used after Awake.
			if (this.booleanParams != null) {
				this.booleanParameters = new int[this.booleanParams.Length];
				for (int i = 0; i < this.booleanParameters.Length; i++) {
					this.booleanParameters [i] = Animator.StringToHash (this.booleanParams [i]);
				}

				this.booleanParams = null;
			}

			if (this.integerParams != null) {
				this.integerParameters = new int[this.integerParams.Length];
				for (int i = 0; i < this.integerParameters.Length; i++) {
					this.integerParameters [i] = Animator.StringToHash (this.integerParams [i]);
				}

				this.integerParams = null;
			}

			if (this.floatParams != null) {
				this.floatParameters = new int[this.floatParams.Length];
				for (int i = 0; i < this.floatParameters.Length; i++) {
					this.floatParameters [i] = Animator.StringToHash (this.floatParams [i]);
				}

				this.floatParams = null;
			}
		}

		/// <summary>
		/// Update is called every frame, if the MonoBehaviour is enabled.
		/// </summary>
		private void Update ()
		{
			// With no source, nothing is copied and this animator keeps its own values.
			if (this.source == null || this.animator == null) {
				return;
			}

			// boolean parameters
			if (this.booleanParameters != null) {
				// Each hash is read from the source and written to this animator every frame. Both
				// controllers need a parameter with that name and type.
				foreach (int parameter in this.booleanParameters) {
					bool value = this.source.GetBool (parameter);
					this.animator.SetBool (parameter, value);
				}
			}

			// integer parameters
			if (this.integerParameters != null) {
				foreach (int parameter in this.integerParameters) {
					int value = this.source.GetInteger (parameter);
					this.animator.SetInteger (parameter, value);
				}
			}

			// float parameters
			if (this.floatParameters != null) {
				foreach (int parameter in this.floatParameters) {
					float value = this.source.GetFloat (parameter);
					this.animator.SetFloat (parameter, value);
				}
			}
		}
	}
}
