/*
 * Bindable holder for a received traffic reply: a pass, forbid or release order plus the traffic
 * area and point numbers, each raising change notices through MvvmLight's Set.
 */
using GalaSoft.MvvmLight;

namespace AGVSimulationTool.Model
{
    /// <summary>
    /// 交管控制指令Model
    /// </summary>
    public class ReceivedTrafficControlModel : ViewModelBase
    {
        #region 属性
        /// <summary>
        /// Starts as AllowPass, so until a reply is stored the view shows passing as allowed.
        /// </summary>
        private AGVPassOrderType _AGVPassOrder = AGVPassOrderType.AllowPass;
        /// <summary>
        /// AGV允许通行类型
        /// </summary>
        public AGVPassOrderType AGVPassOrder
        {
            get { return _AGVPassOrder; }
            set { Set(ref _AGVPassOrder, value); }
        }


        private ushort _TrafficAreaNumber;
        /// <summary>
        /// 交管区编号
        /// </summary>
        public ushort TrafficAreaNumber
        {
            get { return _TrafficAreaNumber; }
            set { Set(ref _TrafficAreaNumber, value); }
        }

        private ushort _PointNumber;
        /// <summary>
        /// 点位编号
        /// </summary>
        public ushort PointNumber
        {
            get { return _PointNumber; }
            set { Set(ref _PointNumber, value); }
        }
        #endregion      
    }
}
