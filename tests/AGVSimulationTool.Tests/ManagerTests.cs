/*
 * Integration tests that start a Manager on a local TCP port and check, through plain TcpClients,
 * how it tracks connections and what bytes it sends. ServerFixture shares one started server with
 * two clients across the send-by-hand tests, which check the data layout of each frame type.
 * StatusCycleTests read the current-station field out of status frames to follow the cycle through
 * the configured stations, including stops at waiting and traffic stations.
 */
using AGVSimulationTool.Model;
using Common.Helper;
using System;
using System.Linq;
using System.Net.Sockets;
using Xunit;

namespace AGVSimulationTool.Tests
{
    public class ManagerServerTests
    {
        [Fact]
        public void StartAndStopTheSingleServer()
        {
            int port = TestSupport.FreePort();
            var manager = new Manager();
            // A second Manager on a port the first already holds must report that it did not
            // start.
            var second = new Manager();
            try
            {
                manager.StartServer(port);
                Assert.True(manager.IsStartServer);
                second.StartServer(port);
                Assert.False(second.IsStartServer);

                // A client that disconnects must be removed from Clients, not only counted on
                // connect.
                var leaving = TestSupport.Connect(port);
                TestSupport.WaitFor(() => manager.Clients.Count == 1);
                leaving.Close();
                TestSupport.WaitFor(() => manager.Clients.Count == 0);

                using (var client = TestSupport.Connect(port))
                {
                    TestSupport.WaitFor(() => manager.Clients.Count == 1);
                    // StopServer must close the still-open client from the server side and leave
                    // Clients empty.
                    manager.StopServer();
                    Assert.False(manager.IsStartServer);
                    Assert.True(TestSupport.IsClosedByServer(client));
                    Assert.Empty(manager.Clients);
                }
            }
            finally
            {
                manager.Dispose();
            }
        }
    }

    /// <summary>
    /// One started Manager with two connected clients.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        /// <summary>
        /// xUnit builds one ServerFixture for all tests of SendByHandTests and disposes it after
        /// the last one. Frames stay on the shared sockets between tests, so each test must read
        /// exactly the frames it causes to be sent.
        /// </summary>
        public Manager Manager { get; } = new Manager();
        public TcpClient[] Clients { get; }

        public ServerFixture()
        {
            int port = TestSupport.FreePort();
            Manager.StartServer(port);
            Clients = new[] { TestSupport.Connect(port), TestSupport.Connect(port) };
            // Tests expect both clients to receive each send, so both must be registered before
            // any test sends.
            TestSupport.WaitFor(() => Manager.Clients.Count == 2);
        }

        /// <summary>
        /// Every connected client gets the same whole frame.
        /// </summary>
        public void AssertEveryClientGets(int type, params byte[] data)
        {
            // Reads one whole frame from each client in turn; the first is checked against the
            // type and data.
            var frames = Clients.Select(TestSupport.ReadFrame).ToList();
            TestSupport.AssertFrame(frames[0], type, data);
            // The second client's frame must match the first byte for byte, which shows the send
            // reached both clients identically.
            Assert.Equal(frames[0], frames[1]);
        }

        public void Dispose()
        {
            Manager.Dispose();
        }
    }

    public class SendByHandTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture _Server;

        public SendByHandTests(ServerFixture server)
        {
            _Server = server;
        }

        [Fact]
        public void Status()
        {
            var model = new SendAGVStatusModel
            {
                AGVRunStatus = AGVRunStatusType.Run,
                TaskNumber = 0x01020304,
                TaskExecuteStatus = TaskExecuteStatusType.Executing,
                AGVRunSpeed = AGVRunSpeedType.HighSpeed,
                Battery = 77,
                AGVRunDirection = AGVRunDirectionType.Reverse,
                TargetStationNumber = 0x0A0B,
                CurrentStationNumber = 0x0C0D0E0F,
                AGVInStationStatus = AGVInStationStatusType.NotInStation,
                LiftPinStatus = 9,
                AGVError = AGVErrorType.RearLiftPinError
            };
            // The returned task is not awaited; the check relies on reading the frame from the
            // sockets.
            _Server.Manager.SendCurrentAGVStatusAsync(model);
            // The data is 23 bytes. Multi-byte numbers go high byte first: task 0x01020304 becomes
            // 1,2,3,4 and battery 77 is one byte. Both station numbers take four bytes, so 0x0A0B
            // becomes 0,0,0x0A,0x0B and 0x0C0D0E0F becomes 0x0C..0x0F. Lift pin 9 is one byte, and
            // the error fills the last four bytes.
            _Server.AssertEveryClientGets(0x22, 1, 1, 2, 3, 4, 3, 3, 77, 2, 0, 0, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F, 0, 9, 0, 0, 0, 0x0A);
        }

        [Fact]
        public void Heartbeat()
        {
            _Server.Manager.SendHeartbeatOrderAsync(new SendHeartbeatModel { ZalriDexHeartbeatRate = 0x0102, AGVHeartbeatRate = 5 });
            // Each rate goes as two bytes, high first: 0x0102 becomes 1,2 and 5 becomes 0,5.
            _Server.AssertEveryClientGets(0x1F, 1, 2, 0, 5);
        }

        [Fact]
        public void MoveControl()
        {
            _Server.Manager.SendMoveControlOrderAsync(new SendMoveControlModel { ReceivedMoveOrderResult = 2 });
            // The result is the whole data, as a single byte.
            _Server.AssertEveryClientGets(0x20, 2);
        }

        [Fact]
        public void Login()
        {
            // As SendLoginOrderModel sends the address.
            _Server.Manager.SendMessageAsync(AGVMessageType.Login, "127.0.0.1".StrToListIntByPeriod().ToArray());
            _Server.AssertEveryClientGets(0x24, 127, 0, 0, 1);
        }

        [Fact]
        public void TaskControl()
        {
            _Server.Manager.SendTaskControlOrderAsync(new SendTaskControlModel { TaskNumber = 0x0708, TaskExecuteResult = 1 });
            // The task number takes four bytes, high first (0x0708 becomes 0,0,7,8), and one
            // result byte follows.
            _Server.AssertEveryClientGets(0x25, 0, 0, 7, 8, 1);
        }

        [Fact]
        public void TrafficControl()
        {
            _Server.Manager.SendTrafficControlOrderAsync(new SendTrafficControlModel { TrafficControl = TrafficControlType.RequestRelease, TrafficAreaNumber = 3, PointNumber = 0x0104 });
            // The control type comes first, then area 3 as 0,3 and point 0x0104 as 1,4.
            _Server.AssertEveryClientGets(0x26, 2, 0, 3, 1, 4);
        }
    }

    public class StatusCycleTests
    {
        private static uint Station(byte[] statusFrame)
        {
            Assert.Equal(0x22, statusFrame[7]);
            // The type is at index 7, so the data starts at 8. The current station sits at data
            // offset 13, after run status, task (4), execute status, speed, battery, direction and
            // target station (4); for the Status frame above this reads 0x0C0D0E0F.
            return statusFrame.Skip(8 + 13).Take(4).ToArray().BytesToUint32Convert();
        }

        [Fact]
        public void CyclesThroughTheStationsInOrderWithABlankTrafficField()
        {
            int port = TestSupport.FreePort();
            var manager = new Manager();
            manager.SendAGVStatusCycle.Stations = "5,6,7";
            manager.SendAGVStatusCycle.TrafficStations = "";
            try
            {
                manager.StartServer(port);
                using (var client = TestSupport.Connect(port))
                {
                    TestSupport.WaitFor(() => manager.Clients.Count == 1);
                    manager.SetSendAGVStatusCycle(true, 200);
                    manager.StartSendAGVStatusCycleThread();
                    // Six reads cover two rounds, which proves the list wraps from 7 back to 5.
                    var stations = Enumerable.Range(0, 6).Select(i => Station(TestSupport.ReadFrame(client))).ToList();
                    Assert.Equal(new uint[] { 5, 6, 7, 5, 6, 7 }, stations);

                    // Restarted while the old thread sleeps: one thread goes on, from the first station.
                    manager.StopSendAGVStatusCycleThread();
                    manager.StartSendAGVStatusCycleThread();
                    manager.SetSendAGVStatusCycle(true);
                    stations = Enumerable.Range(0, 4).Select(i => Station(TestSupport.ReadFrame(client))).ToList();
                    Assert.Equal(new uint[] { 5, 6, 7, 5 }, stations);
                }
            }
            finally
            {
                manager.Dispose();
            }
        }

        /// <summary>
        /// A station listed as a waiting station, or as the first number of a traffic entry, must
        /// hold the cycle at 6.
        /// </summary>
        [Theory]
        [InlineData("6", "")]
        [InlineData("", "6,9")]
        public void WaitsAtAWaitingOrTrafficStationUntilTheCycleIsTurnedOff(string waitingStations, string trafficStations)
        {
            int port = TestSupport.FreePort();
            var manager = new Manager();
            manager.SendAGVStatusCycle.Stations = "5,6,7";
            manager.SendAGVStatusCycle.WaitingStations = waitingStations;
            manager.SendAGVStatusCycle.TrafficStations = trafficStations;
            try
            {
                manager.StartServer(port);
                using (var client = TestSupport.Connect(port))
                {
                    TestSupport.WaitFor(() => manager.Clients.Count == 1);
                    manager.SetSendAGVStatusCycle(true, 50);
                    manager.StartSendAGVStatusCycleThread();
                    // The traffic request goes out right after the status frame, so the two may
                    // arrive in either order; sorting by type keeps the status frames in order.
                    var frames = Enumerable.Range(0, trafficStations == "" ? 2 : 3).Select(i => TestSupport.ReadFrame(client)).OrderBy(x => x[7]).ToList();
                    Assert.Equal(5u, Station(frames[0]));
                    Assert.Equal(6u, Station(frames[1]));
                    if (trafficStations != "")
                    {
                        // The traffic request carries 9 in the area field and 6 in the point
                        // field, following the layout that TrafficControl shows.
                        TestSupport.AssertFrame(frames[2], 0x26, new byte[] { 1, 0, 9, 0, 6 });
                    }
                    System.Threading.Thread.Sleep(1000);
                    // Nothing further arrives within a second, so the cycle stays at station 6
                    // instead of moving on to 7.
                    Assert.Equal(0, client.Available);

                    manager.SetSendAGVStatusCycle(false);
                    System.Threading.Thread.Sleep(500);
                    manager.SetSendAGVStatusCycle(true);
                    // Turning the cycle off and on again restarts it from the first station, 5,
                    // not from where it stopped.
                    Assert.Equal(5u, Station(TestSupport.ReadFrame(client)));
                }
            }
            finally
            {
                manager.Dispose();
            }
        }
    }
}
