/*
 * Runs a TCP server that plays the vehicle side of a framed binary protocol. It accepts client
 * sessions and decodes each received request on the WPF dispatcher into the bound receive models,
 * and it answers heartbeat, move, status and task requests with reply frames. Every outgoing
 * message goes through SendMessageAsync, which wraps a field payload in header, serial number,
 * type, CRC and end bytes, then sends it to one session or to all sessions in Clients. A
 * background thread walks a configured station list and reports status at each station; at waiting
 * or traffic stations it blocks until a received move or traffic command sets the matching release
 * flag. The request handler and the cycle thread share those release flags and the send models,
 * and each StartSendAGVStatusCycleThread call starts another thread, so
 * StopSendAGVStatusCycleThread has to run before a restart.
 */
using AGVSimulationTool.Model;
using Common.Helper;
using HandyControl.Controls;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Config;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace AGVSimulationTool
{
    /// <summary>
    /// 管理器
    /// </summary>
    public class Manager : IDisposable
    {
        #region ========字段========
        /// <summary>
        /// Serial number written into bytes 2-5 of every outgoing frame; it is static, so all
        /// Manager instances share one counter, and SendMessageAsync advances it once per frame and
        /// wraps it back to 0 after 65001.
        /// </summary>
        protected static uint _GlobalSerialNumber = 1;
        /// <summary>
        /// The frame marker bytes are read once, by key, from application configuration when the
        /// type is first used; SendMessageAsync places the two header bytes at offsets 0-1 and the
        /// two end bytes right after the CRC.
        /// </summary>
        private static byte _FirstFrameHeader = AppConfigHelper.GetConfigByte("FirstFrameHeader");
        private static byte _SecondFrameHeader = AppConfigHelper.GetConfigByte("SecondFrameHeader");
        private static byte _FirstFrameEnd = AppConfigHelper.GetConfigByte("FirstFrameEnd");
        private static byte _SecondFrameEnd = AppConfigHelper.GetConfigByte("SecondFrameEnd");
        /// <summary>
        /// Running count used to number received messages for the display; it also decides when the
        /// on-screen message text is written to the log file and emptied (see the modulo-50 check
        /// in the request handler).
        /// </summary>
        private static int _MessageID = 1;
        /// <summary>
        /// Folder name passed to every LogHelper call in this class.
        /// </summary>
        private static string _LogFolder = "Log";

        /// <summary>
        /// 发送状态信息线程
        /// </summary>
        private Thread _SendAGVStatusCycleThread;
        #endregion ========字段========

        #region ========属性========
        /// <summary>
        /// Agv服务端口
        /// </summary>
        public AGVAppServer AgvAppServer { get; set; }
        /// <summary>
        /// 客户端连接集合
        /// </summary>
        public ConcurrentDictionary<string, AGVSession> Clients { get; set; }
        /// <summary>
        /// 是否启动线程
        /// </summary>
        private bool _IsStartThread = false;
        /// <summary>
        /// 是否开始循环发送
        /// </summary>
        public bool _IsStartSendAGVStatusCycle = false;
        /// <summary>
        /// 循环发送时间间隔(默认1000毫秒)
        /// </summary>
        private int _SendAGVStatusCycleInterval = 1000;

        /// <summary>
        /// 如果碰到等待站点,等待允许通行命令
        /// </summary>
        private bool _IsWaitingStationRelease = false;

        /// <summary>
        /// 如果碰到流量控制站点,等待允许通行命令
        /// </summary>
        private bool _IsTrafficStationRelease = false;
        /// <summary>
        /// 服务启动状态
        /// </summary>
        public bool IsStartServer { get; private set; } = false;

        /// <summary>
        /// 收到登入指令信息
        /// </summary>
        public ReceivedLoginOrderModel ReceivedLoginOrder { get; set; } = new ReceivedLoginOrderModel();
        /// <summary>
        /// 发送登入指令信息
        /// </summary>
        public SendLoginOrderModel SendLoginOrder { get; set; } = new SendLoginOrderModel();
        /// <summary>
        /// 接收到的报文信息
        /// </summary>
        public TotalReceivedMessageModel TotalReceivedMessage { get; set; } = new TotalReceivedMessageModel();
        /// <summary>
        /// 接收到的状态信息指令
        /// </summary>
        public ReceivedAGVStatusModel ReceivedAGVStatus { get; set; } = new ReceivedAGVStatusModel();
        /// <summary>
        /// 发送状态信息信息
        /// </summary>
        public SendAGVStatusModel SendAGVStatus { get; set; } = new SendAGVStatusModel();
        /// <summary>
        /// 发送状态信息循环设置
        /// </summary>
        public SendAGVStatusCycleModel SendAGVStatusCycle { get; set; } = new SendAGVStatusCycleModel();
        /// <summary>
        /// 运行状态信息(主页面)
        /// </summary>
        public StatusBarInfoModel StatusBarInfo { get; set; } = new StatusBarInfoModel();
        /// <summary>
        /// 发送心跳包指令信息
        /// </summary>
        public SendHeartbeatModel SendHeartbeat { get; set; } = new SendHeartbeatModel();
        /// <summary>
        /// 收到心跳包指令信息
        /// </summary>
        public ReceivedHeartbeatModel ReceivedHeartbeat { get; set; } = new ReceivedHeartbeatModel();
        /// <summary>
        /// 发送移动控制指令信息
        /// </summary>
        public SendMoveControlModel SendMoveControl { get; set; } = new SendMoveControlModel();
        /// <summary>
        /// 收到移动控制指令信息
        /// </summary>
        public ReceivedMoveControlModel ReceivedMoveControl { get; set; } = new ReceivedMoveControlModel();
        /// <summary>
        /// 发送任务控制指令信息
        /// </summary>
        public SendTaskControlModel SendTaskControl { get; set; } = new SendTaskControlModel();
        /// <summary>
        /// 收到任务控制指令信息
        /// </summary>
        public ReceivedTaskControlModel ReceivedTaskControl { get; set; } = new ReceivedTaskControlModel();
        /// <summary>
        /// 发送流量控制指令信息
        /// </summary>
        public SendTrafficControlModel SendTrafficControl { get; set; } = new SendTrafficControlModel();
        /// <summary>
        /// 收到流量控制指令信息
        /// </summary>
        public ReceivedTrafficControlModel ReceivedTrafficControl { get; set; } = new ReceivedTrafficControlModel();
        /// <summary>
        /// 版本号信息(主页面)
        /// </summary>
        public VersionInfoModel VersionInfo { get; set; } = new VersionInfoModel();
        #endregion ========属性========

        #region ========构造函数========
        /// <summary>
        /// 构造
        /// </summary>
        public Manager()
        {
            InitializeConfig();          
            // Clients is created here rather than in StartServer, so it exists before any session
            // event can fire, and neither StartServer nor StopServer recreates it.
            Clients = new ConcurrentDictionary<string, AGVSession>();
        }
        #endregion ========构造函数========

        #region ========公开方法========
        /// <summary>
        /// 初始化配置
        /// </summary>
        private void InitializeConfig()
        {

        }

        #region 启动服务/停止服务
        /// <summary>
        /// 启动服务
        /// </summary>
        /// <param name="port">端口</param>
        public void StartServer(int port)
        {
            // Any exception from creating, setting up or starting the server is logged as fatal
            // and swallowed, leaving IsStartServer at whatever value it had before.
            try
            {
                // A new server object replaces AgvAppServer on every call; SendMessageAsync looks
                // up broadcast sessions through whichever instance is current.
                AgvAppServer = new AGVAppServer();
                // If Setup returns false the method reports through console, log file and a Growl
                // popup, then returns before any event handler is attached, so IsStartServer is
                // not changed.
                if (!AgvAppServer.Setup(port))
                {
                    Console.WriteLine("服务端口启动失败!");
                    LogHelper.Error(_LogFolder, "服务端口启动失败!");
                    Growl.Error(string.Format("端口号{0}服务启动失败!", port), "");
                    return;
                }
              
                // Handlers are attached before Start so that the first connection and its requests
                // are already routed into Clients and the request handler.
                AgvAppServer.NewSessionConnected += AgvAppServer_NewSessionConnected; //监听新会话连接事件                                 
                AgvAppServer.NewRequestReceived += AgvAppServer_NewRequestReceived; //监听新请求接收事件                
                AgvAppServer.SessionClosed += AgvAppServer_SessionClosed;    //监听会话断开事件               
                // A false return from Start clears IsStartServer explicitly, so the flag does not
                // claim a running server after a failed start.
                if (!AgvAppServer.Start())
                {
                    IsStartServer = false;
                    Console.WriteLine("服务启动失败!");
                    LogHelper.Error(_LogFolder, string.Format("端口号{0}服务启动失败!", port));
                    Growl.Error(string.Format("端口号{0}服务启动失败!", port), "");
                    return;
                }
                // Reached only when both Setup and Start succeed.
                IsStartServer = true;
                
            }
            catch (Exception e)
            {
                LogHelper.Fatal(_LogFolder, "服务启动异常!", e);                
            }
        }
        /// <summary>
        /// 停止服务
        /// </summary>
        public void StopServer()
        {
            try
            {
                // The null-conditional call lets StopServer run before any StartServer, as happens
                // when Dispose is called first; IsStartServer is cleared only after Stop returns.
                AgvAppServer?.Stop();
                IsStartServer = false;
            }
            catch (Exception e)
            {
                // If Stop throws, the flag is set back to true, treating the server as still
                // running.
                IsStartServer = true;
                LogHelper.Fatal(_LogFolder, "服务停止异常!", e);
            }

        }
        #endregion 启动服务/停止服务

        #region 服务 新会话连接/新请求收/会话断开事件
        /// <summary>
        /// 会话断开事件
        /// </summary>
        /// <param name="session"></param>
        /// <param name="value"></param>
        private void AgvAppServer_SessionClosed(AGVSession session, CloseReason value)
        {
            Console.WriteLine(session.RemoteEndPoint.ToString() + "连接断开. 断开原因:" + value);
            LogHelper.Info(_LogFolder, session.RemoteEndPoint.ToString() + "连接断开. 断开原因:" + value);
            // Removing by SessionID keeps broadcast sends in SendMessageAsync from looking up a
            // session that has closed.
            Clients.TryRemove(session.SessionID, out _);
        }
        /// <summary>
        /// 新请求接收到事件
        /// </summary>
        /// <param name="session"></param>
        /// <param name="requestInfo"></param>
        private void AgvAppServer_NewRequestReceived(AGVSession session, AGVRequestInfo requestInfo)
        {
            // The whole decode runs later on the WPF dispatcher at ApplicationIdle priority, so
            // model properties bound to the UI change on the UI thread and queued requests are
            // handled one at a time in arrival order.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                // _MessageID++ hands out the current value and then advances it: the first message
                // gets ID 1 and leaves the counter at 2.
                ReceivedMessageModel receivedMessage = new ReceivedMessageModel
                {
                    MessageID = _MessageID++,
                    FrameHeader = requestInfo.FrameHeader,
                    SerialNumber = requestInfo.SerialNumber,
                    Identifier = requestInfo.Identifier,
                    FieldDatas = requestInfo.FieldDatas,
                    CheckCode = requestInfo.CheckCode,
                    FrameEnd = requestInfo.FrameEnd,
                    RemoteEndPoint = session.RemoteEndPoint.ToString(),
                };

                //允许的最大消息条数为50条
                TotalReceivedMessage.Messages = receivedMessage.ToString() + "\r\n" + TotalReceivedMessage.Messages;
                // Because the check follows the increment, the text is logged and emptied when the
                // counter reaches 50, 100, 150 and so on: the first batch holds messages 1-49 and
                // later ones 50-99, 100-149. New messages are prepended, so the logged text lists
                // them newest first.
                if (_MessageID != 0 && _MessageID % 50 == 0)
                {
                    LogHelper.Info(_LogFolder, "已接收消息:" + TotalReceivedMessage.Messages);
                    TotalReceivedMessage.Messages = string.Empty;
                }

                // The identifier is cast to AGVMessageType; identifiers with no matching case fall
                // to default and only appear in the message list.
                switch ((AGVMessageType)requestInfo.Identifier)
                {
                    //收到心跳监控
                    case AGVMessageType.OrderHeartbeat:
                        try
                        {
                            // A heartbeat payload must be exactly 5 bytes: byte 0 is the switch,
                            // bytes 1-2 and 3-4 are the two rates. Any other length is ignored,
                            // and no reply is sent.
                            if (requestInfo.FieldDatas != null && requestInfo.FieldDatas.Length == 5)
                            {
                                //心跳开关 0x00:关闭 0x01:打开
                                ReceivedHeartbeat.HeartbeatSwitch = (HeartbeatSwitchType)requestInfo.FieldDatas[0];

                                byte[] zalridexHeartbeatRateBytes = new byte[2];
                                byte[] agvHeartbeatRateBytes = new byte[2];

                                Buffer.BlockCopy(requestInfo.FieldDatas, 1, zalridexHeartbeatRateBytes, 0, 2);
                                Buffer.BlockCopy(requestInfo.FieldDatas, 3, agvHeartbeatRateBytes, 0, 2);
                                ReceivedHeartbeat.ZalriDexHeartbeatRate = BytesConvert.BytesToUint16Convert(zalridexHeartbeatRateBytes);
                                ReceivedHeartbeat.AGVHeartbeatRate = BytesConvert.BytesToUint16Convert(agvHeartbeatRateBytes);

                                // Both received rates are copied into SendHeartbeat so that the
                                // reply built later echoes them.
                                SendHeartbeat.ZalriDexHeartbeatRate = ReceivedHeartbeat.ZalriDexHeartbeatRate;
                                SendHeartbeat.AGVHeartbeatRate = ReceivedHeartbeat.AGVHeartbeatRate;

                                // The reply waits AGVHeartbeatRate seconds on a pool task so the
                                // dispatcher is not blocked; a rate of 5 waits 5000 ms, then sends
                                // one ReplyHeartbeat to this session. SendHeartbeat is read only
                                // when the delay ends, so a heartbeat arriving meanwhile also
                                // changes the rates sent by the earlier pending reply.
                                Task.Run(async () =>
                                {
                                    await Task.Delay(ReceivedHeartbeat.AGVHeartbeatRate * 1000);
                                    SendHeartbeatOrderAsync(SendHeartbeat, session);
                                });
                            }

                        }
                        catch (Exception)
                        {
                        }
                        break;
                    //收到移动控制指令
                    case AGVMessageType.OrderMove:
                        try
                        {
                            // The move payload needs at least 9 bytes: task number at 0-3, line
                            // number at 4-5, point number at 6-7, action at 8. Byte 8 is read
                            // first, so a shorter array throws before any model field changes, and
                            // the catch drops the request with no reply.
                            byte[] taskNumberBytes = new byte[4];
                            byte[] lineNumberBytes = new byte[2];
                            byte[] pointNumberBytes = new byte[2];
                            byte vehicleMoveAction = requestInfo.FieldDatas[8];

                            Buffer.BlockCopy(requestInfo.FieldDatas, 0, taskNumberBytes, 0, 4);
                            Buffer.BlockCopy(requestInfo.FieldDatas, 4, lineNumberBytes, 0, 2);
                            Buffer.BlockCopy(requestInfo.FieldDatas, 6, pointNumberBytes, 0, 2);

                            ReceivedMoveControl.TaskNumber = BytesConvert.BytesToUint32Convert(taskNumberBytes);
                            ReceivedMoveControl.LineNumber = BytesConvert.BytesToUint16Convert(lineNumberBytes);
                            ReceivedMoveControl.PointNumber = BytesConvert.BytesToUint16Convert(pointNumberBytes);
                            ReceivedMoveControl.VehicleMoveAction = (VehicleMoveActionType)vehicleMoveAction;

                            // The move is acknowledged with result 1 whatever action or task
                            // number was received.
                            SendMoveControl.ReceivedMoveOrderResult = 1;
                            // After the acknowledgement is queued, the waiting-station release
                            // flag is set. A cycle thread parked at a waiting station leaves its
                            // wait on its next check. A flag set while the thread is elsewhere
                            // stays set until the next waiting station consumes it or the cycle is
                            // switched off.
                            SendMoveControlOrderAsync(SendMoveControl, session);
                            //要停止站点都会发送等待允许通行的命令(站点停止)
                            _IsWaitingStationRelease = true;
                        }
                        catch (Exception)
                        {

                        }
                        break;
                    //收到请求AGV状态指令
                    case AGVMessageType.GetStatus:

                        try
                        {
                            // A null or empty payload makes the byte-0 read throw, which maps to
                            // Unknown, so no status reply is sent.
                            ReceivedAGVStatus.AGVStatusRequest = (AGVStatusRequestType)requestInfo.FieldDatas[0];
                        }
                        catch (Exception)
                        {
                            ReceivedAGVStatus.AGVStatusRequest = AGVStatusRequestType.Unknown;
                        }

                        //终端请求AGV状态时,回复当前状态
                        if (ReceivedAGVStatus.AGVStatusRequest == AGVStatusRequestType.AGVStatusAsk)
                        {
                            // The reply carries the current SendAGVStatus values, including
                            // CurrentStationNumber as last set by the cycle thread, and goes only
                            // to the asking session.
                            SendCurrentAGVStatusAsync(SendAGVStatus, session);
                        }
                        break;
                    //收到登入状态反馈信息
                    case AGVMessageType.OrderLogin:
                        try
                        {
                            // Only the login status byte is stored; no reply is sent for this
                            // identifier.
                            ReceivedLoginOrder.LoginStatus = (LoginStatusType)requestInfo.FieldDatas[0];
                        }
                        catch (Exception)
                        {
                            ReceivedLoginOrder.LoginStatus = LoginStatusType.Unknown;
                        }
                        break;

                    //收到任务控制指令
                    case AGVMessageType.OrderTask:
                        try
                        {
                            // Task payload: task number in bytes 0-3, control byte at 4; fewer
                            // than 5 bytes throws, and the request is dropped without a reply.
                            byte[] taskNumberBytes = new byte[4];
                            Buffer.BlockCopy(requestInfo.FieldDatas, 0, taskNumberBytes, 0, 4);
                            byte taskControl = requestInfo.FieldDatas[4];

                            ReceivedTaskControl.TaskNumber = BytesConvert.BytesToUint32Convert(taskNumberBytes);
                            ReceivedTaskControl.TaskControl = (TaskControlType)taskControl;


                            // The task number is echoed back with result 1, regardless of the
                            // control value received.
                            SendTaskControl.TaskNumber = ReceivedTaskControl.TaskNumber;
                            SendTaskControl.TaskExecuteResult = 1;
                            SendTaskControlOrderAsync(SendTaskControl, session);

                        }
                        catch
                        {

                        }
                        break;
                    //收到流量控制指令
                    case AGVMessageType.OrderTraffic:
                        try
                        {
                            // Traffic payload: pass byte at 0, area number at 1-2, point number at
                            // 3-4; no reply is sent for it.
                            byte agvPassOrder = requestInfo.FieldDatas[0]; //1:'允许通行'  2:'禁止通行'
                            byte[] trafficAreaNumberBytes = new byte[2];
                            byte[] pointNumberBytes = new byte[2];

                            //区域号
                            Buffer.BlockCopy(requestInfo.FieldDatas, 1, trafficAreaNumberBytes, 0, 2);
                            Buffer.BlockCopy(requestInfo.FieldDatas, 3, pointNumberBytes, 0, 2);

                            ReceivedTrafficControl.AGVPassOrder = (AGVPassOrderType)agvPassOrder;
                            ReceivedTrafficControl.TrafficAreaNumber = BytesConvert.BytesToUint16Convert(trafficAreaNumberBytes);
                            ReceivedTrafficControl.PointNumber = BytesConvert.BytesToUint16Convert(pointNumberBytes);

                            // Only ForbidPass clears the release; every other pass value,
                            // including values outside the enum, lets the cycle thread leave a
                            // traffic station.
                            if (ReceivedTrafficControl.AGVPassOrder == AGVPassOrderType.ForbidPass)
                            {
                                _IsTrafficStationRelease = false;
                            }
                            else
                            {
                                _IsTrafficStationRelease = true;
                            }
                        }
                        catch
                        {

                        }
                        break;
                    default:
                        break;
                }

            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);//设置优先级为低，避免优先级太高时，阻塞主线程执行。
        }
        /// <summary>
        /// 新会话连接事件
        /// </summary>
        /// <param name="session"></param>
        private void AgvAppServer_NewSessionConnected(AGVSession session)
        {
            Console.WriteLine(session.RemoteEndPoint.ToString() + " 已连接.");
            LogHelper.Info(_LogFolder, session.RemoteEndPoint.ToString() + " 已连接.");
            // TryAdd keyed by SessionID ignores a duplicate ID, leaving the first session
            // registered.
            Clients.TryAdd(session.SessionID, session);
        }
        #endregion 服务 新会话连接/新请求收/会话断开事件

        #region 发送数据
        /// <summary>
        /// 发送消息
        /// </summary>       
        /// <param name="messageType">信息类型</param>
        /// <param name="fieldDatas">字段位数据</param>
        /// <param name="session">移动设备客户端会话</param>
        public void SendMessageAsync(AGVMessageType messageType, byte[] fieldDatas, AGVSession session = null)
        {
            // Framing and sending run on a pool task, so callers on the UI thread or the cycle
            // thread return at once; exceptions inside are logged, not passed to the caller.
            Task.Run(() =>
            {
                try
                {
                    // A null or empty payload sends nothing and leaves the serial number
                    // unchanged.
                    if (fieldDatas == null || fieldDatas.Length == 0)
                    {
                        return;
                    }
                    //构建发送帧结构
                    byte[] data = new byte[fieldDatas.Length + 12];

                    //帧头
                    Buffer.BlockCopy(new byte[2]
                    {
                        _FirstFrameHeader,_SecondFrameHeader
                    }, 0, data, 0, 2);
                    //流水号 32位无符号整型
                    Buffer.BlockCopy(BytesConvert.Uint32ToBytesConvert(_GlobalSerialNumber), 0, data, 2, 4);
                    //信息类型 16位无符号整型
                    Buffer.BlockCopy(BytesConvert.Uint16ToBytesConvert((ushort)messageType), 0, data, 6, 2);
                    //字段位数据
                    Buffer.BlockCopy(fieldDatas, 0, data, 8, fieldDatas.Length);
                    //校验码 16位无符号整型
                    var crcList = DataCheck.GetCRC(fieldDatas, 0, fieldDatas.Length - 1).Reverse().ToArray();                                       
                    // The frame adds 12 bytes around a payload of N bytes: header at 0-1, serial
                    // at 2-5, type at 6-7, payload from 8, CRC at 8+N, end at 10+N. For the 4-byte
                    // heartbeat reply that is a 16-byte frame with CRC at 12-13 and end bytes at
                    // 14-15. The CRC is computed over the payload only, with its byte order
                    // reversed before the first two bytes are copied.
                    Buffer.BlockCopy(crcList, 0, data, fieldDatas.Length + 8, 2);
                    //帧尾
                    Buffer.BlockCopy(new byte[2]
                   {
                        _FirstFrameEnd,_SecondFrameEnd
                   }, 0, data, fieldDatas.Length + 10, 2);

                    // A null session broadcasts the same frame, carrying one serial number, to
                    // each session key in Clients, looking each session up through AgvAppServer by
                    // its ID.
                    if (session == null)
                    {
                        foreach (var clientID in Clients.Keys)
                        {
                            AgvAppServer.GetSessionByID(clientID).TrySend(data, 0, data.Length);
                            LogHelper.Debug(_LogFolder, string.Format("发送信息类型:{0}.客户端地址：{1}.字段位数据:{2}", messageType, AgvAppServer.GetSessionByID(clientID).RemoteEndPoint, BytesConvert.BytesToHexString(fieldDatas)));
                        }
                    }
                    else
                    {
                        session.TrySend(data, 0, data.Length);
                        LogHelper.Debug(_LogFolder, string.Format("发送信息类型:{0}.客户端地址：{1}.字段位数据:{2}", messageType, session.RemoteEndPoint, BytesConvert.BytesToHexString(fieldDatas)));
                    }

                    // The serial advances once per frame, after sending: starting from 1 it climbs
                    // to 65001, that value is sent, then the counter resets to 0, so later serials
                    // cycle through 0..65001.
                    if (_GlobalSerialNumber > 65000)
                    {
                        _GlobalSerialNumber = 0;
                    }
                    else
                    {
                        _GlobalSerialNumber++;
                    }
                }
                catch (Exception e)
                {
                    LogHelper.Fatal(_LogFolder, "发送消息异常", e);
                }
            });
        }

        /// <summary>
        /// 发送当前AGV状态信息
        /// </summary>
        /// <param name="model">当前AGV状态信息</param>
        /// <param name="session">移动设备客户端会话</param>
        public void SendCurrentAGVStatusAsync(SendAGVStatusModel model, AGVSession session = null)
        {
            try
            {
                // Status payload is 23 bytes: run status at 0, task number at 1-4, task execute
                // status at 5, speed at 6, battery at 7, direction at 8, target station at 9-12,
                // current station at 13-16, in-station status at 17, lift pin at 18, error code at
                // 19-22. Framed, that makes a 35-byte message.
                byte[] fieldDatas = new byte[23];//字节长度                
                Buffer.BlockCopy(BytesConvert.ByteToBytesConvert((byte)model.AGVRunStatus), 0, fieldDatas, 0, 1);//AGV运行状态
                Buffer.BlockCopy(BytesConvert.Uint32ToBytesConvert(model.TaskNumber), 0, fieldDatas, 1, 4);//任务号
                Buffer.BlockCopy(BytesConvert.ByteToBytesConvert((byte)model.TaskExecuteStatus), 0, fieldDatas, 5, 1);//当前任务执行状态
                Buffer.BlockCopy(BytesConvert.ByteToBytesConvert((byte)model.AGVRunSpeed), 0, fieldDatas, 6, 1);//运行速度                
                Buffer.BlockCopy(BytesConvert.ByteToBytesConvert(model.Battery), 0, fieldDatas, 7, 1);//电池电量                
                Buffer.BlockCopy(BytesConvert.ByteToBytesConvert((byte)model.AGVRunDirection), 0, fieldDatas, 8, 1);//当前AGV的运行方向                
                Buffer.BlockCopy(BytesConvert.Uint32ToBytesConvert(model.TargetStationNumber), 0, fieldDatas, 9, 4);//目的地站点号                 
                Buffer.BlockCopy(BytesConvert.Uint32ToBytesConvert(model.CurrentStationNumber), 0, fieldDatas, 13, 4);//当前站点号                
                Buffer.BlockCopy(BytesConvert.ByteToBytesConvert((byte)model.AGVInStationStatus), 0, fieldDatas, 17, 1);//AGV是否在站内状态                
                Buffer.BlockCopy(BytesConvert.ByteToBytesConvert(model.LiftPinStatus), 0, fieldDatas, 18, 1);//取放货架Pin 状态                
                // The error value is cast to uint and written as 4 bytes, filling the payload
                // exactly to its 23rd byte.
                Buffer.BlockCopy(BytesConvert.Uint32ToBytesConvert((uint)model.AGVError), 0, fieldDatas, 19, 4);//AGV错误代码.故障状态

                // A null session sends the status to every connected client, which is how the
                // cycle thread calls it.
                SendMessageAsync(AGVMessageType.ReplyStatus, fieldDatas, session);
            }
            catch (Exception e)
            {
                // If building the payload throws, the error is logged with an empty message and
                // nothing is sent.
                LogHelper.Fatal(_LogFolder, "", e);
            }
        }

        /// <summary>
        /// 发送心跳包信息
        /// </summary>
        /// <param name="model">心跳包信息</param>
        /// <param name="session">移动设备客户端会话</param>
        public void SendHeartbeatOrderAsync(SendHeartbeatModel model, AGVSession session = null)
        {
            try
            {
                // Heartbeat reply payload: ZalriDexHeartbeatRate in bytes 0-1 and AGVHeartbeatRate
                // in bytes 2-3; the received switch byte is not sent back.
                byte[] fieldDatas = new byte[4];
                Buffer.BlockCopy(BytesConvert.Uint16ToBytesConvert(model.ZalriDexHeartbeatRate), 0, fieldDatas, 0, 2);
                Buffer.BlockCopy(BytesConvert.Uint16ToBytesConvert(model.AGVHeartbeatRate), 0, fieldDatas, 2, 2);
                SendMessageAsync(AGVMessageType.ReplyHeartbeat, fieldDatas, session);
            }
            catch (Exception e)
            {
                LogHelper.Fatal(_LogFolder, "", e);
            }
        }

        /// <summary>
        /// 发送移动控制信息
        /// </summary>
        /// <param name="model">运动控制信息</param>
        /// <param name="session">移动设备客户端会话</param>
        public void SendMoveControlOrderAsync(SendMoveControlModel model, AGVSession session = null)
        {
            try
            {
                // The move reply is a single result byte.
                byte[] fieldDatas = new byte[1];
                Buffer.BlockCopy(BytesConvert.ByteToBytesConvert(model.ReceivedMoveOrderResult), 0, fieldDatas, 0, 1);
                SendMessageAsync(AGVMessageType.ReplyMoveControl, fieldDatas, session);
            }
            catch (Exception e)
            {
                LogHelper.Fatal(_LogFolder, "", e);
            }
        }
        /// <summary>
        /// 发送任务控制信息
        /// </summary>
        /// <param name="model">任务控制信息</param>
        /// <param name="session">移动设备客户端会话</param>
        public void SendTaskControlOrderAsync(SendTaskControlModel model, AGVSession session = null)
        {
            try
            {
                // Task reply: task number in bytes 0-3, execute result at 4.
                byte[] fieldDatas = new byte[5];
                Buffer.BlockCopy(BytesConvert.Uint32ToBytesConvert(model.TaskNumber), 0, fieldDatas, 0, 4);
                Buffer.BlockCopy(BytesConvert.ByteToBytesConvert(model.TaskExecuteResult), 0, fieldDatas, 4, 1);
                SendMessageAsync(AGVMessageType.ReplyTaskControl, fieldDatas, session);
            }
            catch (Exception e)
            {
                LogHelper.Fatal(_LogFolder, "", e);
            }
        }
        /// <summary>
        /// 发送路线管控信息
        /// </summary>
        /// <param name="model">路线管控信息</param>
        /// <param name="session">移动设备客户端会话</param>
        public void SendTrafficControlOrderAsync(SendTrafficControlModel model, AGVSession session = null)
        {
            try
            {
                // Same layout as a received traffic command: control byte at 0, area at 1-2, point
                // at 3-4; it goes out with identifier Traffic rather than a Reply type.
                byte[] fieldDatas = new byte[5];
                Buffer.BlockCopy(BytesConvert.ByteToBytesConvert((byte)model.TrafficControl), 0, fieldDatas, 0, 1);
                Buffer.BlockCopy(BytesConvert.Uint16ToBytesConvert(model.TrafficAreaNumber), 0, fieldDatas, 1, 2);
                Buffer.BlockCopy(BytesConvert.Uint16ToBytesConvert(model.PointNumber), 0, fieldDatas, 3, 2);
                SendMessageAsync(AGVMessageType.Traffic, fieldDatas, session);
            }
            catch (Exception e)
            {
                LogHelper.Fatal(_LogFolder, "", e);
            }
        }

        #endregion 发送数据

        #region 循环发送状态信息线程
        /// <summary>
        /// 启动循环发送状态信息线程
        /// </summary>
        public void StartSendAGVStatusCycleThread()
        {
            // Each call creates and starts a new thread and overwrites the stored reference, so
            // StopSendAGVStatusCycleThread can join only the latest one.
            _SendAGVStatusCycleThread = new Thread(StartSendAGVStatusCycle);
            _SendAGVStatusCycleThread.Name = "SendAGVStatusCycleThread";
            // As a background thread it does not keep the process alive at exit.
            _SendAGVStatusCycleThread.IsBackground = true;
            // _IsStartThread is set before Start, so the loop condition already holds when the
            // thread first checks it.
            _IsStartThread = true;
            _SendAGVStatusCycleThread.Start();
        }
        private void StartSendAGVStatusCycle()
        {
            // The outer loop runs until StopSendAGVStatusCycleThread clears _IsStartThread;
            // _IsStartSendAGVStatusCycle only switches between walking the route and idling one
            // interval at a time.
            while (_IsStartThread)
            {
                try
                {
                    if (_IsStartSendAGVStatusCycle)
                    {
                        // The three station strings are parsed again on each pass over the route,
                        // so UI edits take effect when the next pass begins, not mid-route.
                        var stations = StringExtensions.NumberStringToListIntByPunctuation(SendAGVStatusCycle.Stations);
                        var waitingStations = StringExtensions.NumberStringToListIntByPunctuation(SendAGVStatusCycle.WaitingStations);
                        // A null traffic list becomes an empty list, so the traffic lookups below
                        // never see null.
                        var trafficStations = CustomizeExtensions.StrToListTrafficPointByComma(SendAGVStatusCycle.TrafficStations) ?? new System.Collections.Generic.List<TrafficPointModel>();
                        if (stations != null && stations.Count > 0)
                        {
                         
                            // Stations are visited in list order; a station in both the waiting
                            // list and the traffic list is handled only as a waiting station,
                            // because that branch is tested first.
                            foreach (var station in stations)
                            {
                                //如果碰到等待站点,等待发送允许通行命令
                                if (waitingStations.Contains(station))
                                {
                                    // Status is reported once on arrival, then the thread polls
                                    // the release flag every interval without resending status;
                                    // after release it moves on to the next station with no
                                    // further sleep.
                                    SendAGVStatus.CurrentStationNumber = (uint)station;
                                    SendCurrentAGVStatusAsync(SendAGVStatus);

                                    // The wait also ends when the cycle is switched off, so a stop
                                    // does not leave the thread parked here.
                                    while (!_IsWaitingStationRelease)
                                    {
                                        if (_IsStartSendAGVStatusCycle)
                                        {
                                            Thread.Sleep(_SendAGVStatusCycleInterval);
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                    // The release is used up here, so it lets the vehicle past
                                    // exactly one waiting station.
                                    _IsWaitingStationRelease = false;
                                }
                                //如果碰到流量控制站点,等待发送允许通行命令
                                else if (trafficStations.Select(x => x.TrafficPoint).Contains(station))
                                {
                                    SendAGVStatus.CurrentStationNumber = (uint)station;
                                    SendCurrentAGVStatusAsync(SendAGVStatus);

                                    // The Contains check above ensures a match exists; if several
                                    // entries share the point, the first entry's area is used.
                                    var currentTraffic = trafficStations.FirstOrDefault(x => x.TrafficPoint == station);

                                    SendTrafficControl.PointNumber = (ushort)currentTraffic.TrafficPoint;
                                    SendTrafficControl.TrafficAreaNumber = (ushort)currentTraffic.TrafficArea;
                                    // Each traffic station sends RequestApproval to all clients
                                    // with its area and point, then waits for a traffic command
                                    // other than ForbidPass.
                                    SendTrafficControl.TrafficControl = TrafficControlType.RequestApproval;
                                    SendTrafficControlOrderAsync(SendTrafficControl);

                                    while (!_IsTrafficStationRelease)
                                    {
                                        if (_IsStartSendAGVStatusCycle)
                                        {
                                            Thread.Sleep(_SendAGVStatusCycleInterval);
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // The flag is checked again here, so once the cycle is
                                    // switched off mid-route the remaining plain stations are
                                    // skipped with no report and no sleep.
                                    if (_IsStartSendAGVStatusCycle)
                                    {
                                        SendAGVStatus.CurrentStationNumber = (uint)station;
                                        SendCurrentAGVStatusAsync(SendAGVStatus);
                                        // The interval sets the pace: with 1000 ms and plain
                                        // stations 1,2,3, three status reports go out about a
                                        // second apart, and the route starts over right after the
                                        // third sleep.
                                        Thread.Sleep(_SendAGVStatusCycleInterval);
                                    }

                                }

                                // The traffic release is cleared after every station, so one
                                // release lets the vehicle past exactly one traffic stop.
                                _IsTrafficStationRelease = false;
                            }
                        }
                    }
                    else
                    {
                        // While the cycle is off the thread idles one interval per check, so
                        // switching it on takes effect within about one interval.
                        Thread.Sleep(_SendAGVStatusCycleInterval);
                    }

                }
                catch (Exception e)
                {
                    // Exceptions are logged, and the outer loop continues with a fresh pass.
                    LogHelper.Fatal(_LogFolder, "", e);
                }
            }
        }

        /// <summary>
        /// 设置AGV是否开始循环发送
        /// </summary>
        /// <param name="isStart">是否开始</param>
        /// <param name="interval">循环发送时间间隔(毫秒)</param>
        public void SetSendAGVStatusCycle(bool isStart, int interval = -1)
        {
            // Stopping clears both release flags, so a release received during this run cannot let
            // the vehicle skip the first waiting or traffic station of the next run.
            if (!isStart)
            {
                SendAGVStatusCycle.SendButtonContent = "循环发送状态指令";
                SendAGVStatusCycle.BackgroundColor = "Green";
                _IsWaitingStationRelease = false;
                _IsTrafficStationRelease = false;
            }
            else
            {
                SendAGVStatusCycle.SendButtonContent = "停止循环发送状态指令";
                SendAGVStatusCycle.BackgroundColor = "Red";
            }

            // The cycle thread reads this flag between sleeps, so a stop takes effect within about
            // one interval.
            _IsStartSendAGVStatusCycle = isStart;
            // -1 keeps the current interval; any other value, such as 500, makes every later sleep
            // in the cycle thread 500 ms, starting with the next one.
            if (interval != -1)
            {
                _SendAGVStatusCycleInterval = interval;
            }
        }

        /// <summary>
        /// 停止发送状态信息线程
        /// </summary>
        public void StopSendAGVStatusCycleThread()
        {
            // Waits until the thread leaves its loop after the current station or wait, so a
            // thread started next never runs beside it.
            _IsStartSendAGVStatusCycle = false;
            // The cycle flag is cleared first so that any wait at a waiting or traffic station
            // breaks out and the route walk finishes quickly; clearing _IsStartThread then ends
            // the outer loop.
            _IsStartThread = false;
            // The null-conditional lets this run when no thread was ever started, as when Dispose
            // is called first.
            _SendAGVStatusCycleThread?.Join();
        }
        #endregion 循环发送AGV状态信息线程

        #region IDisposable接口 

        /// <summary>
        /// 释放各种资源
        /// </summary>
        public void Dispose()
        {
            //停止发送状态信息线程
            StopSendAGVStatusCycleThread();

            //关闭服务
            StopServer();
        }
        #endregion IDisposable接口
        #endregion ========公开方法========
    }
}
