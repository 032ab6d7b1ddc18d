/*
 * Feeds an AGVAppServer raw bytes over one loopback connection and checks how it cuts them into
 * requests. The bytes hold two frames in one write, a short frame, and a frame split across two
 * writes. The handler only queues each parsed AGVRequestInfo in a BlockingCollection. The test can
 * then wait up to 15 s for each request and assert on its serial number, identifier, data, check
 * code and end mark.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using Xunit;

namespace AGVSimulationTool.Tests
{
    public class ReceiveTests
    {
        [Fact]
        public void FramesReachTheHandlerParsedWholeAndOnce()
        {
            int port = TestSupport.FreePort();
            var server = new AGVAppServer();
            var requests = new BlockingCollection<AGVRequestInfo>();
            Assert.True(server.Setup(port));
            server.NewRequestReceived += (session, request) => requests.Add(request);
            Assert.True(server.Start());
            try
            {
                using (var client = TestSupport.Connect(port))
                {
                    var stream = client.GetStream();
                    // Both frames go out in one write, so the server must find the second frame
                    // after the first in the same buffer. The first frame has 15 bytes before its
                    // end mark: 2 head, 4 serial, 2 type, 5 data and 2 CRC.
                    byte[] two = TestSupport.Frame(1, 1, new byte[] { 0, 0, 5, 0, 6 }).Concat(TestSupport.Frame(2, 4, new byte[] { 1 })).ToArray();
                    stream.Write(two, 0, two.Length);
                    // A matched frame shorter than 12 bytes is ignored.
                    byte[] shortFrame = TestSupport.Header.Concat(new byte[] { 9 }).Concat(TestSupport.End).ToArray();
                    stream.Write(shortFrame, 0, shortFrame.Length);
                    // A serial of 70000 does not fit in 16 bits, so all four serial bytes must be
                    // read.
                    byte[] split = TestSupport.Frame(70000, 7, new byte[] { 0, 0, 0, 9, 2 });
                    // Only the first 5 bytes go out, and the pause lets the server receive them
                    // alone, so it must hold the partial frame until the rest arrives.
                    stream.Write(split, 0, 5);
                    Thread.Sleep(200);
                    stream.Write(split, 5, split.Length - 5);

                    Assert.True(requests.TryTake(out var heartbeat, 15000));
                    Assert.Equal(1u, heartbeat.SerialNumber);
                    Assert.Equal(1, heartbeat.Identifier);
                    Assert.Equal(new byte[] { 0, 0, 5, 0, 6 }, heartbeat.FieldDatas);
                    // Bytes 13 and 14 of the first frame are its CRC, right after 13 bytes of
                    // head, serial, type and data.
                    Assert.Equal(two.Skip(13).Take(2), heartbeat.CheckCode);
                    Assert.True(requests.TryTake(out var status, 15000));
                    Assert.Equal(2u, status.SerialNumber);
                    Assert.Equal(4, status.Identifier);
                    Assert.Equal(new byte[] { 1 }, status.FieldDatas);
                    Assert.True(requests.TryTake(out var task, 15000));
                    Assert.Equal(70000u, task.SerialNumber);
                    Assert.Equal(7, task.Identifier);
                    Assert.Equal(new byte[] { 0, 0, 0, 9, 2 }, task.FieldDatas);
                    Assert.Equal(split.Skip(split.Length - 4).Take(2), task.CheckCode);
                    Assert.Equal(TestSupport.End, task.FrameEnd);
                    // No fourth request may arrive: the short frame yields nothing, and no frame
                    // is delivered twice.
                    Assert.False(requests.TryTake(out _, 300));
                }
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
