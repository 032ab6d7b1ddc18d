/*
 * Backs the status bar: current time, connection count, port text, and the start or stop button of
 * the single server. A double-click opens the ClientsInfo window as a modal dialog. The switch
 * command starts or stops App.MainManager's server and refuses while the multi-server runs. It
 * changes the button text and colour only after the manager reports the new state.
 */
using AGVSimulationTool.View;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Controls;
using System;

namespace AGVSimulationTool.Model
{
    public class StatusBarInfoModel : ViewModelBase
    {
        /// <summary>
        /// Set once, to the second, when the model is created; it changes only when something
        /// assigns CurrentTime.
        /// </summary>
        private string _CurrentTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        /// <summary>
        /// 时间
        /// </summary>
        public string CurrentTime
        {
            get { return _CurrentTime; }
            set { Set(ref _CurrentTime, value); }
        }


        private int _ClientsCount = 0;
        /// <summary>
        /// 连接计数
        /// </summary>
        public int ClientsCount
        {
            get { return _ClientsCount; }
            set { Set(ref _ClientsCount, value); }
        }


        /// <summary>
        /// Kept as text for binding and converted to an int with Convert.ToInt32 only when the
        /// server is started.
        /// </summary>
        private string _ServerPort = "2000";
        /// <summary>
        /// 服务器端口
        /// </summary>
        public string ServerPort
        {
            get { return _ServerPort; }
            set { Set(ref _ServerPort, value); }
        }

        /// <summary>
        /// Paired with BackgroundColor: "开启监听" with Green while stopped, "停止监听" with Red while
        /// running; both are switched together in SwitchListenServer.
        /// </summary>
        private string _StartButtonContent = "开启监听";
        /// <summary>
        /// Button内容
        /// </summary>
        public string StartButtonContent
        {
            get { return _StartButtonContent; }
            set { Set(ref _StartButtonContent, value); }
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

        #region 命令
        /// <summary>
        /// 双击状态栏命令
        /// </summary>
        public RelayCommand DoubleClickStatusBarCmd
        {
            get
            {
                return new Lazy<RelayCommand>(() => new RelayCommand(DoubleClickStatusBar)).Value;
            }
        }

        /// <summary>
        /// 开启或关闭监听服务命令
        /// </summary>
        public RelayCommand SwitchListenServerCmd
        {
            get
            {
                return new Lazy<RelayCommand>(() => new RelayCommand(SwitchListenServer)).Value;
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// 双击状态栏
        /// </summary>
        private void DoubleClickStatusBar()
        {
            ClientsInfo clientsInfo = new ClientsInfo();
            // ShowDialog blocks this handler until the window is closed.
            clientsInfo.ShowDialog();
        }

        /// <summary>
        /// 开启或关闭监听服务
        /// </summary>
        private void SwitchListenServer()
        {
            // The multi-server must be off first; this check runs before either branch, so
            // stopping is refused too.
            if (App.MultiMainManager.IsStartMultiServer)
            {
                Growl.Error("请先关闭多服务器");
                return;
            }
            if(App.MainManager.IsStartServer)
            {
                //停止监听服务
                App.MainManager.StopServer();
                // Stopping the server also switches off the status cycle; -1 is the interval
                // passed along with false.
                App.MainManager.SetSendAGVStatusCycle(false, -1);
                StartButtonContent = "开启监听";
                BackgroundColor = "Green";
                Growl.Warning("单独服务器已关闭");
            }
            else
            {
                //开启监听服务
                App.MainManager.StartServer(Convert.ToInt32(ServerPort));
                // If StartServer leaves IsStartServer false, the method returns early: the button
                // keeps its stopped text and colour, and no info message is shown.
                if (!App.MainManager.IsStartServer)
                {
                    return;
                }
                StartButtonContent = "停止监听";
                BackgroundColor = "Red";
                Growl.Info("单独服务器已启动");
            }
        }

        #endregion

    }
}
