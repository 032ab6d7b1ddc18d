/*
 * Bindable holder for the status-request type taken from a received status command; it starts as
 * Unknown, and changes raise PropertyChanged.
 */
using GalaSoft.MvvmLight;

namespace AGVSimulationTool.Model
{
    /// <summary>
    /// 收到状态指令Model
    /// </summary>
    public class ReceivedAGVStatusModel : ViewModelBase
    {
        #region 属性
        private AGVStatusRequestType _AGVStatusRequest = AGVStatusRequestType.Unknown;
        /// <summary>
        /// 状态请求类型
        /// </summary>
        public AGVStatusRequestType AGVStatusRequest
        {
            get { return _AGVStatusRequest; }
            set { Set(ref _AGVStatusRequest, value); }
        }
        #endregion
    }
}
