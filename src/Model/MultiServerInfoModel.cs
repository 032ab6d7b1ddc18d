/*
 * View model for the multi-server panel. It holds the text the user types (ports and stations)
 * plus the send button's text and colour, and exposes two commands that act on the shared
 * App.MultiMainManager. Starting or stopping is refused while the single server App.MainManager
 * runs, so the two modes are not started together through this command. Toggling the status cycle
 * only works while the multi-server is running.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Controls;
using System;

namespace AGVSimulationTool.Model
{
    /// <summary>
    /// 多服务器Model
    /// </summary>
    public class MultiServerInfoModel : ViewModelBase
    {
        #region 属性
        private string _ServerPorts;
        /// <summary>
        /// 服务器端口(以标点分隔)
        /// </summary>
        public string ServerPorts
        {
            get { return _ServerPorts; }
            // MvvmLight's Set raises PropertyChanged only when the value actually changes; the
            // same holds for every setter here.
            set { Set(ref _ServerPorts, value); }
        }

        private string _Stations;
        /// <summary>
        /// 可经停站点
        /// </summary>
        public string Stations
        {
            get { return _Stations; }
            set { Set(ref _Stations, value); }
        }

        private string _SendButtonContent = "多服务器循环发送状态指令";
        /// <summary>
        /// 发送状态指令Button内容
        /// </summary>
        public string SendButtonContent
        {
            get { return _SendButtonContent; }
            set { Set(ref _SendButtonContent, value); }
        }

        private string _BackgroundColor = "Green";
        /// <summary>
        /// 背景颜色
        /// </summary>
        public string BackgroundColor
        {
            get { return _BackgroundColor; }
            set { Set(ref _BackgroundColor, value); }
        }
        #endregion

        #region 命令
        /// <summary>
        /// 开启或关闭多服务器命令
        /// </summary>
        public RelayCommand SwitchMultiServerCmd
        {
            get
            {
                // Each read builds a fresh Lazy and takes its Value at once, so every get returns
                // a new RelayCommand; a binding that reads the property once keeps the one it got.
                return new Lazy<RelayCommand>(() => new RelayCommand(SwitchMultiServer)).Value;
            }
        }

        /// <summary>
        /// 多服务器循环发送状态指令命令
        /// </summary>
        public RelayCommand SendMultiAGVStatusCycleCmd
        {
            get
            {
                return new Lazy<RelayCommand>(() => new RelayCommand(SendMultiAGVStatusCycle)).Value;
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 开启或关闭多服务器
        /// </summary>
        private void SwitchMultiServer()
        {
            if (App.MainManager.IsStartServer)
            {
                Growl.Error("请先关闭单独服务器");
                return;
            }
            if (App.MultiMainManager.IsStartMultiServer)
            {
                App.MultiMainManager.StopServer();
                // Stopping also clears the status cycle flag, so the flag is off whenever the
                // multi-server has been stopped here.
                App.MultiMainManager.SetSendMultiAGVStatusCycle(false);
                Growl.Warning("多服务器已关闭");
            }
            else
            {
                App.MultiMainManager.StartAllServer();
                Growl.Info("多服务器已启动");
            }
        }

        /// <summary>
        /// 多服务器循环发送状态指令
        /// </summary>
        private void SendMultiAGVStatusCycle()
        {
            if (App.MultiMainManager.IsStartMultiServer)
            {
                // The flag is flipped from its current value, so the same command starts the cycle
                // when it is off and stops it when it is on.
                App.MultiMainManager.SetSendMultiAGVStatusCycle(!App.MultiMainManager.IsStartSendMultiAGVStatusCycle);
            }
            else
            {
                Growl.Warning("请先开启多服务器");
            }
        }
        #endregion
    }
}
