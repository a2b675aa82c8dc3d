/*
 * Holds received bytes in one array, where the range from readOffset up to writeOffset is unread
 * data. A writer reserves room, fills the array directly at the returned index and commits the
 * count, and a reader consumes from the front.
 */
using System;

namespace Diagnostics
{
	// wrap buffer with index to avoid copy
	sealed class ReceiveBuffer
	{
		// buffer
		private byte[] data;
		// begin index
		private int readOffset;
		// end index
		private int writeOffset;

		#region Constructor

		public ReceiveBuffer(int capacity)
		{
			data = new byte[capacity];
			readOffset = 0;
			writeOffset = 0;
		}

		#endregion

		#region Property

		public byte[] GetData()
		{
			return data;
		}

		public int GetReadOffset()
		{
			return readOffset;
		}

		public int GetAvailable()
		{
			return writeOffset-readOffset;
		}

		#endregion


		#region Method

		// make room for the given count and return the write index
		public int ReserveWrite(int count)
		{
			if (data.Length - writeOffset < count)
			{
				// Example: with length 4096, read 3000, write 4000 and count 2048, only 96 bytes
				// are free. So the 1000 unread bytes plus 2048 are requested, the array grows to
				// 8192, and 1000 is returned.
				EnsureCapacity(GetAvailable() + count);
			}
			return writeOffset;
		}

		// submit
		public bool CommitWrite(int count)
		{
			writeOffset += count;
			if (writeOffset > data.Length)
			{
				writeOffset = data.Length;
				return false;
			}
			return true;
		}

		// erase
		public void ConsumeRead(int count)
		{
			readOffset += count;
			if (readOffset >= writeOffset)
			{
				// Once everything is read, both offsets rewind to zero, so later writes start at
				// the front without a copy.
				readOffset = 0;
				writeOffset = 0;
			}
		}

		public void EnsureCapacity(int capacity)
		{
			if (data.Length - readOffset >= capacity)
			{
				int available = GetAvailable();
				Array.Copy(data, readOffset, data, 0, available);
				readOffset = 0;
				writeOffset = available;
				return;
			}

			// create a new one
			int size = Math.Max(data.Length * 2, capacity);
			byte[] newData = new byte[size];
			int count = GetAvailable();

			Array.Copy(data, readOffset, newData, 0, count);

			data = newData;
			readOffset = 0;
			writeOffset = count;
		}

		#endregion
	}
}
