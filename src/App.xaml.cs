using System.IO;
using System.Windows;
using belreren.Config;

namespace App.Player
{
    /// <summary>
    /// The program's start: creates and shows the main window.
    /// </summary>
    public sealed partial class PlayerApp : Application
    {
        private void OnStartup(object sender, StartupEventArgs e)
        {
            UiDispatcher.EnsureDispatcherRunning();
            MainWindow2.Log = new FileLogger(Path.Combine(SettingsMng.ConfigFolder, "log"));
            MainWindow = new MainWindow2(e.Args);
            MainWindow.Show();
        }
    }
}
