/*
 * Bindable copy of a received move-control command. It holds a uint task number, ushort line and
 * point numbers, and a move action that starts as Move rather than at the enum's default value.
 * Each setter raises PropertyChanged only when the value changes.
 */
using GalaSoft.MvvmLight;

namespace AGVSimulationTool.Model
{
    /// <summary>
    /// 收到移动控制指令Model
    /// </summary>
    public class ReceivedMoveControlModel : ViewModelBase
    {
        #region 属性
        private uint _TaskNumber;
        /// <summary>
        /// 任务号
        /// </summary>
        public uint TaskNumber
        {
            get { return _TaskNumber; }
            set { Set(ref _TaskNumber, value); }
        }

        /// <summary>
        /// Line and point numbers are ushort, so each ranges from 0 to 65535, while the task number
        /// can be up to 4294967295.
        /// </summary>
        private ushort _LineNumber;
        /// <summary>
        /// 线路编号
        /// </summary>
        public ushort LineNumber
        {
            get { return _LineNumber; }
            set { Set(ref _LineNumber, value); }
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

        private VehicleMoveActionType _VehicleMoveAction = VehicleMoveActionType.Move;
        /// <summary>
        /// 车辆移动动作
        /// </summary>
        public VehicleMoveActionType VehicleMoveAction
        {
            get { return _VehicleMoveAction; }
            set { Set(ref _VehicleMoveAction, value); }
        }
        #endregion
    }
}
