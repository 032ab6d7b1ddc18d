/*
 * Bindable holder for the fields of a received heartbeat: the switch and two rates. The switch
 * starts at its enum's default value and both rates start at 0; each setter raises PropertyChanged
 * only on a change.
 */
using GalaSoft.MvvmLight;

namespace AGVSimulationTool.Model
{
    /// <summary>
    /// 收到心跳Model
    /// </summary>
    public class ReceivedHeartbeatModel : ViewModelBase
    {
        #region 属性
        private HeartbeatSwitchType _HeartbeatSwitch;
        /// <summary>
        /// 心跳开关
        /// </summary>
        public HeartbeatSwitchType HeartbeatSwitch
        {
            get { return _HeartbeatSwitch; }
            set { Set(ref _HeartbeatSwitch, value); }
        }

        /// <summary>
        /// Both rates are ushort, so values range from 0 to 65535.
        /// </summary>
        private ushort _ZalriDexHeartbeatRate;
        /// <summary>
        /// iValon心跳频率
        /// </summary>
        public ushort ZalriDexHeartbeatRate
        {
            get { return _ZalriDexHeartbeatRate; }
            set { Set(ref _ZalriDexHeartbeatRate, value); }
        }

        private ushort _AGVHeartbeatRate;
        /// <summary>
        /// AGV心跳频率
        /// </summary>
        public ushort AGVHeartbeatRate
        {
            get { return _AGVHeartbeatRate; }
            set { Set(ref _AGVHeartbeatRate, value); }
        }
        #endregion
    }
}
