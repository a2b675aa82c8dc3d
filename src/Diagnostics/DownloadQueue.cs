/*
 * Limits how many DownloadRequests run at once. Enqueue starts a request at once while fewer than
 * maxConcurrent are running, and otherwise holds it in a first-in, first-out queue. Complete
 * removes the finished request, calls the finished listeners with its URL, disposes its
 * UnityWebRequest, and then starts queued requests until the limit is full again. Adding and
 * removing listeners is synchronized on the instance; Enqueue and Complete take no lock.
 */
using System;

using UnityEngine;
using UnityEngine.Networking;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace Diagnostics
{
	internal class DownloadQueue
	{
		private const int BYTE_POOL_MAX = 4;

		private Action<string> downloadStarted;
		
		private Action<string> downloadFinished;

		private Stack<byte[]> bufferPool = new Stack<byte[]> ();

		/// <summary>
		/// A new value from SetMaxConcurrent stops no running request; it only matters the next
		/// time Enqueue or Complete compares it with the running count.
		/// </summary>
		private int maxConcurrent = 4;

		private Queue<DownloadRequest> pending = new Queue<DownloadRequest> ();

		private LinkedList<DownloadRequest> running = new LinkedList<DownloadRequest> ();

		[MethodImpl (MethodImplOptions.Synchronized)]
		internal void AddStartedListener (Action<string> listener)
		{
			this.downloadStarted += listener;
		}
		
		[MethodImpl (MethodImplOptions.Synchronized)]
		internal void RemoveStartedListener (Action<string> listener)
		{
			this.downloadStarted -= listener;
		}
		
		[MethodImpl (MethodImplOptions.Synchronized)]
		internal void AddFinishedListener (Action<string> listener)
		{
			this.downloadFinished += listener;
		}
		
		[MethodImpl (MethodImplOptions.Synchronized)]
		internal void RemoveFinishedListener (Action<string> listener)
		{
			this.downloadFinished -= listener;
		}
		
		internal int GetMaxConcurrent ()
		{
			return this.maxConcurrent;
		}
		
		internal void SetMaxConcurrent (int value)
		{
			this.maxConcurrent = value;
		}
		
		internal void Enqueue (DownloadRequest download)
		{
			if (this.running.Count < this.maxConcurrent) {
				this.StartDownload (download);
			} else {
				this.pending.Enqueue (download);
			}
		}

		internal void Complete (DownloadRequest download)
		{
			this.running.Remove (download);

			if (this.downloadFinished != null) {
				this.downloadFinished (download.GetRequest ().url);
			}

			// The URL has already been read for the listeners, so disposal comes last.
			download.GetRequest ().Dispose ();

			// This loops rather than starting one request, so several free slots fill at once.
			// With a limit of 4, one request still running and five pending, three start and two
			// stay queued.
			while (this.running.Count < this.maxConcurrent && this.pending.Count > 0) {
				DownloadRequest next = this.pending.Dequeue ();
				this.StartDownload (next);
			}
		}

		private void StartDownload (DownloadRequest download)
		{
			download.Start ();
			this.running.AddLast (download);

			if (this.downloadStarted != null) {
				this.downloadStarted (download.GetRequest ().url);
			}
		}
		
		private byte[] RentBuffer ()
		{
			if (this.bufferPool.Count > 0) {
				return this.bufferPool.Pop ();
			} else {
				return new byte[BYTE_POOL_MAX * 1024];
			}
		}
		
		private void ReturnBuffer (byte[] bytes)
		{
			if (this.bufferPool.Count < BYTE_POOL_MAX) {
				this.bufferPool.Push (bytes);
			}
		}
	}
}
