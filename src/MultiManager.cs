/*
 * Runs one AGV socket server for each port listed in MultiServerInfo.ServerPorts, keeps a table of
 * connected sessions per server, and broadcasts framed messages to all of them. StartAllServer
 * creates and starts the servers. Each server's connect and close events add sessions to
 * ServerClients and remove them. SendMessageAsync builds a frame on a worker task and sends it to
 * each tracked session. A background thread loops until stopped. While
 * IsStartSendMultiAGVStatusCycle is set, it sends one status frame per configured station in turn,
 * taking the other status values from App.MainManager.
 */
using Common.Helper;
using HandyControl.Controls;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace AGVSimulationTool
{
    public class MultiManager : IDisposable
    {
        /// <summary>
        /// The counter is static, so every MultiManager instance shares it. It fills bytes 2-5 of
        /// each frame and wraps to 0 after a value above 65000 has been sent (see
        /// SendMessageAsync).
        /// </summary>
        protected static uint _GlobalSerialNumber = 0;//所有消息的全局计数
        /// <summary>
        /// The frame marks are read from configuration once, under the same keys AGVReceiveFilter
        /// uses, so outgoing frames carry the marks incoming frames are split on.
        /// </summary>
        private static byte _FirstFrameHeader = AppConfigHelper.GetConfigByte("FirstFrameHeader");//帧头第一帧
        private static byte _SecondFrameHeader = AppConfigHelper.GetConfigByte("SecondFrameHeader");//帧头第二帧
        private static byte _FirstFrameEnd = AppConfigHelper.GetConfigByte("FirstFrameEnd");//帧尾第一帧
        private static byte _SecondFrameEnd = AppConfigHelper.GetConfigByte("SecondFrameEnd");//帧尾第二帧
        protected static string _LogFolder = "Log";
        private Thread _SendMultiAGVStatusCycleThread;//发送多服务器AGV状态线程
        /// <summary>
        /// Keeps the loop in StartSendMultiAGVStatusCycle running. It is set just before the thread
        /// starts and cleared by StopSendMultiAGVStatusCycleThread.
        /// </summary>
        private bool _IsStartThread = false;
        /// <summary>
        /// Milliseconds slept after each station's frame and on each idle pass of the loop.
        /// SetSendMultiAGVStatusCycle can change it.
        /// </summary>
        private int _SendMultiAGVStatusCycleInterval = 1000;

        /// <summary>
        /// AGV通讯服务线程字典,key为ServiceName,Value为服务
        /// </summary>
        public ConcurrentDictionary<string, AGVAppServer> AgvAppServers { get; }
        /// <summary>
        /// 连接字典,key为服务名称
        /// </summary>
        public ConcurrentDictionary<string, ConcurrentDictionary<string, AGVSession>> ServerClients { get; }
        /// <summary>
        /// 是否开启发送多服务器AGV状态循环
        /// </summary>
        public bool IsStartSendMultiAGVStatusCycle { get; private set; } = false;
        /// <summary>
        /// 是否开启多个服务器
        /// </summary>
        public bool IsStartMultiServer { get; set; } = false;
        /// <summary>
        /// 多服务器相关信息
        /// </summary>
        public Model.MultiServerInfoModel MultiServerInfo { get; set; } = new Model.MultiServerInfoModel();

        public MultiManager()
        {
            AgvAppServers = new ConcurrentDictionary<string, AGVAppServer>();
            ServerClients = new ConcurrentDictionary<string, ConcurrentDictionary<string, AGVSession>>();
        }

        /// <summary>
        /// 开启所有服务器
        /// </summary>
        public void StartAllServer()
        {
            // The extension NumberStringToListIntByPunctuation parses the port list, and one
            // server is started per entry.
            List<int> servers = MultiServerInfo.ServerPorts.NumberStringToListIntByPunctuation();
            foreach (var port in servers)
            {
                StartSingleServer(port);
            }
            // This flag is set after the loop whatever each StartSingleServer call did, because
            // failures there are only logged and are not reported back here.
            IsStartMultiServer = true;

        }

        /// <summary>
        /// 开启单个服务
        /// </summary>
        /// <param name="port"></param>
        private void StartSingleServer(int port)
        {
            try
            {
                AGVAppServer agvAppServer = new AGVAppServer();
                // If setup fails on this port, the server object is dropped and recorded in
                // neither dictionary.
                if (!agvAppServer.Setup(port)) //Setup with listening port
                {
                    Console.WriteLine("服务端口启动失败!");
                    LogHelper.Error(_LogFolder, "服务端口启动失败!");
                    Growl.Error($"端口号{port}服务启动失败!", "");
                    return;
                }
                // The handlers are attached before Start, so connections that arrive right after
                // the server starts still raise them.
                agvAppServer.NewSessionConnected += AgvAppServer_NewSessionConnected;
                agvAppServer.NewRequestReceived += AgvAppServer_NewRequestReceived;
                agvAppServer.SessionClosed += AgvAppServer_SessionClosed;
                ServerClients.TryAdd(agvAppServer.Name, new ConcurrentDictionary<string, AGVSession>());
                if (!agvAppServer.Start())
                {
                    Console.WriteLine("服务启动失败!");
                    LogHelper.Error(_LogFolder, $"端口号{port}服务启动失败!");
                    Growl.Error($"端口号{port}服务启动失败!", "");
                    return;
                }
                // Both tables are keyed by the server name. The session handlers look the name up
                // in ServerClients, so its table is added before Start; the server is added only
                // once it has started.
                AgvAppServers.TryAdd(agvAppServer.Name, agvAppServer);
            }
            catch (Exception ex)
            {
                // Exceptions during setup or start are only logged. StartAllServer then goes on to
                // the next port.
                LogHelper.Fatal(_LogFolder, "服务启动异常!", ex);
            }
        }

        /// <summary>
        /// 异步发送消息
        /// </summary>
        /// <param name="messageType">消息类型</param>
        /// <param name="fieldDatas">消息段</param>
        public void SendMessageAsync(Model.AGVMessageType messageType, byte[] fieldDatas)
        {
            // The frame is built and sent on a thread-pool task, so the caller returns at once.
            // Any exception ends up in the catch below, not with the caller.
            Task.Run(() =>
            {
                try
                {
                    // Missing or empty data sends nothing and leaves the serial number unchanged.
                    if (fieldDatas == null || fieldDatas.Length == 0)
                    {
                        return;
                    }

                    //组装数据包
                    byte[] fixedFrame = new byte[fieldDatas.Length + 12];
                    // The layout matches what AGVReceiveFilter parses: header 0-1, serial 2-5,
                    // message type 6-7, data from 8, a 2-byte check at data length + 8 and the end
                    // marks at data length + 10. For the 23-byte status data the frame is 35
                    // bytes, with the check at 31 and the end marks at 33.
                    Buffer.BlockCopy(new byte[] { _FirstFrameHeader, _SecondFrameHeader }, 0, fixedFrame, 0, 2);
                    Buffer.BlockCopy(BytesConvert.Uint32ToBytesConvert(_GlobalSerialNumber), 0, fixedFrame, 2, 4);
                    Buffer.BlockCopy(BytesConvert.Uint16ToBytesConvert((ushort)messageType), 0, fixedFrame, 6, 2);
                    Buffer.BlockCopy(fieldDatas, 0, fixedFrame, 8, fieldDatas.Length);
                    // The check covers only the data segment, passed as 0 and fieldDatas.Length -
                    // 1. The header, serial and type bytes are not given to GetCRC.
                    var crc = DataCheck.GetCRC(fieldDatas, 0, fieldDatas.Length - 1);
                    // Reverse flips the byte order of GetCRC's result, and the next copy takes
                    // only the first two bytes.
                    byte[] reversedCrc = crc.Reverse().ToArray();//crc高低位转换
                    Buffer.BlockCopy(reversedCrc, 0, fixedFrame, fieldDatas.Length + 8, 2);
                    Buffer.BlockCopy(new byte[] { _FirstFrameEnd, _SecondFrameEnd }, 0, fixedFrame, fieldDatas.Length + 10, 2);

                    //发送数据包
                    foreach (var server in ServerClients.Values)
                    {
                        // The same frame goes to every session currently tracked under every
                        // server. TrySend's result is not checked, so a session that cannot take
                        // the frame does not stop the others.
                        foreach (var session in server.Values)
                        {
                            session.TrySend(fixedFrame, 0, fixedFrame.Length);
                        }
                    }
                    // The counter moves on only after the frame has been handed to the sessions.
                    // For example, 65000 becomes 65001; the next frame carries 65001, and the
                    // counter then resets to 0.
                    if (_GlobalSerialNumber > 65000)
                    {
                        _GlobalSerialNumber = 0;
                    }
                    else
                    {
                        _GlobalSerialNumber++;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Fatal(_LogFolder, "发送消息异常", ex);
                }

            });
        }

        /// <summary>
        /// 停止AGV通讯服务
        /// </summary>
        public void StopServer()
        {
            try
            {
                // Stops each started server. The server objects remain in AgvAppServers
                // afterwards.
                foreach (var server in AgvAppServers.Values)
                {
                    server.Stop();
                }
                IsStartMultiServer = false;
            }
            catch (Exception ex)
            {
                LogHelper.Fatal(_LogFolder, "服务停止异常!", ex);
            }

        }

        /// <summary>
        /// Removes the closed session from its server's table by SessionID, so later broadcasts
        /// skip it. The indexer relies on StartSingleServer having created the table under this
        /// server's name.
        /// </summary>
        private void AgvAppServer_SessionClosed(AGVSession session, SuperSocket.SocketBase.CloseReason value)
        {
            Console.WriteLine(session.RemoteEndPoint.ToString() + "连接断开. 断开原因:" + value);
            LogHelper.Info(_LogFolder, session.RemoteEndPoint.ToString() + "连接断开. 断开原因:" + value);
            ServerClients[session.AppServer.Name].TryRemove(session.SessionID, out _);
        }

        private void AgvAppServer_NewRequestReceived(AGVSession session, AGVRequestInfo requestInfo)
        {
        }

        /// <summary>
        /// Registers the session under its server's name, so SendMessageAsync includes it from the
        /// next broadcast on.
        /// </summary>
        private void AgvAppServer_NewSessionConnected(AGVSession session)
        {
            Console.WriteLine(session.RemoteEndPoint.ToString() + " 已连接.");
            LogHelper.Info(_LogFolder, session.RemoteEndPoint.ToString() + " 已连接.");
            ServerClients[session.AppServer.Name].TryAdd(session.SessionID, session);
        }

        /// <summary>
        /// 开启发送多服务器AGV状态线程
        /// </summary>
        public void StartSendMultiAGVStatusCycleThread()
        {
            // Each call creates a new thread. It is a background thread, so it does not keep the
            // process alive at exit.
            _SendMultiAGVStatusCycleThread = new Thread(StartSendMultiAGVStatusCycle);
            _SendMultiAGVStatusCycleThread.Name = "SendMultiAGVStatusCycleThread";
            _SendMultiAGVStatusCycleThread.IsBackground = true;
            _IsStartThread = true;
            _SendMultiAGVStatusCycleThread.Start();
        }

        /// <summary>
        /// 发送多服务器AGV状态
        /// </summary>
        private void StartSendMultiAGVStatusCycle()
        {
            // When sending is off, each pass only sleeps one interval, so switching sending on
            // takes effect within about one interval.
            while (_IsStartThread)
            {
                if (IsStartSendMultiAGVStatusCycle)
                {
                    // Stations is parsed again on each pass, so edits apply from the next round.
                    // An empty or missing list waits one interval and tries again.
                    List<int> stations = MultiServerInfo.Stations.NumberStringToListIntByPunctuation();
                    if (stations == null || stations.Count == 0)
                    {
                        Thread.Sleep(_SendMultiAGVStatusCycleInterval);
                        continue;
                    }
                    foreach (int station in stations)
                    {
                        // The flag is checked before each station, so switching sending off stops
                        // partway through the list instead of finishing it.
                        if (!IsStartSendMultiAGVStatusCycle)
                        {
                            break;
                        }
                        // The 23 data bytes are laid out as: run status 0, task number 1-4,
                        // execute status 5, speed 6, battery 7, direction 8, target station 9-12,
                        // current station 13-16, in-station flag 17, lift pin 18, error 19-22.
                        // Every field except the current station is read from
                        // App.MainManager.SendAGVStatus for each frame.
                        byte[] fieldData = new byte[23];
                        Buffer.BlockCopy(BytesConvert.ByteToBytesConvert((byte)App.MainManager.SendAGVStatus.AGVRunStatus), 0, fieldData, 0, 1);
                        Buffer.BlockCopy(BytesConvert.Uint32ToBytesConvert(App.MainManager.SendAGVStatus.TaskNumber), 0, fieldData, 1, 4);//工作号
                        Buffer.BlockCopy(BytesConvert.ByteToBytesConvert((byte)App.MainManager.SendAGVStatus.TaskExecuteStatus), 0, fieldData, 5, 1);
                        Buffer.BlockCopy(BytesConvert.ByteToBytesConvert((byte)App.MainManager.SendAGVStatus.AGVRunSpeed), 0, fieldData, 6, 1);//运行速度
                        Buffer.BlockCopy(BytesConvert.ByteToBytesConvert(App.MainManager.SendAGVStatus.Battery), 0, fieldData, 7, 1);//电池电压
                        Buffer.BlockCopy(BytesConvert.ByteToBytesConvert((byte)App.MainManager.SendAGVStatus.AGVRunDirection), 0, fieldData, 8, 1);//运行方向
                        Buffer.BlockCopy(BytesConvert.Uint32ToBytesConvert(App.MainManager.SendAGVStatus.TargetStationNumber), 0, fieldData, 9, 4);//目标站点
                        // The station from the configured list is written as the current station.
                        // With stations 1,2,3, successive frames report 1, 2, 3 and then start
                        // over.
                        Buffer.BlockCopy(BytesConvert.Uint32ToBytesConvert((uint)station), 0, fieldData, 13, 4);//当前站点
                        Buffer.BlockCopy(BytesConvert.ByteToBytesConvert((byte)App.MainManager.SendAGVStatus.AGVInStationStatus), 0, fieldData, 17, 1);//是否到达站点
                        Buffer.BlockCopy(BytesConvert.ByteToBytesConvert(App.MainManager.SendAGVStatus.LiftPinStatus), 0, fieldData, 18, 1);//顶升状态
                        Buffer.BlockCopy(BytesConvert.Uint32ToBytesConvert((uint)App.MainManager.SendAGVStatus.AGVError), 0, fieldData, 19, 4);//异常状态
                        // SendMessageAsync returns at once, so the sleep below sets the pacing.
                        // For example, 3 stations at 1000 ms give one frame per second and a full
                        // round in about 3 seconds.
                        SendMessageAsync(Model.AGVMessageType.ReplyStatus, fieldData);
                        Thread.Sleep(_SendMultiAGVStatusCycleInterval);
                    }
                }
                else
                {
                    Thread.Sleep(_SendMultiAGVStatusCycleInterval);
                }
            }
        }

        /// <summary>
        /// 设置循环发送AGV状态
        /// </summary>
        /// <param name="isStart">是否开启发送</param>
        /// <param name="interval">发送间隔</param>
        public void SetSendMultiAGVStatusCycle(bool isStart, int interval = -1)
        {
            // The button text and colour in MultiServerInfo follow the new state, but the loop
            // reads only IsStartSendMultiAGVStatusCycle.
            if (!isStart)
            {
                MultiServerInfo.SendButtonContent = "多服务器循环发送状态指令";
                MultiServerInfo.BackgroundColor = "Green";
            }
            else
            {
                MultiServerInfo.SendButtonContent = "停止多服务器循环发送状态指令";
                MultiServerInfo.BackgroundColor = "Red";
            }
            IsStartSendMultiAGVStatusCycle = isStart;
            // Passing -1 keeps the current interval. Any other value replaces it and takes effect
            // from the loop's next sleep.
            if (interval != -1)
            {
                _SendMultiAGVStatusCycleInterval = interval;
            }
        }

        /// <summary>
        /// 停止发送多服务器AGV状态线程
        /// </summary>
        public void StopSendMultiAGVStatusCycleThread()
        {
            // Clearing the sending flag first stops the station loop at its next check.
            IsStartSendMultiAGVStatusCycle = false;
            // The thread is joined, so it finishes its current sleep before this returns and a
            // thread started next never runs beside it.
            _IsStartThread = false;
            _SendMultiAGVStatusCycleThread?.Join();
        }

        /// <summary>
        /// Stops the status thread before the servers, so the loop stops queuing frames before the
        /// servers shut down.
        /// </summary>
        public void Dispose()
        {
            StopSendMultiAGVStatusCycleThread();
            StopServer();
        }
    }
}
