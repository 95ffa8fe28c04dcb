/*
 * Handles the splash page's skip and retry actions. Skip swaps this page for an accounts page.
 * Retry shows a loading page and awaits an internet check; on success it clears all pages and
 * shows accounts, otherwise it pops the loading page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace App.Player {
    public sealed partial class SplashPage : System.Windows.Controls.Page {
        public SplashPage() {
            InitializeComponent();
        }

        private void OnSkipMouseUp(object sender, MouseButtonEventArgs e) { 
            MainWindow2.RemoveLastPage();
            MainWindow2.ShowElement(new AccountsPage(true));
        }
        private async void OnRetryMouseUp(object sender, MouseButtonEventArgs e) {
            Storyboard storyboard = FindResource("RetryIconFadeIn") as Storyboard;
            // Begins a clone rather than the resource itself; the ?. calls skip the animation when
            // the resource is missing or not a Storyboard.
            Storyboard animation = storyboard?.Clone();
            animation?.Begin(IconPath);
            LoadingPage loading = new LoadingPage{ArcsHost = {Visibility = Visibility.Collapsed}};
            MainWindow2.ShowPage(loading);
            var ok = await MainWindow2.IsInternetReachableAsync();
            if (ok) {
                MainWindow2.ClearAllPages();
                MainWindow2.ShowElement(new AccountsPage(true));
            } else {
                // Removes the loading page shown above.
                MainWindow2.RemoveLastPage();
            }
        }
    }
}
