/*
 * Wraps one outgoing payload as a frame made of a 4-byte little-endian length and then the payload
 * bytes, kept in a MemoryStream that survives reuse. Rent pops an instance from a static stack
 * shared by all callers, or makes a new one. WritePayload fills it, the sender advances the offset
 * as bytes go out and stores a callback in the user state, and Return clears those fields and
 * pushes the instance back.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Diagnostics
{
	// send wrap
	sealed class PooledMessage
	{
		// pool capacity
		private const int PoolCapacity = 8;

		private static Stack<PooledMessage> pool = new Stack<PooledMessage>();

		/// <summary>
		/// Payload length only, without the 4-byte prefix.
		/// </summary>
		private uint frameLength;

		private MemoryStream stream;

		// slicing index
		private int offset;

		// send callback
		private object userState;

		#region Property

		public uint GetFrameLength()
		{
			return frameLength;
		}

		public int GetOffset()
		{
			return offset;
		}

		public void SetOffset(int value)
		{
			offset = value;
		}

		public object GetUserState()
		{
			return userState;
		}

		public void SetUserState(object value)
		{
			userState = value;
		}

		// get buffer
		public byte[] GetBuffer()
		{
			if (stream == null)
			{
				return null;
			}
			// The returned array can be longer than the written data; only the first GetLength()
			// bytes are the frame.
			return stream.GetBuffer();
		}

		// get byte count
		public int GetLength()
		{
			if (stream == null)
			{
				return 0;
			}
			return (int)stream.Length;
		}

		#endregion

		#region Method

		public static PooledMessage Rent()
		{
			if (pool.Count > 0)
			{
				return pool.Pop();
			}
			return new PooledMessage();
		}

		/// <summary>
		/// Once PoolCapacity instances are stored, a returned message is simply dropped; a pooled
		/// one keeps its stream, so reuse skips reallocation.
		/// </summary>
		public static void Return(PooledMessage message)
		{
			if (pool.Count < PoolCapacity)
			{
				message.frameLength = 0u;
				message.SetOffset(0);
				message.SetUserState(null);
				pool.Push(message);
			}
		}

		public void WritePayload(byte[] payload)
		{
			if (stream == null)
			{
				stream = new MemoryStream(4 + payload.Length);
			}
			else
			{
				stream.Seek(0L, SeekOrigin.Begin);
				stream.SetLength(0L);
			}

			uint length = (uint)payload.Length;
			byte[] lengthBytes = new byte[4];
			// Least significant byte first: a 300-byte payload (0x12C) gives 2C 01 00 00.
			lengthBytes[0] = (byte)(length & 255u);
			lengthBytes[1] = (byte)((length >> 8) & 255u);
			lengthBytes[2] = (byte)((length >> 16) & 255u);
			lengthBytes[3] = (byte)((length >> 24) & 255u);

			stream.Write(lengthBytes, 0, 4);
			stream.Write(payload, 0, payload.Length);
			frameLength = length;
		}

		#endregion
	}
}
