/*
 * Starts a MultiManager on two free loopback ports and checks that one ReplyStatus message reaches
 * a client on each port as a whole frame. It then checks that StopServer closes both connections.
 * The test waits until both clients appear in ServerClients before sending, so the send has both
 * connections to reach. Dispose runs in finally, so the listeners close even when an assertion
 * fails.
 */
using AGVSimulationTool.Model;
using System.Linq;
using Xunit;

namespace AGVSimulationTool.Tests
{
    public class MultiManagerTests
    {
        [Fact]
        public void StartsEveryPortSendsToEveryClientAndStops()
        {
            int first = TestSupport.FreePort();
            int second = TestSupport.FreePort();
            var manager = new MultiManager();
            // The two ports are joined with a full-width comma, so the port list must accept that
            // separator.
            manager.MultiServerInfo.ServerPorts = first + "，" + second;
            try
            {
                manager.StartAllServer();
                Assert.True(manager.IsStartMultiServer);
                using (var one = TestSupport.Connect(first))
                using (var two = TestSupport.Connect(second))
                {
                    TestSupport.WaitFor(() => manager.ServerClients.Values.Sum(x => x.Count) == 2);
                    // The 23 bytes must match the data length TestSupport records for type 0x22,
                    // because ReadFrame uses that length to know how many bytes follow the 8-byte
                    // head.
                    byte[] status = Enumerable.Range(1, 23).Select(x => (byte)x).ToArray();
                    manager.SendMessageAsync(AGVMessageType.ReplyStatus, status);
                    TestSupport.AssertFrame(TestSupport.ReadFrame(one), 0x22, status);
                    TestSupport.AssertFrame(TestSupport.ReadFrame(two), 0x22, status);

                    manager.StopServer();
                    Assert.False(manager.IsStartMultiServer);
                    Assert.True(TestSupport.IsClosedByServer(one));
                    Assert.True(TestSupport.IsClosedByServer(two));
                }
            }
            finally
            {
                manager.Dispose();
            }
        }
    }
}
