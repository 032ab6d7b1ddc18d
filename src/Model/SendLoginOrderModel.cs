/*
 * Sends the login order built from an IPv4 address text, and resets the login state. The address
 * starts from StringHelper.GetIPV4Address. Sending splits the text on periods and sends the pieces
 * as the Login payload. Reset restores the address and sets ReceivedLoginOrder.LoginStatus back to
 * Unknown.
 */
using Common.Helper;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;

namespace AGVSimulationTool.Model
{
    /// <summary>
    /// 发送登录指令Model
    /// </summary>
    public class SendLoginOrderModel : ViewModelBase
    {
        #region 属性
        /// <summary>
        /// Filled once when the instance is created; ResetLogin calls the same helper again.
        /// </summary>
        private string _IPAddress = StringHelper.GetIPV4Address();
        /// <summary>
        /// 客户端ip地址
        /// </summary>
        public string IPAddress
        {
            get { return _IPAddress; }
            set { Set(ref _IPAddress, value); }
        }
        #endregion

        #region 方法


        #endregion


        #region 命令

        /// <summary>
        /// 发送登录指令命令
        /// </summary>
        public RelayCommand SendLoginOrderCmd
        {
            get
            {
                return new Lazy<RelayCommand>(() => new RelayCommand(SendLoginOrder)).Value;
            }
        }

        /// <summary>
        /// 重置登录命令
        /// </summary>
        public RelayCommand ResetLoginCmd
        {
            get
            {
                return new Lazy<RelayCommand>(() => new RelayCommand(ResetLogin)).Value;
            }
        }
        #endregion

        #region 命令实现
        /// <summary>
        /// 发送登录指令
        /// </summary>
        private void SendLoginOrder()
        {
            List<byte> vehicleIPList = IPAddress.StrToListIntByPeriod();
            // The order is sent only when the split gives exactly four values. Any other count
            // does nothing and shows no message.
            if (vehicleIPList.Count == 4)
            {
                App.MainManager.SendMessageAsync (AGVMessageType.Login,vehicleIPList.ToArray ());
            }    
        }

        /// <summary>
        /// 重置登录
        /// </summary>
        private void ResetLogin()
        {

            IPAddress = StringHelper.GetIPV4Address();
            // Resetting also clears the shown login result, so the next attempt starts from
            // Unknown.
            App.MainManager.ReceivedLoginOrder.LoginStatus = LoginStatusType.Unknown;

        }
        #endregion
    }
}
