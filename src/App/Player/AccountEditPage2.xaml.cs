/*
 * Edits an account's name, address and poster image on a WPF page, and reports the user's decision
 * through a static result shared by every instance. OpenAccountAsync shows the page and checks
 * that result every 100 ms until the save, delete or overlay-cancel handler sets it. It then
 * removes the page, resets the result and returns it. For an existing account, the constructor
 * prefills the fields and loads the poster on a background task, sending the image back to the UI
 * thread.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using libmpv.Extensions;
using libmpv.VistaDialog;
using belreren.Classes;

namespace App.Player
{
	public sealed partial class AccountEditPage2 : Page
	{
		private readonly ICommand _clearNameCommand;

		private string _posterPath;

		/// <summary>
		/// A null value means no decision has been made yet; the handlers fill it, and
		/// OpenAccountAsync consumes it and resets it.
		/// </summary>
		private static AccountProfile _result;

		public AccountEditPage2(Account account)
		{
			InitializeComponent();
			_clearNameCommand = new RelayCommand2(ClearNameBox);
			// A null account leaves every field empty, which is the form for a new account.
			if (account != null)
			{
				TitleText.Text = StringResolver.ResolveString(2108079345);
				NameBox.Text = account.Name;
				AddressBox.Text = account.Address;
				// The stored path is set even if the image later fails to load, so saving without
				// changes keeps the existing poster path.
				SetPosterPath(account.Poster);
				if (!account.Poster.IsNullOrEmpty())
				{
					Task.Run(async () =>
					{
						BitmapImage image = await AccountStore.LoadImageAsync(account.Poster);
						if (image != null)
						{
							// The load runs off the UI thread, so the controls are updated only
							// through the dispatcher.
							global::UiDispatcher.InvokeBlocking(() =>
							{
								PosterImage.Source = image;
								PosterImage.Visibility = Visibility.Visible;
								PlaceholderViewbox.Visibility = Visibility.Hidden;
							});
						}
					});
				}
			}
		}

		public ICommand GetClearNameCommand()
		{
			return _clearNameCommand;
		}

		private string GetPosterPath()
		{
			return _posterPath;
		}

		private void SetPosterPath(string path)
		{
			_posterPath = path;
		}

		public static async Task<AccountProfile> OpenAccountAsync(Account account)
		{
			MainWindow2.ShowPage(new AccountEditPage2(account));
			await Task.Run(async () =>
			{
				while (_result == null)
				{
					await Task.Delay(100);
				}
			});
			MainWindow2.RemoveLastPage();
			AccountProfile result = _result;
			// Resetting here means the next call waits for a fresh decision instead of returning
			// this one straight away.
			_result = null;
			return result;
		}

		public void ClearNameBox()
		{
			NameBox.Text = StringExtensions.Empty;
		}

		private void OnOverlayMouseUp(object sender, MouseButtonEventArgs e)
		{
			// A click on the overlay outside the form counts as cancel, with every field null.
			_result = new AccountProfile(AccountEditAction.Cancel, null, null, null, null, null, null);
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			this.Focus();
		}

		private void OnBrowseAddressClick(object sender, RoutedEventArgs e)
		{
			VistaOpenFileDialog vistaOpenFileDialog = new VistaOpenFileDialog
			{
				Multiselect = false,
				Title = StringResolver.ResolveString(2108079381),
				RestoreDirectory = true,
				Filter = StringResolver.ResolveString(2108079398)
			};
			if (AddressBox.Text.Any())
			{
				try
				{
					// GetDirectoryName throws on malformed paths; the exception is swallowed so
					// the dialog still opens with its default folder.
					vistaOpenFileDialog.FileName = System.IO.Path.GetDirectoryName(AddressBox.Text);
				}
				catch
				{
				}
			}
			if (vistaOpenFileDialog.ShowDialog(Application.Current.MainWindow).Value)
			{
				AddressBox.Text = vistaOpenFileDialog.FileName;
			}
		}

		private void OnSaveClick(object sender, RoutedEventArgs e)
		{
			string errorMessage = null;
			// The name is checked first, so when both fields are empty only the name message is
			// shown.
			if (NameBox.Text.IsNullOrEmpty())
			{
				errorMessage = StringResolver.ResolveString(2108080106);
			}
			else if (AddressBox.Text.IsNullOrEmpty())
			{
				errorMessage = StringResolver.ResolveString(2108079485);
			}
			if (!errorMessage.IsNullOrEmpty())
			{
				// On an error _result stays null, so the page stays open and OpenAccountAsync
				// keeps waiting; after the message the background blur is applied again.
				base.Dispatcher?.Invoke<Task>(async () =>
				{
					await DetailPage.ShowMessageAsync(null, errorMessage, StringResolver.ResolveString(2108080015));
					MainWindow2.BlurBackground();
				}, DispatcherPriority.Send);
			}
			else
			{
				_result = new AccountProfile(AccountEditAction.Save, NameBox.Text, GetPosterPath(), AddressBox.Text, null, null, null);
			}
		}

		private void OnDeleteClick(object sender, RoutedEventArgs e)
		{
			_result = new AccountProfile(AccountEditAction.Delete, null, null, null, null, null, null);
		}

		private void OnClearPosterClick(object sender, RoutedEventArgs e)
		{
			// An empty string, not null, is what a save then reports as the poster path.
			this.SetPosterPath(StringExtensions.Empty);
			PosterImage.Source = null;
			PosterImage.Visibility = Visibility.Hidden;
			PlaceholderViewbox.Visibility = Visibility.Visible;
		}

		private async void OnBrowsePosterClick(object sender, RoutedEventArgs e)
		{
			VistaOpenFileDialog vistaOpenFileDialog = new VistaOpenFileDialog
			{
				Multiselect = false,
				Title = StringResolver.ResolveString(2108080003),
				RestoreDirectory = true,
				Filter = StringResolver.ResolveString(2108080041)
			};
			if (vistaOpenFileDialog.ShowDialog(Application.Current.MainWindow).Value)
			{
				SetPosterPath(vistaOpenFileDialog.FileName);
				BitmapImage image = await AccountStore.LoadImageAsync(GetPosterPath());
				// When loading returns null, the new path is still kept but the previous image
				// stays on screen.
				if (image != null)
				{
					PlaceholderViewbox.Visibility = Visibility.Hidden;
					PosterImage.Source = image;
					PosterImage.Visibility = Visibility.Visible;
				}
			}
		}
	}
}
