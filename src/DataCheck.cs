/*
 * Computes three checksums over the inclusive byte range data[start..end]: a 16-bit CRC, a
 * four-byte sum and a one-byte XOR. Each method returns null when end is before start, start is
 * negative or end is past the array, so callers must test for null before using the result.
 */
using System;

namespace AGVSimulationTool
{
    /// <summary>
    /// 数据校验
    /// </summary>
    public static class DataCheck
    {
        /// <summary>
        /// CRC校验，返回数据为错误，或者数据长度不符合要求，或者数据越界，返回null，否则返回CRC校验码
        /// </summary>
        /// <param name="data">待校验数据</param>
        /// <param name="start">起始位</param>
        /// <param name="end">结束位</param>
        /// <returns>CRC校验码</returns>
        public static byte[] GetCRC(byte[] data, int start, int end)
        {
            byte[] lCRC = null;
            if (end < start)
                return lCRC;
            if (start < 0)
                return lCRC;
            // A null data array passes the first two checks and then throws NullReferenceException
            // here.
            if (end >= data.Length)
                return lCRC;
            // lbHigh and lbLow together form one 16-bit register that starts at 0xFFFF.
            byte lbLow, lbHigh, lbBit, lbSignBit;
            lbLow = 255;
            lbHigh = 255;
            for (int i = start; i <= end; i++)
            {
                // Each input byte is XORed into the low half only, and then the register is
                // shifted right eight times.
                lbLow = Convert.ToByte(lbLow ^ data[i]); //进行异或
                for (int j = 0; j < 8; j++)
                {
                    lbBit = Convert.ToByte(lbHigh & 0x01);  //取高位的最低一比特位
                    lbSignBit = Convert.ToByte(lbLow & 0x01);    //将低位的的最后一比特位值赋给SignBit

                    // The shift carries the high byte's lowest bit into the top of the low byte,
                    // so the pair moves as one 16-bit value; lbSignBit holds the bit that drops
                    // off the low end.
                    lbHigh = Convert.ToByte(lbHigh >> 1);  //高位右移一位
                    lbHigh = Convert.ToByte(lbHigh & 0x7f); //高位和01111111进行逻辑与赋值给自己

                    lbLow = Convert.ToByte(lbLow >> 1);  //低位右移一位
                    lbLow = Convert.ToByte(lbLow & 0x7f);//低位和01111111进行逻辑与赋值给自己
                    if (lbBit == 1)          //如果bit==1,则将低位的最高1位赋值为1
                    {
                        lbLow = Convert.ToByte(lbLow | 0x80);
                    }
                    // When the dropped bit was 1, the register is XORed with 0xA001. The result is
                    // returned with the high byte first.
                    if (lbSignBit == 1)      //如果SignBit（低位的最低位的值）=1，则高位与10100000、低位与00000001进行异或运算
                    {
                        lbHigh = Convert.ToByte(lbHigh ^ 0xa0); //高位与10100000进行异或运算赋值给自己
                        lbLow = Convert.ToByte(lbLow ^ 0x01);   //低位与00000001进行异或运算赋值给自己
                    }

                }
            }
            lCRC = new byte[] { lbHigh, lbLow };
            return lCRC;
        }

        /// <summary>
        /// 求和
        /// </summary>
        /// <param name="data">待校验数据</param>
        /// <param name="start">起始位</param>
        /// <param name="end">结束位</param>
        /// <returns>SUM校验码</returns>
        public static byte[] GetSUM(byte[] data, int start, int end)
        {
            byte[] lSum = null;
            if (end < start)
                return lSum;
            if (start < 0)
                return lSum;
            if (end >= data.Length)
                return lSum;
            uint buf = 0;
            for (int i = start; i <= end; i++)      //进行求和计算
            {
                buf += data[i];
            }
            // BitConverter.GetBytes returns four bytes in the host's byte order, unlike the
            // big-endian helpers in BytesConvert. Example: 0x01, 0x02 and 0xFF sum to 0x102, which
            // gives {0x02, 0x01, 0x00, 0x00} on a little-endian host.
            lSum = BitConverter.GetBytes(buf);
            return lSum;
        }

        /// <summary>
        /// 异或校验
        /// </summary>
        /// <param name="data">待校验数据</param>
        /// <param name="start">起始位</param>
        /// <param name="end">结束位</param>
        /// <returns>XOR校验码</returns>
        public static byte[] GetXOR(byte[] data, int start, int end)
        {
            byte[] lXor = null;
            if (end < start)
                return lXor;
            if (start < 0)
                return lXor;
            if (end >= data.Length)
                return lXor;
            byte buf = 0;
            for (int i = start; i <= end; i++)      //进行异或校验计算
            {
                // Example: 0x12 then 0x34 gives 0x26; a range of a single byte returns that byte.
                buf ^= data[i];
            }

            lXor = new byte[] { buf };
            return lXor;
        }
    }
}
