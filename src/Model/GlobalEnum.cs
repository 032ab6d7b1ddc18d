namespace AGVSimulationTool.Model
{
    #region 枚举
    /// <summary>
    /// 应用程序枚举
    /// </summary>
    public enum TabItemType
    {
        /// <summary>
        /// 主页
        /// </summary>
        Home = 0,

        /// <summary>
        /// 登录页
        /// </summary>
        Login,

        /// <summary>
        /// 心跳
        /// </summary>
        Heartbeat,

        /// <summary>
        /// 移动控制
        /// </summary>
        Move,

        /// <summary>
        /// 状态指令
        /// </summary>
        Status,

        /// <summary>
        /// 任务指令
        /// </summary>
        Task,

        /// <summary>
        /// 交管指令
        /// </summary>
        Traffic,

        /// <summary>
        /// 多服务器
        /// </summary>
        MultiServer,

        /// <summary>
        /// 版本信息
        /// </summary>
        VersionInfo,


    }

    /// <summary>
    /// AGV与iValon通信消息类型
    /// </summary>
    public enum ZalriDexMessageType
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// 心跳
        /// </summary>
        Heartbeat = 1,
        /// <summary>
        /// 移动控制
        /// </summary>
        MoveControl = 2,
        /// <summary>
        /// 状态指令
        /// </summary>
        Status = 4,
        /// <summary>
        /// 接收登录应答
        /// </summary>
        ReplyLogin = 6,
        /// <summary>
        /// 任务控制
        /// </summary>
        TaskControl = 7,
        /// <summary>
        /// 应答交通指令
        /// </summary>
        ReplyTraffic = 8
    }

    /// <summary>
    /// AGV向外发送的消息类型
    /// </summary>
    public enum AGVMessageType
    {
        /// <summary>
        /// 收到心跳
        /// </summary>
        OrderHeartbeat = 1,

        /// <summary>
        /// 收到移动控制
        /// </summary>
        OrderMove = 2,

        /// <summary>
        /// 收到状态指令
        /// </summary>
        GetStatus = 4,

        /// <summary>
        /// 收到登录应答
        /// </summary>
        OrderLogin = 6,

        /// <summary>
        /// 收到任务控制
        /// </summary>
        OrderTask = 7,

        /// <summary>
        /// 收到交管指令
        /// </summary>
        OrderTraffic = 8,

        /// <summary>
        /// 应答心跳
        /// </summary>
        ReplyHeartbeat = 0x1f,

        /// <summary>
        /// 应答移动控制
        /// </summary>
        ReplyMoveControl = 0x20,

        /// <summary>
        /// 应答状态指令
        /// </summary>
        ReplyStatus = 0x22,

        /// <summary>
        /// 登录指令
        /// </summary>
        Login = 0x24,

        /// <summary>
        /// 应答任务控制
        /// </summary>
        ReplyTaskControl = 0x25,

        /// <summary>
        /// 交管指令
        /// </summary>
        Traffic = 0x26
    }

    /// <summary>
    /// 状态类型
    /// </summary>
    public enum AGVStatusRequestType
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// LCS请求AGV状态
        /// </summary>
        AGVStatusAsk,

        /// <summary>
        /// AGV上报AGV状态
        /// </summary>
        AGVStatusReport
    }

    /// <summary>
    /// 车辆移动动作类型
    /// </summary>
    public enum VehicleMoveActionType
    {
        /// <summary>
        /// 移动
        /// </summary>
        Move = 1,

        /// <summary>
        /// 充电完成移动
        /// </summary>
        FinishedChargingMove,

        /// <summary>
        /// 左平移
        /// </summary>
        LeftMove,

        /// <summary>
        /// 右平移
        /// </summary>
        RightMove
    }

    /// <summary>
    /// 任务控制类型
    /// </summary>
    public enum TaskControlType
    {
        /// <summary>
        /// 取消任务
        /// </summary>
        CancelTask = 1,

        /// <summary>
        /// 暂停任务
        /// </summary>
        PauseTask = 2,

        /// <summary>
        /// 重新开始任务
        /// </summary>
        RestartTask = 3
    }

    /// <summary>
    /// 心跳开关类型
    /// </summary>
    public enum HeartbeatSwitchType
    {
        /// <summary>
        /// 开启心跳(AGV之后的心跳会自动按照之前的心跳频率发送)
        /// </summary>
        Open,

        /// <summary>
        /// 关闭心跳
        /// </summary>
        Close
    }

    /// <summary>
    /// 登录状态类型
    /// </summary>
    public enum LoginStatusType
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknown,

        /// <summary>
        /// 登录成功
        /// </summary>
        Success,

        /// <summary>
        /// 登录失败
        /// </summary>
        Fail,

        /// <summary>
        /// 指令不完整
        /// </summary>
        OrderIncomplete,

        /// <summary>
        /// CRC错误
        /// </summary>
        CRCError,

        /// <summary>
        /// 设备不支持
        /// </summary>
        DeviceNotSupport,

        /// <summary>
        /// 指令参数错误
        /// </summary>
        OrderParameterError
    }

    /// <summary>
    /// AGV运行状态
    /// </summary>
    public enum AGVRunStatusType
    {

        /// <summary>
        /// 运行
        /// </summary>
        Run = 0x01,

        /// <summary>
        /// 停止
        /// </summary>
        Stop = 0x02,

        /// <summary>
        /// 故障
        /// </summary>
        Error = 0x03
    }


    /// <summary>
    /// 任务执行状态
    /// </summary>
    public enum TaskExecuteStatusType
    {
        /// <summary>
        /// 任务故障
        /// </summary>
        Error = 0x10,

        /// <summary>
        /// 任务完成
        /// </summary>
        Completed = 0x01,

        /// <summary>
        /// 无任务
        /// </summary>
        NoTask = 0x02,

        /// <summary>
        /// 任务执行中
        /// </summary>
        Executing = 0x03,
    }

    /// <summary>
    /// AGV运行速度
    /// </summary>
    public enum AGVRunSpeedType
    {
        /// <summary>
        /// 低速
        /// </summary>        
        LowSpeed = 0x01,
        /// <summary>
        /// 中速
        /// </summary>        
        MediumSpeed = 0x02,
        /// <summary>
        /// 高速
        /// </summary>        
        HighSpeed = 0x03
    }

    /// <summary>
    /// AGV运行方向,(正向：放货/充电， 反向：取货)
    /// </summary>
    public enum AGVRunDirectionType
    {
        /// <summary>
        /// 正向
        /// </summary>
        Positive = 0x01,

        /// <summary>
        /// 反向
        /// </summary>
        Reverse = 0x02,
    }


    /// <summary>
    /// AGV站点标识类型
    /// </summary>
    public enum AGVInStationStatusType
    {
        /// <summary>
        /// 未站点
        /// </summary>
        NotInStation = 0x00,
        /// <summary>
        /// 在站点
        /// </summary>
        InStation = 0x01
    }

    /// <summary>
    /// AGV升降销状态类型
    /// </summary>
    public enum LiftPinStatusType
    {
        /// <summary>
        /// 伸出
        /// </summary>
        RiseOut = 0x00,

        /// <summary>
        /// 缩回
        /// </summary>
        Retract = 0x01,

    }

    /// <summary>
    /// AGV错误类型
    /// </summary>
    public enum AGVErrorType
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal = 0x00,

        /// <summary>
        /// 急停
        /// </summary>
        EmergencyStop = 0x01,

        /// <summary>
        /// 障碍物
        /// </summary>
        ObstacleError = 0x02,

        /// <summary>
        /// 防撞条
        /// </summary>
        AntiCollisionBlockError = 0x03,

        /// <summary>
        /// 电量低
        /// </summary>
        LowBattery = 0x04,

        /// <summary>
        /// 脱轨
        /// </summary>
        Derailment = 0x05,

        /// <summary>
        /// 前驱动故障
        /// </summary>
        FrontDriveError = 0x06,

        /// <summary>
        /// 后驱动故障
        /// </summary>
        RearDriveError = 0x07,

        /// <summary>
        /// 插电故障
        /// </summary>
        ChargingError = 0x08,

        /// <summary>
        /// 前升降销故障
        /// </summary>
        FrontLiftPinError = 0x09,

        /// <summary>
        /// 后升降销故障
        /// </summary>
        RearLiftPinError = 0x0A

    }

    /// <summary>
    /// 交管控制类型
    /// </summary>
    public enum TrafficControlType
    {
        /// <summary>
        /// 请求批准
        /// </summary>
        RequestApproval = 1,

        /// <summary>
        /// 请求批准释放
        /// </summary>
        RequestRelease = 2,
    }

    /// <summary>
    /// AGV允许通行类型
    /// </summary>
    public enum AGVPassOrderType
    {
        /// <summary>
        /// 允许通行
        /// </summary>
        AllowPass = 1,

        /// <summary>
        /// 禁止通行
        /// </summary>
        ForbidPass = 2,

        /// <summary>
        /// 允许释放
        /// </summary>
        AllowRelease = 3,

    }

    #endregion   
}
