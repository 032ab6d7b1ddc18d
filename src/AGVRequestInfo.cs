/*
 * Holds one decoded frame as AGVReceiveFilter splits it. The header, end and check bytes stay raw,
 * the serial number and ID become integers, and FieldDatas is empty for a 12-byte frame.
 */
using SuperSocket.SocketBase.Protocol;

namespace AGVSimulationTool
{
    /// <summary>
    /// AGV通讯消息模型
    /// </summary>
    public class AGVRequestInfo : IRequestInfo
    {
        public string Key { get; set; }
        public byte[] FrameHeader { get; set; }
        public uint SerialNumber { get; set; }//消息流水号
        public ushort Identifier { get; set; }//消息ID
        public byte[] FieldDatas { get; set; }//消息数据段
        public byte[] CheckCode { get; set; }
        public byte[] FrameEnd { get; set; }
    }
}
