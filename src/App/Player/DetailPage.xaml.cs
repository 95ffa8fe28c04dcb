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
        private readonly string _SubText;
        private readonly string _TextButton;
        private readonly PanelMode? _IsFixed;
        private static LoginResult? _Result;

        private DetailPage(string subtext, string textbutton, PanelMode? isFixed)
        {
            InitializeComponent();
            _SubText = subtext;
            _TextButton = textbutton;
            _IsFixed = isFixed;
        }

        public static async Task<LoginResult> LoadEpgAsync(string subtext)
        {
            return await OpenDetailAsync(null, subtext, null, null);
        }

        public static async Task<LoginResult> LoadEpgWithSourceAsync(MainPage window,
            string subtext,
            string textButton)
        {
            return await OpenDetailAsync(window, subtext, textButton, null);
        }

        public static async Task<LoginResult> OpenDetailAsync(MainPage window,
            string subtext,
            string textButton,
            PanelMode? isFixed)
        {
            if (window != null)
                window.PushPage(new DetailPage(subtext, textButton, isFixed));
            else
                MainWindow2.ShowPage(new DetailPage(subtext, textButton, isFixed));

            await Task.Run(async () =>
              {
                  while (_Result == null)
                      await Task.Delay(100);
              });

            if (window != null)
                window.PopPage();
            else
                MainWindow2.RemoveLastPage();
            var result = _Result ?? LoginResult.Cancel;
            _Result = null;
            return result;
        }

        private void mygrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _Result = LoginResult.Cancel;
        }

        private void Page1_Loaded(object sender, RoutedEventArgs e)
        {
            this.Focus();
            ChannelText.Text = _SubText;
            TitleText.Text = _TextButton.IsNullOrEmpty() ? String.Empty : _TextButton;
            if (_IsFixed != null && _IsFixed == PanelMode.Fixed)
            {
                DetailPanel.Visibility = Visibility.Visible;
                ListPanel.Visibility = Visibility.Collapsed;
            }
            else
            {
                DetailPanel.Visibility = Visibility.Collapsed;
                ListPanel.Visibility = Visibility.Visible;
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            _Result = LoginResult.Ok;
        }

        private void buttonNoChange_Click(object sender, RoutedEventArgs e)
        {
            _Result = LoginResult.NoChange;
        }

        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }
    }
}
