using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using libmpv.Extensions;
using belreren.Classes;

namespace App.Player
{
	public sealed partial class AccountsPage : UserControl
	{
		private readonly bool _isStartup;

		private List<Account> _accounts = new List<Account>();

		public AccountsPage(bool isStartup)
		{
			InitializeComponent();
			_isStartup = isStartup;
		}

		/// <summary>
		/// ShowListViewAsync and ShowTileViewAsync only load and switch panels. Filling them
		/// happens in ApplySortState, so that call must come after them.
		/// </summary>
		private async void OnLoaded(object sender, RoutedEventArgs e)
		{
			AccountListView toolbar = new AccountListView(this);
			TextBindingState item = new TextBindingState();
			item.SetTitle("Accounts");
			item.SetToolbar(toolbar);
			// Re-running the current sort also re-runs the search filter, so a new search text
			// updates the shown items.
			item.SetSearchHandler(delegate
			{
				toolbar.ApplySortState();
			});
			MainWindow2.ShowTitleBar(item);
			if (_isStartup)
			{
				FadeIn(this);
			}
			if (MainWindow2.Settings.Instance.AccountView)
			{
				await ShowListViewAsync();
			}
			else
			{
				await ShowTileViewAsync();
			}
			toolbar.ApplySortState();
		}

		public void SetTileSize(double size)
		{
			MainWindow2.Settings.Instance.AccountSize = size;
			// Only tiles are resized; the list view ignores this size.
			foreach (FrameworkElement tile in tileGrid.Children)
			{
				tile.Width = size;
				tile.Height = size;
			}
		}

		// tile view
		public async Task ShowTileViewAsync()
		{
			// The file is read off the UI thread; AccountStore's lock serialises it with writes.
			_accounts = await Task.Run(() => AccountStore.GetAccounts());
			listPanel.Visibility = Visibility.Collapsed;
			tileScroller.Visibility = Visibility.Visible;
		}

		// list view
		public async Task ShowListViewAsync()
		{
			_accounts = await Task.Run(() => AccountStore.GetAccounts());
			tileScroller.Visibility = Visibility.Collapsed;
			listPanel.Visibility = Visibility.Visible;
		}

		// sort state 0: the order the accounts were added
		public void ShowTilesUnsorted()
		{
			ShowTiles(_accounts);
		}

		public void ShowListUnsorted()
		{
			ShowList(_accounts);
		}

		// sort state 1: by name, 2: by name descending
		public void ShowTilesByName(bool ascending)
		{
			ShowTiles(SortByName(ascending));
		}

		public void ShowListByName(bool ascending)
		{
			ShowList(SortByName(ascending));
		}

		private IEnumerable<Account> SortByName(bool ascending)
		{
			// Null names are accepted by OrderBy and are placed first when ascending.
			return ascending ? _accounts.OrderBy(x => x.Name) : _accounts.OrderByDescending(x => x.Name);
		}

		// only the accounts whose name holds the window's search text; the window shows their count
		private List<Account> Search(IEnumerable<Account> accounts)
		{
			string text = MainWindow2.GetSearchText() ?? StringExtensions.Empty;
			// A null name counts as empty. An empty search text matches every account, since
			// IndexOf of "" is 0.
			List<Account> shown = accounts.Where(x => (x.Name ?? StringExtensions.Empty).IndexOf(text, StringComparison.OrdinalIgnoreCase) != -1).ToList();
			MainWindow2.SetCount(shown.Count);
			return shown;
		}

		private void ShowTiles(IEnumerable<Account> accounts)
		{
			tileGrid.Children.Clear();
			foreach (Account account in Search(accounts))
			{
				AccountTileControl tile = new AccountTileControl
				{
					Width = MainWindow2.Settings.Instance.AccountSize,
					Height = MainWindow2.Settings.Instance.AccountSize,
					Margin = new Thickness(4)
				};
				tile.Bind(account);
				// Opening the account is the tile's default click action.
				tile.MouseLeftButtonUp += async delegate
				{
					await OpenAccountAsync(account);
				};
				tile.EditGrid.MouseLeftButtonUp += async delegate (object sender, MouseButtonEventArgs e)
				{
					// Marked handled so the click does not bubble to the tile and also open the
					// account.
					e.Handled = true;
					await EditAccountAsync(account);
				};
				tile.DeleteGrid.MouseLeftButtonUp += delegate (object sender, MouseButtonEventArgs e)
				{
					e.Handled = true;
					DeleteAccount(account);
				};
				tileGrid.Children.Add(tile);
			}
			FadeIn(tileGrid);
		}

		private void ShowList(IEnumerable<Account> accounts)
		{
			listPanel.ItemsSource = Search(accounts);
			FadeIn(listPanel);
		}

		private void FadeIn(FrameworkElement element)
		{
			((Storyboard)FindResource(StringResolver.ResolveString(2108065401))).Begin(element);
		}

		private async void OnListDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (listPanel.SelectedItem is Account account)
			{
				await OpenAccountAsync(account);
			}
		}

		private async void OnListEditClick(object sender, RoutedEventArgs e)
		{
			await EditAccountAsync((Account)((FrameworkElement)sender).DataContext);
		}

		private void OnListDeleteClick(object sender, RoutedEventArgs e)
		{
			DeleteAccount((Account)((FrameworkElement)sender).DataContext);
		}

		private static async Task OpenAccountAsync(Account account)
		{
			LoadingPage loadingPage = new LoadingPage();
			loadingPage.CancelButton.Visibility = Visibility.Hidden;
			MainWindow2.ShowPage(loadingPage);
			PlaylistRequest request = null;
			try
			{
				// Any failure is swallowed and leaves request null, which leads to the "Unable to
				// open" message below.
				request = await Task.Run(() => LoadPlaylistAsync(account, default(CancellationToken)));
			}
			catch (Exception)
			{
			}
			loadingPage.IsArcsActive = false;
			MainWindow2.RemoveLastPage();
			// Kind '0', or a 'P' playlist with no entries, counts as a failed open.
			if (request == null || request.GetKindCode() == '0' || (request.GetKindCode() == 'P' && (request.GetFirstList() == null || request.GetFirstList().Count == 0)))
			{
				await DetailPage.ShowMessageAsync(null, "Unable to open " + account.Name, StringResolver.ResolveString(2108080015));
			}
			else
			{
				MainWindow2.ShowPage(new MainPage(account, request));
			}
		}

		// MAG portal when the account has a MAC, Xtream Codes when it has a user, else an M3U playlist (URL or file)
		private static async Task<PlaylistRequest> LoadPlaylistAsync(Account account, CancellationToken token)
		{
			// Relies on Mac and Username being non-null. The save paths shown here replace null
			// with empty.
			if (account.Mac.Any())
			{
				return await ChannelService.LoadPortalAsync(account.Address, account.Mac, token);
			}
			if (account.Username.Any())
			{
				Uri uri = new Uri(account.Address);
				return await XtreamApi.LoadXtreamPlaylistAsync(uri.Host, uri.Port.ToString(), account.Username, account.Password, token);
			}
			IList list = account.Address.IsHttp() ? await PlaylistService.LoadFromUrlAsync(account.Address, token) : await PlaylistService.LoadFromFileAsync(account.Address, token);
			return new PlaylistRequest(account.Name, list, null, null, 'P', null, null, null, null);
		}

		private static async Task EditAccountAsync(Account account)
		{
			AccountProfile profile;
			// Uses the same routing as LoadPlaylistAsync, so each account opens in the editor for
			// its kind.
			if (account.Mac.Any())
			{
				profile = await AccountEditPage.OpenAsync(account);
			}
			else if (account.Username.Any())
			{
				profile = await AccountEditPage3.ShowAccountDialogAsync(account);
			}
			else
			{
				profile = await AccountEditPage2.OpenAccountAsync(account);
			}
			if (profile.GetAction() == AccountEditAction.Delete)
			{
				AccountStore.DeleteAccount(account);
			}
			else if (profile.GetAction() == AccountEditAction.Save)
			{
				// The old entry is found by all its fields, so this fails if the file changed
				// since _accounts was read.
				AccountStore.UpdateAccount(account, new Account
				{
					Name = profile.Name,
					Poster = profile.GetPoster(),
					Address = profile.GetAddress(),
					Mac = profile.GetMac() ?? StringExtensions.Empty,
					Username = profile.GetUsername() ?? StringExtensions.Empty,
					Password = profile.Password ?? StringExtensions.Empty
				});
			}
			else
			{
				// Cancel, Close and other results leave the store alone and skip the page rebuild.
				return;
			}
			// A fresh page re-reads the file, so the change just written is shown.
			MainWindow2.ShowElement(new AccountsPage(false));
		}

		private static void DeleteAccount(Account account)
		{
			AccountStore.DeleteAccount(account);
			MainWindow2.ShowElement(new AccountsPage(false));
		}
	}
}
