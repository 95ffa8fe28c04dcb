/*
 * Lets the user create or edit an account, reporting the outcome through a static result slot. The
 * constructor fills the fields from an existing account, or leaves them at their XAML defaults
 * when given null, and loads the saved poster in the background. OpenAsync shows the page and
 * polls until a handler stores a result, then removes the page and hands back that result. The
 * accept handler stores an OK result only after validation passes, while the back button and
 * overlay store their own actions without checking. Because the slot is static, it is shared by
 * every instance and every pending OpenAsync call.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using libmpv.Extensions;
using libmpv.VistaDialog;
using belreren.Classes;

namespace App.Player
{
    /// <summary>
    /// Interaction logic for AccountEditPage.xaml
    /// </summary>
    public sealed partial class AccountEditPage : Page
    {
        /// <summary>
        /// Exposed through the ClearNameCommand and ClearAddressCommand properties so the XAML can
        /// bind buttons to ClearName and ClearAddress.
        /// </summary>
        private readonly ICommand _clearNameCommand;
        private readonly ICommand _clearAddressCommand;
        /// <summary>
        /// Stays null for a new account until a poster is picked. It is set to an empty string when
        /// the poster is deleted, and it is passed unchanged into the OK result.
        /// </summary>
        private string _posterPath;
        /// <summary>
        /// Null means the page is still open. Any non-null value ends the wait loop in OpenAsync.
        /// </summary>
        private static AccountProfile _result;
        public ICommand ClearNameCommand => _clearNameCommand;
        public ICommand ClearAddressCommand => _clearAddressCommand;
        private string GetPosterPath() => _posterPath;
        private void SetPosterPath(string value) => _posterPath = value;

        public AccountEditPage(Account account)
        {
            InitializeComponent();
            _clearNameCommand = new RelayCommand2(ClearName);
            _clearAddressCommand = new RelayCommand2(ClearAddress);

            // A null account means a new entry, so the title and fields keep their defaults and no
            // poster is loaded.
            if (account == null) return;
            TitleText.Text = "EditAccount";
            NameTextBox.Text = account.Name;
            AddressTextBox.Text = account.Address;
            MacTextBox.Text = account.Mac;
            // Both MAC controls get the value, so it shows whichever of the plain or masked box is
            // visible.
            MacPasswordBox.Password = account.Mac;
            SetPosterPath(account.Poster);
            if (!string.IsNullOrEmpty(account.Poster))
            {
                // Loads the image off the UI thread without awaiting it. The control updates are
                // marshalled back through UiDispatcher because WPF elements belong to the UI
                // thread.
                _ = Task.Run(async () =>
                {
                    var image = await AccountStore.LoadImageAsync(account.Poster);
                    if (image != null)
                    {
                        UiDispatcher.InvokeBlocking(() =>
                        {
                            PosterViewbox.Visibility = Visibility.Hidden;
                            PosterImage.Source = image;
                            PosterImage.Visibility = Visibility.Visible;
                        });
                    }
                });
            }
        }

        public static async Task<AccountProfile> OpenAsync(Account account)
        {
            MainWindow2.ShowPage(new AccountEditPage(account));
            // Checks the shared slot every 100 ms on the thread pool, so the caller resumes up to
            // 100 ms after a handler sets it.
            await Task.Run(async () =>
            {
                while (_result == null) await Task.Delay(100);
            });
            MainWindow2.RemoveLastPage();
            // The slot is copied and then cleared so the next OpenAsync call starts waiting again
            // instead of returning at once.
            var result = _result;
            _result = null;
            return result;
        }

        public void ClearName()
        {
            NameTextBox.Text = string.Empty;
        }
        public void ClearAddress()
        {
            AddressTextBox.Text = string.Empty;
        }

        private void OnMainGridLoaded(object sender, RoutedEventArgs e)
        {
            Focus();
        }

        private async void OnAddPosterButtonClick(object sender, RoutedEventArgs e)
        {
            var dlg = new VistaOpenFileDialog
            {
                Multiselect = false,
                Title = "SelectPosterImageFile",
                RestoreDirectory = true,
                Filter = Translation.All_supported_formats + @" (*.jpg;*.png)|*.jpg;*.png"
            };

            // ShowDialog returns a nullable bool, and only an explicit true continues. Cancelling
            // leaves the current poster untouched.
            if (dlg.ShowDialog(Application.Current.MainWindow) == true)
            {
                // The path is kept even if loading returns null; in that case the preview just
                // doesn't change.
                _posterPath = dlg.FileName;
                var image = await AccountStore.LoadImageAsync(GetPosterPath());
                if (image != null)
                {
                    PosterViewbox.Visibility = Visibility.Collapsed;
                    PosterImage.Source = image;
                    PosterImage.Visibility = Visibility.Visible;
                }
            }
        }

        private void OnOverlayMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Clicking the overlay cancels, with every data field null.
            _result = new AccountProfile(AccountEditAction.Cancel, null, null, null, null, null, null);
        }

        private void OnAcceptButtonClick(object sender, RoutedEventArgs e)
        {
            // While the masked box is showing, its password is copied to MacTextBox because
            // validation and the result read MacTextBox.Text.
            if (MacPasswordBox.Visibility == Visibility.Visible)
            {
                MacTextBox.Text = MacPasswordBox.Password;
            }

            // Only the first failing check is reported. For example, an empty name gives
            // NameValueMissing even when the address and MAC are also invalid.
            string errorMessage = null;
            if (string.IsNullOrEmpty(NameTextBox.Text))
            {
                errorMessage = "NameValueMissing";
            }
            else
            {
                if (AddressTextBox.Text.IsValidPortal() == false)
                {
                    errorMessage = "InvalidServerAddress";
                }
                else if (MacTextBox.Text.IsValidMac() == false)
                {
                    errorMessage = "InvalidMacAddress";
                }
            }

            if (String.IsNullOrEmpty(errorMessage) == false)
            {
                // The warning runs through the dispatcher at Send priority. The slot stays null,
                // so the page stays open and OpenAsync keeps waiting.
                Dispatcher?.Invoke(async () => await ShowWarningMessage(errorMessage),
                    System.Windows.Threading.DispatcherPriority.Send);
            }
            else
            {
                _result = new AccountProfile(AccountEditAction.OK, NameTextBox.Text, GetPosterPath(),
                    AddressTextBox.Text, MacTextBox.Text, null, null);
            }
        }

        private void OnBackButtonClick(object sender, RoutedEventArgs e)
        {
            // Returns the ShowBigTest action with no data, and skips validation.
            _result = new AccountProfile(AccountEditAction.ShowBigTest, null, null, null, null, null, null);
        }

        private void OnPasswordToggleGridMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The value is copied into the box about to appear before the two are swapped, so
            // switching between masked and plain view keeps the entered MAC.
            if (MacPasswordBox.Visibility != Visibility.Visible)
            {
                MacPasswordBox.Password = MacTextBox.Text;
                MacPasswordBox.Visibility = Visibility.Visible;
                MacTextBox.Visibility = Visibility.Hidden;
                PasswordToggleIcon.Data = (Geometry)FindResource("EyeClosedGeometry");
                PasswordToggleGrid.Height = 16;
            }
            else
            {
                MacTextBox.Text = MacPasswordBox.Password;
                MacTextBox.Visibility = Visibility.Visible;
                MacPasswordBox.Visibility = Visibility.Hidden;
                PasswordToggleIcon.Data = (Geometry)FindResource("EyeOpenGeometry");
                PasswordToggleGrid.Height = 12;
            }
        }

        private void OnPasswordToggleGridMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            PasswordToggleGrid.Background = (System.Windows.Media.SolidColorBrush)FindResource("LogoColor");
        }
        private void OnPasswordToggleGridMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            PasswordToggleGrid.Background = (System.Windows.Media.Brush)FindResource("ButtonGrayGradientColor");
        }

        // user wants to delete current poster and use default
        private void OnDeletePosterButtonClick(object sender, RoutedEventArgs e)
        {
            // Stored as an empty string, which an OK result passes on. The default placeholder
            // replaces the image.
            SetPosterPath(string.Empty);
            PosterImage.Source = null;
            PosterImage.Visibility = Visibility.Collapsed;
            PosterViewbox.Visibility = Visibility.Visible;
        }

        private async Task ShowWarningMessage(string msg)
        {
            // BlurBackground runs only after the message is dismissed.
            await DetailPage.ShowMessageAsync(null, msg, "Warning");
            MainWindow2.BlurBackground();
        }
    }
}
