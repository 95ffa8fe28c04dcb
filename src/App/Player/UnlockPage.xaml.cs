/*
 * Asks for a PIN on a page pushed onto the owner and lets callers await the outcome. UnlockAsync
 * polls the static _Result every 100 ms, then pops the page and resets the shared static state.
 * Clicks set Ok or Cancel directly, while a wrong PIN first shows a DetailPage message and only
 * then sets NoChange.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using libmpv.Extensions;

namespace App.Player
{
    public sealed partial class UnlockPage : Page
    {
        private readonly string _pin;
        private static LoginResult? _Result;
        private static MainPage _owner;
        public UnlockPage(string pin)
        {
            InitializeComponent();
            _pin = pin;
        }

        public static async Task<LoginResult> UnlockAsync(string pin, MainPage owner)
        {
            _owner = owner;
            owner.PushPage(new UnlockPage(pin));
            await Task.Run(async () =>
            {
                while (_Result == null)
                    await Task.Delay(100);
            });
            owner.PopPage();

            var result = _Result;
            _Result = null;
            _owner = null;
            return result ?? LoginResult.Cancel;
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            var password = PasswordInput.Password;
            // Ok requires the entry to pass Any() and to equal the stored pin exactly.
            if (password.Any() && password == _pin)
                _Result = LoginResult.Ok;
            else
            {
                // _Result is set only after the message page has been dismissed and popped, so
                // UnlockAsync pops this page next and the stack stays in order.
                UiDispatcher.InvokeWithPriority(async () =>
                {
                    await DetailPage.ShowMessageAsync(_owner,
                        belreren.Properties.Resources.Incorrect_Password,
                        belreren.Properties.Resources.InComplete);
                    _Result = LoginResult.NoChange;
                }, DispatcherPriority.Send);
            }
        }

        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            _Result = LoginResult.Cancel;
        }
    }
}
