/*
 * Big-endian conversions between unsigned integers and byte arrays, plus a spaced hex text form of
 * a byte array. The writers put the most significant byte first by shifting and masking. The
 * readers rebuild the value the same way, so their output round-trips unchanged. The readers throw
 * a plain Exception for null input or a wrong length.
 */
using System;
using System.Text;

namespace AGVSimulationTool
{
    /// <summary>
    /// 数据转行扩展类
    /// </summary>
    public static class BytesConvert
    {
        /// <summary>
        /// ushort转2字节大端数组
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static byte[] Uint16ToBytesConvert(this ushort source)
        {
            // Example: 0x1234 gives {0x12, 0x34}, whatever the host's byte order.
            byte[] numBytes = new byte[2];
            //大小端之间的替换，如果高低位需要转移，也可能需要使用逻辑运算符进行位与然后移位
            numBytes[0] = (byte)((source >> 8) & 0xFF);
            numBytes[1] = (byte)(source & 0xFF);
            return numBytes;
        }

        /// <summary>
        /// uint转4字节大端数组
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static byte[] Uint32ToBytesConvert(this uint source)
        {
            byte[] uiBytes = new byte[4];
            // Example: 0x12345678 gives {0x12, 0x34, 0x56, 0x78}.
            uiBytes[0] = (byte)((source >> 24) & 0xFF);
            uiBytes[1] = (byte)((source >> 16) & 0xFF);
            uiBytes[2] = (byte)((source >> 8) & 0xFF);
            uiBytes[3] = (byte)(source & 0xFF);
            return uiBytes;
        }

        /// <summary>
        /// byte转数组
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static byte[] ByteToBytesConvert(this byte source)
        {
            return new byte[1] { source };
        }

        /// <summary>
        /// 2字节大端数组转ushort
        /// </summary>
        /// <param name="sources"></param>
        /// <returns></returns>
        public static ushort BytesToUint16Convert(this byte[] sources)
        {
            if (sources == null)
            {
                throw new Exception("The sources is null");
            }
            // Exactly two bytes are required; a longer array is rejected, not read from its first
            // two bytes.
            if (sources.Length != 2)
            {
                throw new Exception("The length of the byte array is incorrect");
            }
            // {0x12, 0x34} gives 0x1234; the sum never exceeds 0xFFFF, so the cast never
            // truncates.
            return (ushort)((sources[0] << 8) + sources[1]);
        }

        /// <summary>
        /// 4字节大端数组转uint
        /// </summary>
        /// <param name="sources"></param>
        /// <returns></returns>
        public static uint BytesToUint32Convert(this byte[] sources)
        {
            if (sources == null)
            {
                throw new Exception("The sources is null");
            }
            if (sources.Length != 4)
            {
                throw new Exception("The length of the byte array is incorrect");
            }
            // Each byte is cast to uint before shifting so the arithmetic stays unsigned, and a
            // leading byte of 0x80 or more yields a value above int.MaxValue.
            return ((uint)sources[0] << 24) + ((uint)sources[1] << 16) + ((uint)sources[2] << 8) + sources[3];
        }

        /// <summary>
        /// 字节数组转16进制字符串
        /// </summary>
        /// <param name="sources"></param>
        /// <returns></returns>
        public static string BytesToHexString(this byte[] sources)
        {
            if (sources == null)
            {
                return null;
            }
            StringBuilder builder = new StringBuilder();
            foreach (byte command in sources)
            {
                // Each byte becomes two uppercase hex digits and a space, so {0x0A, 0xFF} gives
                // "0A FF" after the trim; an empty array gives an empty string.
                builder.Append(command.ToString("X2"));
                builder.Append(" ");
            }
            return builder.ToString().Trim();
        }
    }
}
