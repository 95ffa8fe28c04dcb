/*
 * Shows a message built from the XAML template and lets a click on a text box copy its text.
 */
using System.Windows;
using System.Windows.Controls;

namespace App.Player
{
    public sealed partial class InfoPage : Page
    {
        public InfoPage(string message)
        {
            InitializeComponent();

            // The XAML text serves as a format string, so a {0} in it is replaced by message.
            MessageText.Text = string.Format(MessageText.Text, message);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            var item = new TextBindingState();
            item.SetTitle(belreren.Properties.Resources.SELECT_SAVE_LOCATION_TO_SAVE_SCAN_RESULT);
            MainWindow2.ShowTitleBar(item);
        }
        private void OnTextBoxPreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var textBox = sender as TextBox;

            // Selects all of the text, then copies it to the clipboard.
            textBox.Select(0, textBox.Text.Length);
            System.Windows.Clipboard.SetText(textBox.Text);
        }
    }
}
