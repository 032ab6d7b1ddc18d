/*
 * Starts the application's two managers and sends three sources of unhandled exceptions to the
 * same handling: log the exception, show it, then offer to kill the process. The constructor hooks
 * the dispatcher, AppDomain and unobserved-task events. OnStartup creates Manager and MultiManager
 * and starts each one's status-sending thread. MultiManager's thread reads App.MainManager, so
 * MainManager is created first.
 */
using Common.Helper;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;

namespace AGVSimulationTool
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        public static Manager MainManager { get; private set; }
        public static MultiManager MultiMainManager { get; private set; }

        public App()
        {
            DispatcherUnhandledException += App_DispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            MainManager = new Manager();
            MultiMainManager = new MultiManager();
            MainManager.StartSendAGVStatusCycleThread();
            MultiMainManager.StartSendMultiAGVStatusCycleThread();
        }

        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            // Unobserved task exceptions are raised on the finalizer thread, so the message boxes
            // are shown through Dispatcher.Invoke on the UI thread.
            Dispatcher.Invoke(() =>
            {
                string msg = e.Exception.ToString();
                LogHelper.Fatal("Log", msg);


                MessageBox.Show(msg);
                e.SetObserved();
                if (MessageBox.Show("程序产生了未捕获的异常，建议您关闭重启。", "提示", MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.Yes)
                {
                    // Kill ends the process at once, without the normal WPF shutdown and its Exit
                    // event.
                    Process.GetCurrentProcess().Kill();
                }
            });
        }

        /// <summary>
        /// This event has no Handled flag, so unlike the dispatcher handler it cannot mark the
        /// exception as handled. It only logs the exception and prompts.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            string msg = e.ExceptionObject.ToString();
            LogHelper.Fatal("Log", msg);

            MessageBox.Show(msg);
            if (MessageBox.Show("程序产生了未捕获的异常，建议您关闭重启。", "提示", MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.Yes)
            {
                Process.GetCurrentProcess().Kill();
            }
        }

        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            string msg = e.Exception.ToString();
            LogHelper.Fatal("Log", msg);

            MessageBox.Show(msg);
            // Marking the exception handled keeps a UI-thread exception from ending the
            // application. The user then chooses whether to kill the process.
            e.Handled = true;
            if (MessageBox.Show("程序产生了未捕获的异常，建议您关闭重启。", "提示", MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.Yes)
            {
                Process.GetCurrentProcess().Kill();
            }
        }
    }
}
