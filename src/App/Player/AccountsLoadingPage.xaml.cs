using System.Windows.Controls;

namespace App.Player
{
    public sealed partial class AccountsLoadingPage : Page
    {
        public AccountsLoadingPage(int count)
        {
            InitializeComponent();

            // The XAML text is a format string; its {0} becomes the count.
            MessageText.Text = string.Format(MessageText.Text, count);
        }
    }
}
