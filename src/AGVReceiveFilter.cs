/*
 * Splits each connection's byte stream into frames that start with two configured header bytes and
 * end with two configured end bytes, then cuts a matched frame into fixed fields. The marks are
 * read from configuration once, when the class is first used. They use the same keys MultiManager
 * uses to build outgoing frames, so both sides agree on the marks.
 */
using Common.Helper;
using SuperSocket.Facility.Protocol;
using System;

namespace AGVSimulationTool
{
    /// <summary>
    /// AGV通讯数据流解析
    /// </summary>
    public class AGVReceiveFilter : BeginEndMarkReceiveFilter<AGVRequestInfo>
    {
        private static byte _FirstFrameHeader = AppConfigHelper.GetConfigByte("FirstFrameHeader");//帧头第一帧
        private static byte _SecondFrameHeader = AppConfigHelper.GetConfigByte("SecondFrameHeader");//帧头第二帧
        private static byte _FirstFrameEnd = AppConfigHelper.GetConfigByte("FirstFrameEnd");//帧尾第一帧
        private static byte _SecondFrameEnd = AppConfigHelper.GetConfigByte("SecondFrameEnd");//帧尾第二帧
        /// <summary>
        /// These two arrays must stay after the four byte fields. Static fields are initialized in
        /// textual order, so moving the arrays up would copy the bytes before they are read from
        /// configuration.
        /// </summary>
        private static readonly byte[] _BeginMark = new byte[] { _FirstFrameHeader, _SecondFrameHeader };
        private static readonly byte[] _EndMark = new byte[] { _FirstFrameEnd, _SecondFrameEnd };

        public AGVReceiveFilter() : base(_BeginMark, _EndMark)
        {

        }

        /// <summary>
        /// The code reads each field at a fixed offset: header 0-1, serial 2-5, ID 6-7, data from
        /// 8, check at length-4, end at length-2. For example, a 20-byte frame has 8 data bytes at
        /// 8-15, the check at 16-17 and the end marks at 18-19.
        /// </summary>
        protected override AGVRequestInfo ProcessMatchedRequest(byte[] readBuffer, int offset, int length)
        {
            //数据总长度最小为12,无数据段时
            if (length < 12)
            {
                Console.WriteLine("Ignore request");
                return NullRequestInfo; //Ignore this request
            }
            //实现协议解析...
            byte[] byFrameHeader = new byte[2];
            byte[] bySerialNumber = new byte[4];
            byte[] byCommandID = new byte[2];
            byte[] byFieldDatas = new byte[length - 12];
            byte[] byCheckCode = new byte[2];
            byte[] byFrameEnd = new byte[2];
            Buffer.BlockCopy(readBuffer, offset + 0, byFrameHeader, 0, 2);//帧头
            Buffer.BlockCopy(readBuffer, offset + 2, bySerialNumber, 0, 4);//流水号 
            Buffer.BlockCopy(readBuffer, offset + 6, byCommandID, 0, 2);//ID号
            Buffer.BlockCopy(readBuffer, offset + 8, byFieldDatas, 0, length - 12);//数据段FieldDatas
            Buffer.BlockCopy(readBuffer, offset + length-4, byCheckCode, 0, 2);//校验
            Buffer.BlockCopy(readBuffer, offset + length-2, byFrameEnd, 0, 2);//帧尾

            AGVRequestInfo requestInfo = new AGVRequestInfo()
            {
                FrameHeader = byFrameHeader,
                SerialNumber = BytesConvert.BytesToUint32Convert(bySerialNumber),
                Identifier = BytesConvert.BytesToUint16Convert(byCommandID),
                FieldDatas = byFieldDatas,
                CheckCode = byCheckCode,
                FrameEnd = byFrameEnd
            };

            return requestInfo;
        }
    }
}
