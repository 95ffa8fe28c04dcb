using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using libmpv.Extensions;

namespace App.Player
{
    public sealed partial class UnlockPage : Page
    {
        private readonly string _PassWord;
        private static LoginResult? _Result;
        private static MainPage _Window;
        public UnlockPage(string key)
        {
            InitializeComponent();
            _PassWord = key;
        }

        public static async Task<LoginResult> UnlockAsync(string key, MainPage window)
        {
            _Window = window;
            window.PushPage(new UnlockPage(key));
            await Task.Run(async () =>
            {
                while (_Result == null)
                    await Task.Delay(100);
            });
            window.PopPage();

            var result = _Result;
            _Result = null;
            _Window = null;
            return result ?? LoginResult.Cancel;
        }

        private void passwordBox1_passwordCompletter(object sender, RoutedEventArgs e)
        {
            var password = PasswordInput.Password;
            if (password.Any() && password == _PassWord)
                _Result = LoginResult.Ok;
            else
            {
                UiDispatcher.InvokeWithPriority(async () =>
                {
                    await DetailPage.ShowMessageAsync(_Window,
                        belreren.Properties.Resources.Incorrect_Password,
                        belreren.Properties.Resources.InComplete);
                    _Result = LoginResult.NoChange;
                }, DispatcherPriority.Send);
            }
        }

        private void BtnCloseApp(object sender, RoutedEventArgs e)
        {
            _Result = LoginResult.Cancel;
        }
    }
}
