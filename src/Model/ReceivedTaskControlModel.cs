/*
 * Bindable copy of a received task-control command: a uint task number and the requested control
 * type.
 */
using GalaSoft.MvvmLight;

namespace AGVSimulationTool.Model
{
    /// <summary>
    /// 收到任务控制指令Model
    /// </summary>
    public class ReceivedTaskControlModel : ViewModelBase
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
        /// Starts as CancelTask, not at the enum's default value, until a command sets it.
        /// </summary>
        private TaskControlType _TaskControl = TaskControlType.CancelTask;
        /// <summary>
        /// 任务控制类型
        /// </summary>
        public TaskControlType TaskControl
        {
            get { return _TaskControl; }
            set { Set(ref _TaskControl, value); }
        }
        #endregion
    }
}
