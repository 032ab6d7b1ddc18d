/*
 * Settings and a toggle command for sending status orders repeatedly from the single server. The
 * stop lists, traffic pairs and interval are bound here. The command does not keep its own running
 * flag: it reads the flag held on App.MainManager and asks for the opposite state, so repeated
 * clicks alternate between start and stop.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Controls;
using System;

namespace AGVSimulationTool.Model
{
    /// <summary>
    /// 循环发送状态指令Model
    /// </summary>
    public class SendAGVStatusCycleModel : ViewModelBase
    {
        #region 属性

        private string _Stations;
        /// <summary>
        /// 可经停站点
        /// </summary>
        public string Stations
        {
            get { return _Stations; }
            set { Set(ref _Stations, value); }
        }

        private string _WaitingStations;
        /// <summary>
        /// 等待点
        /// </summary>
        public string WaitingStations
        {
            get { return _WaitingStations; }
            set { Set(ref _WaitingStations, value); }
        }

        /// <summary>
        /// The default text is two comma-separated number pairs joined by a semicolon.
        /// </summary>
        private string _TrafficStations = "3,1;8,2";
        public string TrafficStations
        {
            get { return _TrafficStations; }
            set { Set(ref _TrafficStations, value); }
        }


        /// <summary>
        /// Passed unchanged to SetSendAGVStatusCycle each time the cycle is toggled, so a new value
        /// only takes effect on the next toggle.
        /// </summary>
        private int _SendInterval = 1000;
        /// <summary>
        /// 发送间隔
        /// </summary>
        public int SendInterval
        {
            get { return _SendInterval; }
            set { Set(ref _SendInterval, value); }
        }

        private string _SendButtonContent = "循环发送状态指令";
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

        #region  命令
        /// <summary>
        /// 循环发送状态指令命令
        /// </summary>
        public RelayCommand SendAGVStatusCycleCmd
        {
            get
            {
                // Each read builds a new Lazy and takes its Value at once, so every get returns a
                // new RelayCommand.
                return new Lazy<RelayCommand>(() => new RelayCommand(SendAGVStatusCycle)).Value;
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 循环发送状态指令
        /// </summary>
        private void SendAGVStatusCycle()
        {
            // Toggling is refused with a warning while the single server is off. When the server
            // is on, negating _IsStartSendAGVStatusCycle stops a running cycle or starts a stopped
            // one, and SendInterval is read at that moment.
            if (App.MainManager.IsStartServer)
            {
                App.MainManager.SetSendAGVStatusCycle(!App.MainManager._IsStartSendAGVStatusCycle, SendInterval);
            }
            else
            {
                Growl.Warning("请先开启单独服务器");
            }            
        }


        #endregion
    }

    
}
