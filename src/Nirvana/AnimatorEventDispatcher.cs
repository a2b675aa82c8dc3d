/*
 * Keeps one EventSignal per animator event name, so callers can listen to an event or wait for it
 * once. DispatchEvent, reached through AnimatorEventAction, packs the string parameter and state
 * info into an object array and calls that name's listeners, which unpack the array in the same
 * order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using Diagnostics;

namespace Nirvana
{
	[AddComponentMenu ("Nirvana/Animator/Animator Event Dispatcher")]
	[DisallowMultipleComponent]
	public sealed class AnimatorEventDispatcher : MonoBehaviour
	{
		private Dictionary<string, EventSignal> channels =
			new Dictionary<string, EventSignal> (32, StringComparer.Ordinal);

		public IEnumerator WaitEvent (string eventName)
		{
			bool raised = false;
			
			SignalHandle handle = null;
			// The handle is declared before the lambda so that the callback can dispose of its own
			// registration after the first raise. This makes the wait fire only once.
			handle = this.ListenEvent (eventName, (string param, AnimatorStateInfo stateInfo) => {
				raised = true;
				handle.Dispose ();
			});
			
			return new WaitUntil (() => raised);
		}
		
		public void WaitEvent (string eventName, Action<string, AnimatorStateInfo> complete)
		{
			Assert.IsNotNull (complete);
			
			SignalHandle handle = null;
			handle = this.ListenEvent (eventName, (string param, AnimatorStateInfo stateInfo) => {
				complete (param, stateInfo);
				handle.Dispose ();
			});
		}

		public SignalHandle ListenEvent (string eventName, Action<string, AnimatorStateInfo> eventDelegate)
		{
			EventSignal channel;
			// A channel is created on the first listen to a name, so dispatching a name nobody
			// listened to does nothing.
			if (!this.channels.TryGetValue (eventName, out channel)) {
				channel = new EventSignal ();
				this.channels.Add (eventName, channel);
			}

			return channel.Register (args => {
				eventDelegate ((string)args[0], (AnimatorStateInfo)args[1]);
			});
		}

		internal void DispatchEvent (string eventName, string param, AnimatorStateInfo stateInfo)
		{
			EventSignal eventChannel;
			if (this.channels.TryGetValue (eventName, out eventChannel)) {
				eventChannel.Dispatch (new object[] { param, stateInfo });
			}
		}
	}
}
