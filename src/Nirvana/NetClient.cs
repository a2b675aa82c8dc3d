/*
 * Runs a TCP client that frames every outgoing message as a 4-byte length plus payload and splits
 * the incoming stream back into payloads. Socket callbacks run on a network thread and hand their
 * results to Scheduler.PostTask, so connect, send-complete, receive and failure handlers run from
 * that scheduler. Sends go through a queue one at a time, with isSending marking a send in flight.
 * Receives loop by re-arming after each chunk, once StartReceive has been called after a
 * successful connect.
 */
using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using Diagnostics;

namespace Nirvana
{
	public sealed class NetClient
	{
		public delegate void ConnectDelegate(bool isCompleted);

		public delegate void DisconnectDelegate();

		public delegate void ReceiveDelegate(byte[] message);

		public delegate void SendDelegate();

		private static Logger logger = LogSystem.GetLogger("NetClient");

		private const int ReceiveSize = 2048;

		// connection
		private Socket socket;

		/// <summary>
		/// Bytes from the socket land here directly; it grows when leftover unread bytes plus the
		/// next ReceiveSize read do not fit.
		/// </summary>
		private ReceiveBuffer receiveBuffer = new ReceiveBuffer(1024 * 4);

		// slicing flag
		private bool isSending;

		/// <summary>
		/// Messages waiting to go out; the one being sent has already been dequeued and travels as
		/// the async state.
		/// </summary>
		private Queue<PooledMessage> sendQueue = new Queue<PooledMessage>();

		// event
		private DisconnectDelegate disconnectDelegate;

		private ReceiveDelegate receiveDelegate;

		#region Event

		/// <summary>
		/// The Synchronized accessors lock on this instance while the delegate chain changes.
		/// </summary>
		public event DisconnectDelegate DisconnectEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				disconnectDelegate += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				disconnectDelegate -= value;
			}
		}

		public event ReceiveDelegate ReceiveEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				receiveDelegate += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				receiveDelegate -= value;
			}
		}

		#endregion

		#region Method

		public void Connect(string host, int port, ConnectDelegate completeDelegate = null)
		{
			// A second Connect while the socket is connected fails at once instead of replacing
			// it; a socket that failed to connect or was disconnected is replaced.
			if (socket != null && socket.Connected)
			{
				if (completeDelegate != null)
				{
					completeDelegate(false);
				}
				return;
			}

			// Name resolution and connecting both complete on other threads, so each failure path
			// posts completeDelegate(false) rather than calling it directly.
			Dns.BeginGetHostAddresses(host, delegate(IAsyncResult hostResult)
			{
				IPAddress[] hostEntry;
				try
				{
					hostEntry = Dns.EndGetHostAddresses(hostResult);
				}
				catch (SocketException)
				{
					// A resolution error is treated like an empty result and reported as a DNS
					// failure.
					hostEntry = new IPAddress[0];
				}
				if (hostEntry.Length == 0)
				{
					logger.LogWarning("Connect failed: can not resolve DNS.");
					if (completeDelegate != null)
					{
						Scheduler.PostTask(() => completeDelegate(false));
					}
					return;
				}

				try
				{
					// Only the first resolved address is tried, and the socket's address family
					// follows it.
					IPAddress address = hostEntry[0];
					socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
					// completeDelegate rides along as the async state and is read back in
					// OnConnected.
					socket.BeginConnect(address, port, OnConnected, completeDelegate);
				}
				catch (Exception exception)
				{
					logger.LogWarning("Connect failed: " + exception.Message);
					if (completeDelegate != null)
					{
						Scheduler.PostTask(() => completeDelegate(false));
					}
				}
			}, null);
		}

		public void Disconnect()
		{
			try
			{
				if (socket.Connected)
				{
					// Queued messages are flushed with one blocking Send before shutdown; they are
					// not returned to the pool.
					if (sendQueue.Count > 0)
					{
						List<ArraySegment<byte>> buffers = new List<ArraySegment<byte>>();
						foreach (var item in sendQueue)
						{
							buffers.Add(new ArraySegment<byte>(item.GetBuffer(), 0, item.GetLength()));
							// no notify anymore
						}
						sendQueue.Clear();

						socket.Send(buffers);
					}
					socket.Shutdown(SocketShutdown.Both);
					socket.Close();

					// Here the disconnect handler runs on the caller's thread and only if the
					// socket was connected; exceptions are logged, not rethrown.
					if (disconnectDelegate != null)
					{
						disconnectDelegate();
					}
				}
			}
			catch (Exception exception)
			{
				logger.LogWarning("Socket disconnect: " + exception.Message);
			}
		}

		// @warning socket is not thread safety 
		public void SendMsg(byte[] data, SendDelegate sendDelegate = null)
		{
			// The payload is copied into a pooled frame, so the caller's array can be reused once
			// this returns.
			PooledMessage message = PooledMessage.Rent();
			message.WritePayload(data);
			message.SetOffset(0);
			message.SetUserState(sendDelegate);

			sendQueue.Enqueue(message);

			// Only a message queued while idle starts a send; later ones are picked up by SendNext
			// after each completion.
			if (!isSending)
			{
				SendNext();
			}
		}

		public void StartReceive()
		{
			try
			{
				// Room for a full ReceiveSize read is reserved first, so BeginReceive can write
				// straight into the buffer at that index.
				int index = receiveBuffer.ReserveWrite(ReceiveSize);
				socket.BeginReceive(receiveBuffer.GetData(), index, ReceiveSize, SocketFlags.None, OnReceived, this);
			}
			catch (Exception exception)
			{
				logger.LogWarning("Socket receive: " + exception.Message);
				// A failure here, such as a closed socket, is reported as a disconnect.
				if (disconnectDelegate != null)
				{
					disconnectDelegate();
				}
			}
		}

		// network thread

		private void OnConnected(IAsyncResult result)
		{
			ConnectDelegate connectDelegate = (ConnectDelegate)result.AsyncState;
			try
			{
				socket.EndConnect(result);
				if (connectDelegate != null)
				{
					// After EndConnect returns without throwing, IsCompleted is true, so success
					// reports true.
					Scheduler.PostTask(() => connectDelegate(result.IsCompleted));
				}
			}
			catch (ObjectDisposedException)
			{
			}
			catch (Exception exception)
			{
				logger.LogWarning("Socket connect: " + exception.Message);
				if (connectDelegate != null)
				{
					Scheduler.PostTask(() => connectDelegate(false));
				}
			}
		}

		private void SendNext()
		{
			if (sendQueue.Count > 0)
			{
				PooledMessage message = sendQueue.Dequeue();

				try
				{
					isSending = true;
					// The send covers the frame from the current offset to its end; a freshly
					// rented message starts at 0.
					socket.BeginSend(message.GetBuffer(), message.GetOffset(), message.GetLength() - message.GetOffset(), SocketFlags.None, OnSent, message);
				}
				catch (Exception exception)
				{
					logger.LogWarning("Socket send error: " + exception.Message);
					isSending = false;
					if (disconnectDelegate != null)
					{
						disconnectDelegate();
					}
				}
			}
			else
			{
				isSending = false;
			}
		}

		private void OnSent(IAsyncResult result)
		{
			try
			{
				PooledMessage message = (PooledMessage)result.AsyncState;
				int sent = socket.EndSend(result);

				// A send may take only part of the frame, so the offset advances and the rest goes
				// from there. Example: a 1004-byte frame with 600 sent continues with bytes 600 to
				// 1003.
				message.SetOffset(message.GetOffset() + sent);
				if (message.GetOffset() < message.GetLength())
				{
					socket.BeginSend(message.GetBuffer(), message.GetOffset(), message.GetLength() - message.GetOffset(), SocketFlags.None, OnSent, message);
				}
				else
				{
					SendDelegate sendDelegate = (SendDelegate)message.GetUserState();
					Scheduler.PostTask(() =>
					{
						try
						{
							// The message is back in the pool before the callback runs, so nothing
							// may touch it after this point.
							PooledMessage.Return(message);
							if (sendDelegate != null)
							{
								sendDelegate();
							}
						}
						finally
						{
							// finally keeps the queue draining even if the send callback throws;
							// SendNext clears isSending when the queue is empty.
							SendNext();
						}
					});
				}
			}
			catch (ObjectDisposedException)
			{
			}
			catch (Exception exception)
			{
				logger.LogWarning("Socket send: " + exception.Message);
				Scheduler.PostTask(OnSendFailed);
			}
		}

		private void OnReceived(IAsyncResult result)
		{
			try
			{
				int length = socket.EndReceive(result);
				// A zero-byte read means the peer closed the connection, which is reported as a
				// disconnect.
				if (length > 0)
				{
					Scheduler.PostTask(() =>
					{
						// The next receive is armed only after parsing, so the socket never writes
						// into the buffer while frames are read out of it.
						ProcessReceived(length);
						if (socket.Connected)
						{
							StartReceive();
						}
					});
				}
				else
				{
					Scheduler.PostTask(() =>
					{
						if (disconnectDelegate != null)
						{
							disconnectDelegate();
						}
					});
				}
			}
			catch (ObjectDisposedException)
			{
			}
			catch (Exception exception)
			{
				logger.LogWarning("Socket receive: " + exception.Message);
				Scheduler.PostTask(OnReceiveFailed);
			}
		}

		// main thread

		private void ProcessReceived(int count)
		{
			// CommitWrite clamps to the array end and returns false if more bytes were reported
			// than fit.
			if (!receiveBuffer.CommitWrite(count))
			{
				logger.LogError("NetClient receive buffer submit out of range.");
			}

			while (receiveBuffer.GetAvailable() >= 4)
			{
				uint length = BitConverter.ToUInt32(receiveBuffer.GetData(), receiveBuffer.GetReadOffset());
				// A length above int.MaxValue - 4 cannot fit with its prefix in an int-sized
				// buffer, so the stream is treated as corrupt and the connection closed.
				if (length > int.MaxValue - 4)
				{
					logger.LogError("NetClient receive message length out of range.");
					Disconnect();
					return;
				}
				// A partial frame stays buffered until more bytes arrive. Example: 10 bytes
				// available with a prefix of 20 needs 24, so parsing waits.
				if(receiveBuffer.GetAvailable() < 4 + length)
				{
					break;
				}
				byte[] msg = new byte[length];
				Array.Copy(receiveBuffer.GetData(), receiveBuffer.GetReadOffset() + 4, msg, 0, length);
				// Consuming prefix plus payload moves on to the next frame; when the buffer
				// empties, both offsets reset.
				receiveBuffer.ConsumeRead((int)length+4);
				if (receiveDelegate != null)
				{
					// A throwing handler is only logged, so the remaining frames in this chunk are
					// still delivered.
					try
					{
						receiveDelegate(msg);
					}
					catch (Exception exception)
					{
						logger.LogError(exception.ToString());
					}
				}
			}
		}

		// main thread

		private void OnSendFailed()
		{
			// Send and receive failures end in the disconnect handler on the scheduler's thread;
			// the socket itself is not closed here.
			if (disconnectDelegate != null)
			{
				disconnectDelegate();
			}
		}

		private void OnReceiveFailed()
		{
			if (disconnectDelegate != null)
			{
				disconnectDelegate();
			}
		}

		#endregion
	}
}
