/*
 * Editable snapshot of the simulated AGV status that the user fills in and sends as one status
 * order. Each field starts at a default (stopped, no task, low speed, battery 100, forward, in
 * station, pins retracted, no error) and raises its own change notice. The list properties feed
 * dropdowns from the enums. The send command passes this instance itself to
 * App.MainManager.SendCurrentAGVStatusAsync rather than separate values.
 */
using Common.Helper;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;

namespace AGVSimulationTool.Model
{
    /// <summary>
    /// 状态指令Model
    /// </summary>
    public class SendAGVStatusModel : ViewModelBase
    {
        #region 属性


        /// <summary>
        /// Defaults to Stop (0x02), which matches TaskExecuteStatus starting as NoTask.
        /// </summary>
        private AGVRunStatusType _AGVRunStatus = AGVRunStatusType.Stop;
        /// <summary>
        /// 运行状态
        /// </summary>
        public AGVRunStatusType AGVRunStatus
        {
            get { return _AGVRunStatus; }
            set { Set(ref _AGVRunStatus, value); }
        }

        /// <summary>
        /// Stays 0 until edited; it is sent even when no task is running.
        /// </summary>
        private uint _TaskNumber = 0;
        /// <summary>
        /// 任务号
        /// </summary>
        public uint TaskNumber
        {
            get { return _TaskNumber; }
            set { Set(ref _TaskNumber, value); }
        }

        private TaskExecuteStatusType _TaskExecuteStatus = TaskExecuteStatusType.NoTask;
        /// <summary>
        /// 任务执行状态
        /// </summary>
        public TaskExecuteStatusType TaskExecuteStatus
        {
            get { return _TaskExecuteStatus; }
            set { Set(ref _TaskExecuteStatus, value); }
        }

        private AGVRunSpeedType _AGVRunSpeed = AGVRunSpeedType.LowSpeed;
        /// <summary>
        /// 运行速度
        /// </summary>
        public AGVRunSpeedType AGVRunSpeed
        {
            get { return _AGVRunSpeed; }
            set { Set(ref _AGVRunSpeed, value); }
        }


        /// <summary>
        /// Stored as a byte, so the setter accepts 0 to 255. The default of 100 is the only value
        /// this class sets.
        /// </summary>
        private byte _Battery = 100;
        /// <summary>
        /// 电池电量
        /// </summary>
        public byte Battery
        {
            get { return _Battery; }
            set { Set(ref _Battery, value); }
        }


        private AGVRunDirectionType _AGVRunDirection = AGVRunDirectionType.Positive;
        /// <summary>
        /// 运行方向
        /// </summary>
        public AGVRunDirectionType AGVRunDirection
        {
            get { return _AGVRunDirection; }
            set { Set(ref _AGVRunDirection, value); }
        }


        /// <summary>
        /// Defaults to 0, like CurrentStationNumber. Both are uint, so negative station numbers
        /// cannot be entered.
        /// </summary>
        private uint _TargetStationNumber = 0;
        /// <summary>
        /// 目标站点
        /// </summary>
        public uint TargetStationNumber
        {
            get { return _TargetStationNumber; }
            set { Set(ref _TargetStationNumber, value); }
        }

        private uint _CurrentStationNumber = 0;
        /// <summary>
        /// 当前地标
        /// </summary>
        public uint CurrentStationNumber
        {
            get { return _CurrentStationNumber; }
            set { Set(ref _CurrentStationNumber, value); }
        }

        private AGVInStationStatusType _AGVInStationStatus = AGVInStationStatusType.InStation;
        /// <summary>
        /// 站点标识
        /// </summary>
        public AGVInStationStatusType AGVInStationStatus
        {
            get { return _AGVInStationStatus; }
            set { Set(ref _AGVInStationStatus, value); }
        }

        /// <summary>
        /// Kept as a raw byte rather than LiftPinStatusType, so any number from 0 to 255 can be
        /// entered. It starts at Retract (1), while RiseOut is 0.
        /// </summary>
        private byte _LiftPinStatus = (byte)LiftPinStatusType.Retract;
        /// <summary>
        /// 升降销状态
        /// </summary>
        public byte LiftPinStatus
        {
            get { return _LiftPinStatus; }
            set { Set(ref _LiftPinStatus, value); }
        }


        private AGVErrorType _AGVError = AGVErrorType.Normal;
        /// <summary>
        /// 错误码
        /// </summary>
        public AGVErrorType AGVError
        {
            get { return _AGVError; }
            set { Set(ref _AGVError, value); }
        }

        /// <summary>
        /// AGV运行状态的下拉列表
        /// </summary>
        public List<AGVRunStatusType> AGVRunStatusTypeList
        {
            // Built anew on each read by passing the current value to
            // EnumExtension.EnumToEnumList. Setting AGVRunStatus notifies only that property, not
            // this list; the same holds for the other list getters below.
            get { return EnumExtension.EnumToEnumList<AGVRunStatusType>(AGVRunStatus); }
        }
        /// <summary>
        /// 任务执行状态的下拉列表
        /// </summary>
        public List<TaskExecuteStatusType> TaskExecuteStatusTypeList
        {
            get { return EnumExtension.EnumToEnumList<TaskExecuteStatusType>(TaskExecuteStatus); }
        }

        /// <summary>
        /// 运行速度的下拉列表
        /// </summary>
        public List<AGVRunSpeedType> AGVRunSpeedTypeList
        {
            get { return EnumExtension.EnumToEnumList<AGVRunSpeedType>(AGVRunSpeed); }
        }

        /// <summary>
        /// 运行方向的下拉列表
        /// </summary>
        public List<AGVRunDirectionType> AGVRunDirectionTypeList
        {
            get { return EnumExtension.EnumToEnumList<AGVRunDirectionType>(AGVRunDirection); }
        }

        /// <summary>
        /// AGV站点标识的下拉列表
        /// </summary>
        public List<AGVInStationStatusType> AGVInStationStatusTypeList
        {
            get { return EnumExtension.EnumToEnumList<AGVInStationStatusType>(AGVInStationStatus); }
        }

        /// <summary>
        /// Agv错误码的下拉列表
        /// </summary>
        public List<AGVErrorType> AGVErrorTypeList
        {
            get { return EnumExtension.EnumToEnumList<AGVErrorType>(AGVError); }
        }
        #endregion

        #region 命令

        /// <summary>
        /// 发送状态指令命令
        /// </summary>
        public RelayCommand SendAGVStatusOrderCmd
        {
            get
            {
                // Each get returns a freshly built RelayCommand, because the Lazy is created and
                // read in the same call.
                return new Lazy<RelayCommand>(() => new RelayCommand(SendAGVStatusOrder)).Value;
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 发送状态指令
        /// </summary>
        private void SendAGVStatusOrder()
        {
            // The call's result is neither awaited nor checked here, so a failure is not reported
            // by this command.
            App.MainManager.SendCurrentAGVStatusAsync(this);
        }


        #endregion
    }
}
