/*
 * Bindable holder for the login status of a received login reply; it starts as Unknown.
 */
using GalaSoft.MvvmLight;

namespace AGVSimulationTool.Model
{
    /// <summary>
    /// 收到登录应答Model
    /// </summary>
    public class ReceivedLoginOrderModel : ViewModelBase
    {
        #region 属性
        private LoginStatusType _LoginStatus = LoginStatusType.Unknown;
        /// <summary>
        /// 登录状态
        /// </summary>
        public LoginStatusType LoginStatus
        {
            get { return _LoginStatus; }
            set { Set(ref _LoginStatus, value); }
        }
        #endregion
    }
}
