/*
 * Tests the helpers the simulator uses: check functions over an inclusive index range, big-endian
 * conversion of 16- and 32-bit values, and hex text. They also cover parsing of traffic point
 * lists, the text form of a received message, and fatal logging to a dated file. Each test calls
 * the helper directly with fixed input and compares the result against worked values.
 */
using AGVSimulationTool.Model;
using Common.Helper;
using System;
using System.IO;
using System.Text;
using Xunit;

namespace AGVSimulationTool.Tests
{
    public class DataCheckTests
    {
        [Fact]
        public void ChecksOverAnInclusiveRange()
        {
            // The end index is inclusive: 0 to 8 covers all nine ASCII digits.
            Assert.Equal(new byte[] { 0x4B, 0x37 }, DataCheck.GetCRC(Encoding.ASCII.GetBytes("123456789"), 0, 8));
            // Only indices 1 to 3 are summed, so the leading 9 is left out: 0x01 + 0xFF + 0x02 =
            // 0x102. The sum comes back as four bytes in BitConverter's order.
            Assert.Equal(BitConverter.GetBytes(0x0102u), DataCheck.GetSUM(new byte[] { 9, 0x01, 0xFF, 0x02 }, 1, 3));
            // 0x0F ^ 0xF0 = 0xFF, then ^ 0x01 = 0xFE; the trailing 9 at index 3 is outside the
            // range.
            Assert.Equal(new byte[] { 0xFE }, DataCheck.GetXOR(new byte[] { 0x0F, 0xF0, 0x01, 9 }, 0, 2));
        }

        [Fact]
        public void AReversedOrOutOfRangeRangeGivesNull()
        {
            byte[] data = { 1, 2, 3 };
            foreach (Func<byte[], int, int, byte[]> check in new Func<byte[], int, int, byte[]>[] { DataCheck.GetCRC, DataCheck.GetSUM, DataCheck.GetXOR })
            {
                // A start after the end, a negative start, and an end equal to the length (one
                // past the last index) each give null instead of an exception.
                Assert.Null(check(data, 2, 1));
                Assert.Null(check(data, -1, 1));
                Assert.Null(check(data, 0, 3));
            }
        }
    }

    public class BytesConvertTests
    {
        [Fact]
        public void BigEndianBothWays()
        {
            Assert.Equal(new byte[] { 0x12, 0x34 }, ((ushort)0x1234).Uint16ToBytesConvert());
            // A top byte of 0x82 checks that the high bit survives in an unsigned value.
            Assert.Equal(new byte[] { 0x82, 0x34, 0x56, 0x78 }, 0x82345678u.Uint32ToBytesConvert());
            Assert.Equal(0x1234, new byte[] { 0x12, 0x34 }.BytesToUint16Convert());
            Assert.Equal(0x82345678u, new byte[] { 0x82, 0x34, 0x56, 0x78 }.BytesToUint32Convert());
        }

        [Fact]
        public void AWrongLengthThrows()
        {
            // Assert.Throws needs the exact type, so a wrong input length must throw Exception
            // itself, not a subclass.
            Assert.Throws<Exception>(() => new byte[3].BytesToUint16Convert());
            Assert.Throws<Exception>(() => new byte[2].BytesToUint32Convert());
        }

        [Fact]
        public void HexString()
        {
            // Bytes are written as uppercase two-digit hex joined by single spaces; an empty array
            // gives an empty string.
            Assert.Equal("0A FF", new byte[] { 0x0A, 0xFF }.BytesToHexString());
            Assert.Equal("", new byte[0].BytesToHexString());
        }
    }

    public class CustomizeExtensionsTests
    {
        [Fact]
        public void TrafficPointsWithFullWidthSeparatorsAndBadEntriesSkipped()
        {
            // The entries are separated by ASCII and full-width semicolons, and the values in each
            // pair by ASCII and full-width commas. "5,x" has a non-numeric area and "7" has no
            // area, so both are dropped and two points remain.
            var points = "32,25；64，26;5,x;7".StrToListTrafficPointByComma();
            Assert.Equal(2, points.Count);
            Assert.Equal(32, points[0].TrafficPoint);
            Assert.Equal(25, points[0].TrafficArea);
            Assert.Equal(64, points[1].TrafficPoint);
            Assert.Equal(26, points[1].TrafficArea);
            // Whitespace-only input gives null, not an empty list.
            Assert.Null(" ".StrToListTrafficPointByComma());
        }
    }

    public class ReceivedMessageModelTests
    {
        [Fact]
        public void ShowsTheFieldsAsHex()
        {
            string text = new ReceivedMessageModel
            {
                MessageID = 3,
                RemoteEndPoint = "client",
                FrameHeader = new byte[] { 0xAA, 0xBB },
                SerialNumber = 0x0102,
                Identifier = 4,
                FieldDatas = new byte[] { 1 },
                CheckCode = new byte[] { 0x0C, 0x0D },
                FrameEnd = new byte[] { 0xCC, 0xDD }
            }.ToString();
            Assert.StartsWith("第3条消息", text);
            // Identifier 4 is shown by the name Status. The serial number is shown as four hex
            // bytes and the identifier as two.
            Assert.Contains("客户端地址:client,消息类型：Status,帧头:AA BB,序列号:00 00 01 02,标识符:00 04,字段位:01,校验码:0C 0D,帧尾:CC DD", text);
        }
    }

    public class LogHelperTests
    {
        [Fact]
        public void AFatalErrorIsWrittenWithItsExceptionToTodaysFile()
        {
            // A fresh folder name for each run keeps an older log file from satisfying the checks.
            string folder = "LogTest" + Guid.NewGuid().ToString("N");
            LogHelper.Fatal(folder, "未捕获的异常", new InvalidOperationException("boom"));
            // The log file sits in the given folder under the application base directory and is
            // named by today's date.
            string text = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder, DateTime.Now.ToString("yyyy-MM-dd") + ".log"));
            Assert.Contains("[FATAL] 未捕获的异常", text);
            Assert.Contains("System.InvalidOperationException: boom", text);
        }
    }
}
