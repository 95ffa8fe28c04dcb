/*
 * Provides a page for creating or editing an account's name, address, username, password and
 * poster. The page reports its result through a static AccountProfile slot. ShowAccountDialogAsync
 * shows the page and polls that slot every 100 ms until the overlay, Save or Cancel handler fills
 * it; then it removes the page, resets the slot and returns the profile. The password lives in a
 * masked PasswordBox and a plain PasswordTextBox, and the two are copied into each other whenever
 * either switches. The poster path is kept in a field, and its preview image loads asynchronously.
 */
using System;
using belreren.Classes;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using libmpv.Extensions;
using libmpv.VistaDialog;
using Microsoft.Win32;
using System.Windows.Input;
using belreren;

namespace App.Player
{
    public sealed partial class AccountEditPage3 : Page
    {
        /// <summary>
        /// Poster path passed on save. It holds the account's poster when editing, a chosen file
        /// after picking, an empty string after clearing, and stays null for a new account until
        /// one of those happens.
        /// </summary>
        private string posterPath;

        /// <summary>
        /// Shared result slot, where null means no choice yet. It is static, so it is shared by
        /// every page instance, and ShowAccountDialogAsync resets it to null after reading so the
        /// next call waits again.
        /// </summary>
        private static AccountProfile profileResult;

        public AccountEditPage3(Account account)
        {
            InitializeComponent();

            // The commands wrap the clear methods so XAML can bind to them.
            ClearNameCommand = new RelayCommand2(ClearName);
            ClearAddressCommand = new RelayCommand2(ClearAddress);
            ClearUsernameCommand = new RelayCommand2(ClearUsername);

            // With a null account, the title and fields keep their XAML defaults.
            if (account != null)
            {
                TitleText.Text = Translation.login_page_title2;
                NameBox.Text = account.Name;
                AddressBox.Text = account.Address;
                UsernameBox.Text = account.Username;
                PasswordBox.Password = account.Password;
                PasswordTextBox.Text = account.Password;
                this.SetPosterPath(account.Poster);
                if (!account.Poster.IsNullOrEmpty())
                {
                    // The image loads off the UI thread, and the visual changes are marshalled
                    // back because WPF controls can only be changed on their owning thread. If the
                    // load yields null, the placeholder stays visible.
                    Task.Run(async () =>
                    {
                        BitmapImage bmp = await AccountStore.LoadImageAsync(account.Poster);
                        if (bmp != null)
                        {
                            UiDispatcher.InvokeBlocking(() =>
                            {
                                PosterPlaceholder.Visibility = Visibility.Collapsed;
                                PosterImage.Source = bmp;
                                PosterImage.Visibility = Visibility.Visible;
                            });
                        }
                    });   
                }
            }
        }

        public ICommand ClearNameCommand
        {
            get;
            private set;
        }

        public ICommand ClearAddressCommand
        {
            get;
            private set;
        }

        public ICommand ClearUsernameCommand
        {
            get;
            private set;
        }

        private string GetPosterPath() => this.posterPath;

        private void SetPosterPath(string path) => this.posterPath = path;

        public static async Task<AccountProfile> ShowAccountDialogAsync(Account account)
        {
            // The page is pushed before polling starts, and RemoveLastPage later expects it to be
            // the top page.
            MainWindow2.ShowPage(new AccountEditPage3(account));

            // The polling loop runs on the thread pool, and awaiting it frees the caller while any
            // handler sets profileResult.
            await Task.Run(async () =>
            {
                while (profileResult == null)
                {
                    await Task.Delay(100);
                }
            });

            MainWindow2.RemoveLastPage();

            AccountProfile result = profileResult;
            profileResult = null;
            return result;
        }
        public void ClearName()
        {
            NameBox.Text = string.Empty;
        }

        public void ClearAddress()
        {
            AddressBox.Text = string.Empty;

        }

        public void ClearUsername()
        {
            UsernameBox.Text = string.Empty;
        }

        /// <summary>
        /// Clicking the overlay closes the page with every profile field null.
        /// </summary>
        private void OnOverlayMouseUp(object sender, MouseButtonEventArgs e)
        {
            profileResult = new AccountProfile(AccountEditAction.Close, null, null, null, null, null, null);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            this.Focus();
        }

        private void OnSaveClick(object sender, RoutedEventArgs e)
        {
            // Validation and save read PasswordTextBox, so when the masked box is showing, its
            // newest value is copied over first.
            if (PasswordBox.Visibility == Visibility.Visible)
            {
                PasswordTextBox.Text = PasswordBox.Password;
            }

            string message = null;

            // The checks run in order and only the first failure is reported; for example, an
            // empty name with a bad address shows only the name error.
            if (NameBox.Text.IsNullOrEmpty())
            {
                message = Translation.login_err_name;
            }
            else if (!AddressBox.Text.IsValidPortal())
            {
                message = Translation.login_err_add;
            }
            else if (UsernameBox.Text.IsNullOrEmpty())
            {
                message = Translation.login_err_user;
            }
            else if (PasswordTextBox.Text.IsNullOrEmpty())
            {
                message = Translation.login_err_pass;
            }

            if (!message.IsNullOrEmpty())
            {
                // The message is shown at Send priority and the background is blurred again once
                // it completes. The click handler does not wait for the message to be dismissed,
                // and no result is set, so the dialog stays open.
                this.Dispatcher?.Invoke<Task>(async () =>
                {
                    await DetailPage.ShowMessageAsync(null, message, StringResolver.ResolveString(2108080015));
                    MainWindow2.BlurBackground();
                }, DispatcherPriority.Send);
            }
            else
            {
                // The fifth profile argument is always null here.
                profileResult = new AccountProfile(AccountEditAction.Save, NameBox.Text, this.GetPosterPath(), AddressBox.Text, null, UsernameBox.Text, PasswordTextBox.Text);
            }
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            profileResult = new AccountProfile(AccountEditAction.Cancel, null, null, null, null, null, null);
        }

        private void OnClearPosterClick(object sender, RoutedEventArgs e)
        {
            // An empty string, rather than null, is stored to mark the poster as removed.
            this.SetPosterPath(string.Empty);
            PosterImage.Source = null;
            PosterImage.Visibility = Visibility.Collapsed;
            PosterPlaceholder.Visibility = Visibility.Visible;
        }

        private async void OnChoosePosterClick(object sender, RoutedEventArgs e)
        {
    		var dialog = new VistaOpenFileDialog
            {
                Multiselect = false,
            };

            dialog.Title = Translation.login_poster;
            dialog.RestoreDirectory = true;
            // The filter restricts the choice to .jpg and .png files.
            dialog.Filter = Translation.All_supported_formats + @" (*.jpg;*.png)|*.jpg;*.png";
	
	        //only single selection is possible
            if (dialog.ShowDialog(System.Windows.Application.Current.MainWindow).Value)
            {
            	// The path is stored before loading, so if the image fails to load, the new path
            	// is still saved while the old preview remains.
            	this.SetPosterPath(dialog.FileName);
            	BitmapImage image = await AccountStore.LoadImageAsync(this.GetPosterPath());
                if (image!=null)
            	{
            		PosterPlaceholder.Visibility=Visibility.Collapsed;
            		PosterImage.Source=image;
            		PosterImage.Visibility=Visibility.Visible;	
            	}
            }
        }

        /// <summary>
        /// Before switching, the value is copied from the visible control into the one about to be
        /// shown so both hold the same password. The toggle height changes with the icon: 16 for
        /// the closed eye and 12 for the open eye.
        /// </summary>
        private void OnPasswordToggleMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (PasswordBox.Visibility != Visibility.Visible)
            {
                PasswordBox.Password = PasswordTextBox.Text;

                PasswordBox.Visibility = Visibility.Visible;
                PasswordTextBox.Visibility = Visibility.Hidden;

                EyeIcon.Data = (System.Windows.Media.Geometry)this.FindResource("EyeClosedGeometry");

                PasswordToggle.Height = 16;
            }
            else
            {
                PasswordTextBox.Text = PasswordBox.Password;

                PasswordTextBox.Visibility = Visibility.Visible;
                PasswordBox.Visibility = Visibility.Hidden;

                EyeIcon.Data = (System.Windows.Media.Geometry)this.FindResource("EyeOpenGeometry");

                PasswordToggle.Height = 12;
            }
        }

        private void OnPasswordToggleMouseEnter(object sender, MouseEventArgs e)
        {
            // The hover brush is swapped in on enter and restored to the text box background on
            // leave.
            PasswordToggle.Background = (SolidColorBrush)this.FindResource("SolidColorBrush.Background.MouseOver");
        }

        private void OnPasswordToggleMouseLeave(object sender, MouseEventArgs e)
        {
            PasswordToggle.Background = (Brush)this.FindResource("SolidColorBrush.TextBox.Background");
        }
    }
}
