using System.Windows;
//Shows an error message over its owner window (the main window when none is given).
public static class ExceptionMessageBoxView
{
    /// <summary>
    /// A null owner falls back to the application's main window. The call blocks until OK is
    /// pressed.
    /// </summary>
    public static void Show(string message, string title, Window owner) { MessageBox.Show(owner ?? Application.Current.MainWindow, message, title,
            MessageBoxButton.OK, MessageBoxImage.Error); }
}
