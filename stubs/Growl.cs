// Stand-in for HandyControl.Controls.Growl (HandyControl is not served here): shows the message in a
// plain WPF MessageBox.
using System.Windows;

namespace HandyControl.Controls
{
    public static class Growl
    {
        public static void Info(string message, string token = "")
        {
            MessageBox.Show(message, "", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public static void Warning(string message, string token = "")
        {
            MessageBox.Show(message, "", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public static void Error(string message, string token = "")
        {
            MessageBox.Show(message, "", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
