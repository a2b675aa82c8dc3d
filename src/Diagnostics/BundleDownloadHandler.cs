/*
 * Streams the chunks a UnityWebRequest receives into a BundleBuffer, and reports progress as the
 * buffer's length divided by the content length the request announced.
 */
using System;

using UnityEngine.Networking;
using Nirvana;

namespace Diagnostics
{
	internal class BundleDownloadHandler : DownloadHandlerScript
	{
		private static Logger logger = LogSystem.GetLogger ("DownloadHandlerBundle");

		private BundleBuffer buffer;

		private int contentLength;

		internal int GetContentLength ()
		{
			return this.contentLength;
		}

		internal BundleDownloadHandler (BundleBuffer buffer, byte[] preallocated) : base(preallocated)
		{
			this.buffer = buffer;
		}

		protected override bool ReceiveData (byte[] data, int dataLength)
		{
			// Returning false makes UnityWebRequest abort, so an empty chunk or a write that
			// throws stops the download; the exception is logged first.
			if (data == null || dataLength <= 0) {
				return false;
			}

			try {
				this.buffer.Write (data, dataLength);
				return true;
			} catch (Exception e) {
				logger.LogError (e);
				return false;
			}
		}

		protected override void CompleteContent ()
		{
		}
		
		protected override void ReceiveContentLength (int length)
		{
			this.contentLength = length;
		}
		
		protected override float GetProgress ()
		{
			// Until a length arrives, or if none is sent, progress stays at 0 and no division by
			// zero occurs.
			if (this.contentLength == 0) {
				return 0f;
			}

			return (float)this.buffer.GetLength () / this.contentLength;
		}
	}
}
