/*
 * Heartbeat rates the user edits before sending a heartbeat order, with a reset that copies back
 * the rates held in App.MainManager.ReceivedHeartbeat. Both rates start at 30, and the send
 * command passes this instance to SendHeartbeatOrderAsync.
 */
using Common.Helper;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;

namespace AGVSimulationTool.Model
{
    /// <summary>
    /// 发送心跳Model
    /// </summary>
    public class SendHeartbeatModel : ViewModelBase
    {
        #region 属性
        /// <summary>
        /// A ushort, so values from 0 to 65535 are accepted. AGVHeartbeatRate below has the same
        /// range and default.
        /// </summary>
        private ushort _ZalriDexHeartbeatRate = 30;
        /// <summary>
        /// iValon心跳频率
        /// </summary>
        public ushort ZalriDexHeartbeatRate
        {
            get { return _ZalriDexHeartbeatRate; }
            set { Set(ref _ZalriDexHeartbeatRate, value); }
        }


        private ushort _AGVHeartbeatRate = 30;
        /// <summary>
        /// AGV心跳频率
        /// </summary>
        public ushort AGVHeartbeatRate
        {
            get { return _AGVHeartbeatRate; }
            set { Set(ref _AGVHeartbeatRate, value); }
        }
        #endregion

        #region 命令
        /// <summary>
        /// 重置心跳频率命令
        /// </summary>
        public RelayCommand ResetHeartbeatRateOrderCmd
        {
            get
            {
                return new Lazy<RelayCommand>(() => new RelayCommand(ResetHeartbeatRateOrder)).Value;
            }
        }

        /// <summary>
        /// 发送心跳指令命令
        /// </summary>
        public RelayCommand SendHeartbeatRateOrderCmd
        {
            get
            {
                return new Lazy<RelayCommand>(() => new RelayCommand(SendHeartbeatRateOrder)).Value;
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 重置心跳频率
        /// </summary>
        private void ResetHeartbeatRateOrder()
        {
            // Overwrites both edited values with those held in ReceivedHeartbeat, discarding
            // anything typed since. Each assignment goes through its setter and updates the view.
            ZalriDexHeartbeatRate = App.MainManager.ReceivedHeartbeat.ZalriDexHeartbeatRate;
            AGVHeartbeatRate = App.MainManager.ReceivedHeartbeat.AGVHeartbeatRate;
        }

        /// <summary>
        /// 发送心跳指令
        /// </summary>
        private void SendHeartbeatRateOrder()
        {
            // The returned result is not awaited, so the command finishes without waiting for the
            // send.
            App.MainManager.SendHeartbeatOrderAsync(this);
        }
        #endregion
    }
}
