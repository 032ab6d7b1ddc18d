using Common.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace AGVSimulationTool.Tests
{
    /// <summary>
    /// Loopback clients and frame helpers shared by the tests.
    /// </summary>
    public static class TestSupport
    {
        public static readonly byte[] Header = { AppConfigHelper.GetConfigByte("FirstFrameHeader"), AppConfigHelper.GetConfigByte("SecondFrameHeader") };
        public static readonly byte[] End = { AppConfigHelper.GetConfigByte("FirstFrameEnd"), AppConfigHelper.GetConfigByte("SecondFrameEnd") };

        /// <summary>
        /// Data lengths of the frames the program sends, by type.
        /// </summary>
        private static readonly Dictionary<int, int> DataLengths = new Dictionary<int, int>
        {
            { 0x1F, 4 }, { 0x20, 1 }, { 0x22, 23 }, { 0x24, 4 }, { 0x25, 5 }, { 0x26, 5 }
        };

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static TcpClient Connect(int port)
        {
            var client = new TcpClient();
            client.Connect(IPAddress.Loopback, port);
            return client;
        }

        public static void WaitFor(Func<bool> condition)
        {
            var deadline = DateTime.Now.AddSeconds(15);
            while (!condition() && DateTime.Now < deadline)
            {
                Thread.Sleep(20);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// Builds a frame the way the controller sends it.
        /// </summary>
        public static byte[] Frame(uint serial, ushort type, byte[] data)
        {
            return Header.Concat(serial.Uint32ToBytesConvert()).Concat(type.Uint16ToBytesConvert()).Concat(data)
                .Concat(DataCheck.GetCRC(data, 0, data.Length - 1).Reverse()).Concat(End).ToArray();
        }

        /// <summary>
        /// Reads one whole frame sent by the program.
        /// </summary>
        public static byte[] ReadFrame(TcpClient client)
        {
            byte[] head = Read(client, 8);
            return head.Concat(Read(client, DataLengths[(head[6] << 8) | head[7]] + 4)).ToArray();
        }

        /// <summary>
        /// Checks the marks, the type, the data and the reversed CRC of a frame.
        /// </summary>
        public static void AssertFrame(byte[] frame, int type, byte[] data)
        {
            Assert.Equal(Header, frame.Take(2));
            Assert.Equal(type, (frame[6] << 8) | frame[7]);
            Assert.Equal(data, frame.Skip(8).Take(data.Length));
            Assert.Equal(DataCheck.GetCRC(data, 0, data.Length - 1).Reverse(), frame.Skip(8 + data.Length).Take(2));
            Assert.Equal(End, frame.Skip(10 + data.Length));
        }

        /// <summary>
        /// True when the server has closed the connection.
        /// </summary>
        public static bool IsClosedByServer(TcpClient client)
        {
            try
            {
                return ReadWithin(client, new byte[1], 0, 1) == 0;
            }
            catch (AggregateException)
            {
                return true;
            }
        }

        private static byte[] Read(TcpClient client, int count)
        {
            var buffer = new byte[count];
            for (int read = 0; read < count;)
            {
                int length = ReadWithin(client, buffer, read, count - read);
                Assert.True(length > 0, "connection closed");
                read += length;
            }
            return buffer;
        }

        /// <summary>
        /// A read that gives up after 15 s. Mono restarts a socket's own receive timeout whenever
        /// the collector interrupts it, so a busy program could block that one for ever.
        /// </summary>
        private static int ReadWithin(TcpClient client, byte[] buffer, int offset, int count)
        {
            var read = client.GetStream().ReadAsync(buffer, offset, count);
            Assert.True(read.Wait(15000), "nothing received");
            return read.Result;
        }
    }
}
