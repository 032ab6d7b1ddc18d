/*
 * Holds one parsed incoming frame, split into header, serial number, identifier, field data, check
 * code and end, and turns it into a single log line. The identifier is mapped onto
 * ZalriDexMessageType, and ToString renders each byte part as hex through BytesConvert.
 */
using Common.Helper;
using System;

namespace AGVSimulationTool.Model
{
    public class ReceivedMessageModel
    {
        public int MessageID { get; set; }        

        public string RemoteEndPoint { get; set; }

        public byte[] FrameHeader { get; set; }

        public uint SerialNumber { get; set; }

        public ushort Identifier { get; set; }

        /// <summary>
        /// Worked out from Identifier on every read. For example, identifier 4 gives Status, while
        /// 3 or 5 gives Unknown because no member has those values.
        /// </summary>
        public ZalriDexMessageType ZalriDexMessage 
        { 
            get
            {
                try
                {
                    // Casting an integer to an enum never throws in C#, so an identifier with no
                    // matching member is turned into Unknown here.
                    return Enum.IsDefined(typeof(ZalriDexMessageType), (ZalriDexMessageType)Identifier) ? (ZalriDexMessageType)Identifier : ZalriDexMessageType.Unknown;
                }
                catch
                {
                    return ZalriDexMessageType.Unknown;
                }
            }
        }

        public byte[] FieldDatas { get; set; }

        public byte[] CheckCode { get; set; }
        public byte[] FrameEnd { get; set; }

        public override string ToString()
        {
            // The timestamp is taken when the text is built, not when the frame arrived. Serial
            // number and identifier are turned back into bytes so they print as hex like the other
            // parts.
            return string.Format("第{0}条消息 当前时间:{1}  客户端地址:{2},消息类型：{3},帧头:{4},序列号:{5},标识符:{6},字段位:{7},校验码:{8},帧尾:{9}",MessageID,DateTime.Now.ToString("MM-dd HH:mm:ss.ffff"), 
                RemoteEndPoint,ZalriDexMessage,
                BytesConvert.BytesToHexString(FrameHeader),
                BytesConvert.BytesToHexString(BytesConvert.Uint32ToBytesConvert(SerialNumber)),
                BytesConvert.BytesToHexString(BytesConvert.Uint16ToBytesConvert(Identifier)),
                BytesConvert.BytesToHexString(FieldDatas),
                BytesConvert.BytesToHexString(CheckCode),
                BytesConvert.BytesToHexString(FrameEnd));
        }
    }
}
