/*
 * Accumulated text of received messages shown in the view, with a clear command that writes the
 * text to the log before emptying it.
 */
using Common.Helper;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;

namespace AGVSimulationTool.Model
{
    public class TotalReceivedMessageModel:ViewModelBase
    {
        private string _Messages;
        /// <summary>
        /// 消息
        /// </summary>
        public string Messages
        {
            get { return _Messages; }
            set { Set(ref _Messages, value); }
        }

        #region 命令
        /// <summary>
        /// 清空接收消息命令
        /// </summary>
        public RelayCommand ClearReceivedMessageCmd
        {
            get
            {
                return new Lazy<RelayCommand>(() => new RelayCommand(ClearReceivedMessage)).Value;
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 清空接收消息
        /// </summary>
        private void ClearReceivedMessage()
        {
            // Logging comes first so the cleared text is kept in the "Log" log. If Messages is
            // null, the concatenation yields only the prefix.
            LogHelper.Info("Log", "已接收消息:" + Messages);
            Messages = string.Empty;
        }
        #endregion
    }
}
