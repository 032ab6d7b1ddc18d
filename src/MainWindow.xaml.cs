/*
 * Code-behind for the main window: a one-second DispatcherTimer copies the current time and client
 * count into the shared status bar model, and closing the window stops the timer and disposes both
 * managers.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace AGVSimulationTool.View
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// 刷新状态栏的计时器
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };

        public MainWindow()
        {
            InitializeComponent();
            timer.Tick += Timer_Tick;
            timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // DispatcherTimer ticks on the UI thread, so the bound status bar properties are
            // always set from that thread.
            App.MainManager.StatusBarInfo.CurrentTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            App.MainManager.StatusBarInfo.ClientsCount = App.MainManager.Clients.Count;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // The timer is stopped before disposing, so no later tick reads a disposed manager.
            timer.Stop();
            App.MainManager.Dispose();
            App.MultiMainManager.Dispose();
        }
    }
}
