/*
 * Shows a window that lists every session in App.MainManager.Clients with a running number and its
 * remote end point. It fills the text box once on construction, then rebuilds it every three
 * seconds from a dispatcher timer until the window closes.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Threading;

namespace AGVSimulationTool
{
    /// <summary>
    /// ClientsInfo.xaml 的交互逻辑
    /// </summary>
    public partial class ClientsInfo : Window
    {
        /// <summary>
        /// 刷新客户端信息的计时器
        /// </summary>
        private DispatcherTimer timer;

        public ClientsInfo()
        {
            // InitializeComponent must run first because it creates txtClientsInfo, which
            // InitializeInfo writes to.
            InitializeComponent();
            InitializeInfo();
            InitializeTimer();
        }

        /// <summary>
        /// 计时器
        /// </summary>
        private void InitializeTimer()
        {
            timer = new DispatcherTimer(DispatcherPriority.Background);
            // DispatcherTimer ticks on the window's dispatcher thread, so Timer_Tick can set the
            // text directly.
            timer.Interval = TimeSpan.FromSeconds(3);
            timer.Tick += Timer_Tick;
            timer.Start();
        }

        /// <summary>
        /// 初始化界面的数据显示
        /// </summary>
        private void InitializeInfo()
        {
            StringBuilder info = new StringBuilder();
            // Numbering restarts at 1 on each rebuild and follows the dictionary's enumeration
            // order.
            int count = 1;
            foreach (AGVSession session in App.MainManager.Clients.Values)
            {
                info.AppendLine(string.Format("第{0}个客户端", count++));
                info.AppendLine("客户端地址:" + session.RemoteEndPoint.ToString());
                info.AppendLine();
            }
            txtClientsInfo.Text = info.ToString();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            InitializeInfo();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            timer.Stop();
        }
    }
}
