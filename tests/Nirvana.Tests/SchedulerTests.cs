/*
 * Tests for Timer, NetClient over loopback TCP, CustomYieldActionHandler and NetworkInfo. Frames
 * are driven by Host.RunFrame. Socket work finishes on other threads, and its callbacks are
 * expected to surface only during a frame, so the network tests poll with RunFramesUntil. On the
 * wire each message is a 4-byte length from BitConverter followed by the payload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Nirvana;
using UnityEngine;
using Xunit;

namespace Nirvana.Tests
{
    public class SchedulerTests
    {
        public SchedulerTests()
        {
            Host.LoadScene();
        }

        private static void RunFramesUntil(Func<bool> condition)
        {
            // The loop runs at most 500 rounds of a 5 ms sleep plus a 0.01 s frame. The final
            // assert fails the test if the condition never became true.
            for (int i = 0; i < 500 && !condition(); i++)
            {
                Thread.Sleep(5);
                Host.RunFrame(0.01f);
            }
            Assert.True(condition());
        }

        private static int PortWhereNothingListens()
        {
            // Port 0 makes the OS pick a free port. Stopping right away leaves a port with nothing
            // listening, so connects to it are refused.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static byte[] Frame(params byte[] payload)
        {
            // BitConverter uses machine byte order. On a little-endian host a length of 3 becomes
            // 3, 0, 0, 0, as the send test expects.
            return BitConverter.GetBytes(payload.Length).Concat(payload).ToArray();
        }

        [Fact]
        public void DelayRunsTheTaskOnceInTheFrameWhereTheDelayIsReached()
        {
            int runs = 0;
            // Frames are 0.04 s each. After two frames 0.08 s have passed, which is under 0.1, so
            // nothing runs. The third frame reaches 0.12, so the task runs once, and the fourth
            // does not repeat it.
            Timer.Delay(0.1f, () => runs++);

            Host.RunFrame(0.04f);
            Host.RunFrame(0.04f);
            Assert.Equal(0, runs);
            Host.RunFrame(0.04f);
            Assert.Equal(1, runs);
            Host.RunFrame(0.04f);
            Assert.Equal(1, runs);
        }

        [Fact]
        public void DisposedTimerNeverRunsAndAThrowingTaskIsLoggedAndReleased()
        {
            int runs = 0;
            // The timer is disposed before any frame runs, so its task must never run.
            Timer.Delay(0.05f, () => runs++).Dispose();
            List<LogType> logged = new List<LogType>();
            Application.LogCallback record = (message, stackTrace, type) => logged.Add(type);
            Application.logMessageReceived += record;
            // A delay of 0 makes this timer due in the first frame. Its exception is expected to
            // be logged as an error, not to escape RunFrame.
            Timer failing = Timer.Delay(0f, () => { throw new InvalidOperationException("boom"); });
            Host.RunFrame(0.1f);
            Application.logMessageReceived -= record;

            Assert.Equal(0, runs);
            // Exactly one entry is logged, the error, and nothing from the disposed timer.
            Assert.Equal(new[] { LogType.Error }, logged);
            // A released timer goes back to the pool and is handed out next.
            Timer next = Timer.Delay(1f, () => runs++);
            Assert.Same(failing, next);
            next.Dispose();
        }

        [Fact]
        public void NetClientConnectsSendsFramesAndReceivesPayloadsInOrder()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            NetClient client = new NetClient();
            bool? connected = null;
            // Connect works asynchronously, so connected stays null until its callback runs in a
            // frame.
            client.Connect(IPAddress.Loopback.ToString(), ((IPEndPoint)listener.LocalEndpoint).Port, ok => connected = ok);
            // AcceptTcpClient blocks until the client's connection arrives. The listener is then
            // stopped because no other client is needed.
            using (TcpClient server = listener.AcceptTcpClient())
            {
                listener.Stop();
                RunFramesUntil(() => connected != null);
                Assert.True(connected);

                List<byte[]> received = new List<byte[]>();
                bool disconnected = false;
                client.ReceiveEvent += message => received.Add(message);
                client.DisconnectEvent += () => disconnected = true;
                // The handlers are attached before StartReceive so that no payload arrives
                // unobserved.
                client.StartReceive();

                NetworkStream stream = server.GetStream();
                client.SendMsg(new byte[] { 7, 8, 9 });
                byte[] sent = new byte[7];
                // ReadExactly blocks until all 7 bytes arrive: the 4-byte length 3, then the 3
                // payload bytes.
                stream.ReadExactly(sent, 0, 7);
                Assert.Equal(new byte[] { 3, 0, 0, 0, 7, 8, 9 }, sent);

                // Two frames sent in one write check that one read is split into separate
                // payloads.
                byte[] two = Frame(1).Concat(Frame(2, 3)).ToArray();
                stream.Write(two, 0, two.Length);
                RunFramesUntil(() => received.Count == 2);
                byte[] split = Frame(4, 5, 6);
                // Only 3 bytes are sent first, less than the 4-byte length header. A frame runs
                // before the rest is sent, so the client must keep a partial header across frames.
                stream.Write(split, 0, 3);
                Thread.Sleep(50);
                Host.RunFrame(0.01f);
                stream.Write(split, 3, split.Length - 3);
                RunFramesUntil(() => received.Count == 3);
                // Payloads arrive in send order, with their length prefixes removed.
                Assert.Equal(new[] { new byte[] { 1 }, new byte[] { 2, 3 }, new byte[] { 4, 5, 6 } }, received);

                // Closing the server end is expected to raise DisconnectEvent in a later frame.
                server.Close();
                RunFramesUntil(() => disconnected);
            }
        }

        [Fact]
        public void NetClientConnectToAnUnresolvableNameOrAPortWhereNothingListensCallsBackFalseInAFrame()
        {
            int port = PortWhereNothingListens();
            int mainThread = Environment.CurrentManagedThreadId;
            List<string> outcomes = new List<string>();
            // Each outcome is tagged with whether it ran on the test's own thread, which is the
            // thread that runs the frames.
            NetClient.ConnectDelegate record = ok => outcomes.Add(ok + (Environment.CurrentManagedThreadId == mainThread ? " in a frame" : " elsewhere"));

            // The .invalid top-level domain is reserved and never resolves, so this connect fails
            // at name lookup, not at the socket.
            new NetClient().Connect("nowhere.invalid", port, record);
            new NetClient().Connect(IPAddress.Loopback.ToString(), port, record);

            RunFramesUntil(() => outcomes.Count == 2);
            Assert.Equal(new[] { "False in a frame", "False in a frame" }, outcomes);
        }

        [Fact]
        public void NetClientConnectsAgainAfterAFailedConnectAndAfterDisconnect()
        {
            int port = PortWhereNothingListens();
            NetClient client = new NetClient();
            List<bool> outcomes = new List<bool>();
            // The first connect is refused because nothing listens yet.
            client.Connect(IPAddress.Loopback.ToString(), port, ok => outcomes.Add(ok));
            RunFramesUntil(() => outcomes.Count == 1);

            // A listener now takes the same port, so later connects succeed.
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            // Both passes reuse one client: the first follows the failed connect, the second
            // follows Disconnect. The listener never accepts, but TCP completes a connection into
            // its backlog anyway.
            for (int i = 0; i < 2; i++)
            {
                client.Connect(IPAddress.Loopback.ToString(), port, ok => outcomes.Add(ok));
                // The number of callbacks grows to 2 on the first pass and to 3 on the second.
                RunFramesUntil(() => outcomes.Count == 2 + i);
                client.Disconnect();
            }
            listener.Stop();
            Assert.Equal(new[] { false, true, true }, outcomes);
        }

        [Fact]
        public void YieldActionUpdatesUntilItsWaitEndsThenCompletesOnceAndIsDropped()
        {
            bool done = false;
            int updates = 0, completes = 0;
            CustomYieldActionHandler handler = new CustomYieldActionHandler();
            handler.Record(new CustomYieldAction(new WaitUntil(() => done), () => updates++, () => completes++));

            // While the wait is pending, each Update calls the update callback and never the
            // complete callback.
            handler.Update();
            handler.Update();
            Assert.Equal(new[] { 2, 0 }, new[] { updates, completes });
            done = true;
            // Over these two calls with the wait over, only one more update and one complete
            // happen, so the action is gone after completing.
            handler.Update();
            handler.Update();
            Assert.Equal(new[] { 3, 1 }, new[] { updates, completes });
        }

        [Fact]
        public void ClearDropsPendingYieldActionsWithoutCompletingThem()
        {
            int updates = 0, completes = 0;
            CustomYieldActionHandler handler = new CustomYieldActionHandler();
            // The wait would finish at the first Update, so any count above zero would mean Clear
            // kept the action.
            handler.Record(new CustomYieldAction(new WaitUntil(() => true), () => updates++, () => completes++));

            handler.Clear();
            handler.Update();

            Assert.Equal(new[] { 0, 0 }, new[] { updates, completes });
        }

        [Fact]
        public void MacAddressIsAHardwareAddressNotTheLoopbacksZeros()
        {
            string mac = NetworkInfo.GetMacAddress();
            // Only uppercase hex digits are allowed, with no separators between bytes.
            Assert.Matches("^[0-9A-F]*$", mac);
            Assert.NotEqual("000000000000", mac);
        }
    }
}
