using System.Windows;
using System.Windows.Controls;

namespace App.Player
{
    public sealed partial class LoadingPage : Page
    {
        public event RoutedEventHandler CancelClick;

        public LoadingPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forwards to the indicator's IsActive; false switches it to its inactive state and
        /// collapses it.
        /// </summary>
        public bool IsArcsActive
        {
            get => ArcsHost.IsActive;
            set => ArcsHost.IsActive = value;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            CancelClick?.Invoke(this, e);
        }
    }
}
