/*
 * Shows a message as a page and lets async callers await which button closed it. The page is
 * pushed onto an owner MainPage or onto the main window, and a pool-thread loop polls the static
 * _Result every 100 ms until a click handler sets it. The page is then removed, _Result cleared
 * and the value returned.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using libmpv.Extensions;

namespace App.Player
{
    public sealed partial class DetailPage : Page
    {
        private readonly string _message;
        private readonly string _title;
        private readonly PanelMode? _mode;
        /// <summary>
        /// Shared by every instance, so any click ends the current wait, and ShowMessageAsync
        /// resets it to null afterwards.
        /// </summary>
        private static LoginResult? _Result;

        private DetailPage(string message, string title, PanelMode? mode)
        {
            InitializeComponent();
            _message = message;
            _title = title;
            _mode = mode;
        }

        public static async Task<LoginResult> ShowMessageAsync(string message)
        {
            return await ShowMessageAsync(null, message, null, null);
        }

        public static async Task<LoginResult> ShowMessageAsync(MainPage owner,
            string message,
            string title)
        {
            return await ShowMessageAsync(owner, message, title, null);
        }

        public static async Task<LoginResult> ShowMessageAsync(MainPage owner,
            string message,
            string title,
            PanelMode? mode)
        {
            // An owner gets the page on its own stack; without one the main window shows it, and
            // the same choice decides removal below.
            if (owner != null)
                owner.PushPage(new DetailPage(message, title, mode));
            else
                MainWindow2.ShowPage(new DetailPage(message, title, mode));

            // Awaiting a pool-thread loop frees the calling thread, so the page's button handlers
            // can run and set _Result.
            await Task.Run(async () =>
              {
                  while (_Result == null)
                      await Task.Delay(100);
              });

            if (owner != null)
                owner.PopPage();
            else
                MainWindow2.RemoveLastPage();
            var result = _Result ?? LoginResult.Cancel;
            // Without this reset, the next call would find a result already set and return at
            // once.
            _Result = null;
            return result;
        }

        private void OnCloseMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _Result = LoginResult.Cancel;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.Focus();
            MessageText.Text = _message;
            TitleText.Text = _title.IsNullOrEmpty() ? String.Empty : _title;
            // Fixed mode shows the OK/Cancel pair; any other mode, including null, shows OK alone.
            if (_mode == PanelMode.Fixed)
            {
                OkCancelPanel.Visibility = Visibility.Visible;
                OkPanel.Visibility = Visibility.Collapsed;
            }
            else
            {
                OkCancelPanel.Visibility = Visibility.Collapsed;
                OkPanel.Visibility = Visibility.Visible;
            }
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            _Result = LoginResult.Ok;
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            // The Cancel button yields NoChange, which stays distinct from the Cancel that the
            // close handler reports.
            _Result = LoginResult.NoChange;
        }

        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }
    }
}
