using libmpv.Extensions;
using belreren;
using belreren.Classes;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace App.Player
{
	public sealed class AccountListView : UserControl, INotifyPropertyChanged, IComponentConnector
	{
		private readonly AccountsPage _page;

		private int _sortState;

		public bool IsAccountView;

		internal Slider SizeSlider;

		internal Grid AccountGrid;

		internal Path AccountIcon;

		internal Grid ViewToggleGrid;

		internal Path ViewToggleIcon;

		internal Grid SortGrid;

		internal MenuItem OnSortByNameClicked;

		internal MenuItem SortByDateItem;

		internal MenuItem SortByStatusItem;

		private bool _contentLoaded;
		public int SortState
		{
			get
			{
				return _sortState;
			}
			set
			{
				_sortState = value;
				OnPropertyChanged(StringResolver.ResolveString(2108066040));
			}
		}

		public AccountListView(AccountsPage page)
		{
			InitializeComponent();
			_page = page;
			SortState = MainWindow2.Settings.Instance.SortType;
			if (SortState > 2 || SortState < 0)
			{
				SortState = 0;
				MainWindow2.Settings.Instance.SortType = 0;
			}
			IsAccountView = MainWindow2.Settings.Instance.AccountView;
		}

		private void OnSizeSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			_page.SetTileSize(SizeSlider.Value);
		}

		private void OnGridLoaded(object sender, RoutedEventArgs e)
		{
			SizeSlider.Value = MainWindow2.Settings.Instance.AccountSize;
			SizeSlider.ValueChanged += OnSizeSliderValueChanged;
		}

		private void OnSortToggleMouseUp(object sender, MouseButtonEventArgs e)
		{
			Storyboard storyboard = (Storyboard)FindResource(StringResolver.ResolveString(2108065432));
			Storyboard clone = storyboard.Clone();
			if (SortState < 2)
			{
				int num = SortState + 1;
				SortState = num;
			}
			else
			{
				SortState = 0;
			}
			clone.Completed += delegate
			{
				((Storyboard)FindResource(StringResolver.ResolveString(2108065401))).Begin(ViewToggleGrid);
				ApplySortState();
			};
			clone.Begin(ViewToggleGrid);
		}

		public void ApplySortState()
		{
			MainWindow2.Settings.Instance.SortType = SortState;
			bool num2 = SortState == 1;
			switch (SortState)
			{
			case 0:
				_page.AnimateListOut();
				_page.AnimateListReload();
				break;
			case 1:
				_page.AnimateTiles(num2);
				_page.AnimateListSort(num2);
				break;
			case 2:
				_page.AnimateTiles(num2);
				_page.AnimateListSort(num2);
				break;
			}
		}

		public async Task ToggleViewAsync()
		{
			_page.tileGrid.Opacity = 0.0;
			_page.listPanel.Opacity = 0.0;
			if (IsAccountView)
			{
				AccountIcon.Data = (Geometry)FindResource(StringResolver.ResolveString(2108065986));
				await _page.RefreshAsync();
				IsAccountView = false;
			}
			else
			{
				AccountIcon.Data = (Geometry)FindResource(StringResolver.ResolveString(2108066028));
				await _page.ReloadAsync();
				IsAccountView = true;
			}
			MainWindow2.Settings.Instance.AccountView = IsAccountView;
			ApplySortState();
		}

		private void OnAccountGridMouseUp(object sender, MouseButtonEventArgs e)
		{
			Storyboard storyboard = (Storyboard)FindResource(StringResolver.ResolveString(2108065432));
			Storyboard clone = storyboard.Clone();
			clone.Completed += async delegate
			{
				Storyboard storyboard2 = (Storyboard)FindResource(StringResolver.ResolveString(2108065401));
				storyboard2.Begin(AccountIcon);
				await ToggleViewAsync();
			};
			clone.Begin(AccountIcon);
		}

		private void OnSortGridMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			Grid grid = sender as Grid;
			if (grid != null && grid.ContextMenu != null)
			{
				grid.ContextMenu.Visibility = Visibility.Visible;
				grid.ContextMenu.PlacementTarget = grid;
				grid.ContextMenu.Placement = PlacementMode.Bottom;
				grid.ContextMenu.IsOpen = !grid.ContextMenu.IsOpen;
			}
		}

		private async void OnAddLoadedAccountClick(object sender, RoutedEventArgs e)
		{
			AccountProfile tx = await AccountEditPage.OpenAsync(null);
			if (tx.GetAction() == AccountEditAction.Save)
			{
				if (!AccountStore.GetAccounts().AnyEnumerable((Account x) => x.Mac == tx.GetMac() && x.Name == tx.Name && x.Address == tx.GetAddress()))
				{
					await MainWindow2.SaveAccountsAsync(new List<Account>
					{
						new Account
						{
							Name = tx.Name,
							Poster = tx.GetPoster(),
							Address = tx.GetAddress(),
							Mac = tx.GetMac(),
							Username = StringExtensions.Empty,
							Password = StringExtensions.Empty
						}
					});
					MainWindow2.ShowElement(new AccountsPage(false));
				}
				else
				{
					await DetailPage.ShowMessageAsync(null, base.Name + StringResolver.ResolveString(2108065980), StringResolver.ResolveString(2108080015));
				}
			}
		}

		private async void OnAddMenuAccountClick(object sender, RoutedEventArgs e)
		{
			AccountProfile tx = await AccountEditPage3.ShowAccountDialogAsync(null);
			if (tx.GetAction() == AccountEditAction.Save)
			{
				if (!AccountStore.GetAccounts().AnyEnumerable((Account x) => x.Mac == (tx.GetMac() ?? StringExtensions.Empty) && x.Name == tx.Name && x.Address == tx.GetAddress() && x.Username == tx.GetUsername() && x.Password == tx.Password))
				{
					await MainWindow2.SaveAccountsAsync(new List<Account>
					{
						new Account
						{
							Name = tx.Name,
							Poster = tx.GetPoster(),
							Mac = StringExtensions.Empty,
							Address = tx.GetAddress(),
							Username = tx.GetUsername(),
							Password = tx.Password
						}
					});
					MainWindow2.ShowElement(new AccountsPage(false));
				}
				else
				{
					await DetailPage.ShowMessageAsync(null, base.Name + StringResolver.ResolveString(2108065980), StringResolver.ResolveString(2108080015));
				}
			}
		}

		private async void OnAddClickedAccountClick(object sender, RoutedEventArgs e)
		{
			AccountProfile tx = await AccountEditPage2.OpenAccountAsync(null);
			if (tx.GetAction() == AccountEditAction.Save)
			{
				if (!AccountStore.GetAccounts().AnyEnumerable((Account x) => x.Name == tx.Name && x.Address == tx.GetAddress()))
				{
					await MainWindow2.SaveAccountsAsync(new List<Account>
					{
						new Account
						{
							Name = tx.Name,
							Poster = tx.GetPoster(),
							Mac = StringExtensions.Empty,
							Address = tx.GetAddress(),
							Username = StringExtensions.Empty,
							Password = StringExtensions.Empty
						}
					});
					MainWindow2.ShowElement(new AccountsPage(false));
				}
				else
				{
					await DetailPage.ShowMessageAsync(null, base.Name + StringResolver.ResolveString(2108065980), StringResolver.ResolveString(2108080015));
				}
			}
		}

		private void OnSizeSliderMouseWheel(object sender, MouseWheelEventArgs e)
		{
			if (e.Delta > 0)
			{
				SizeSlider.Value++;
			}
			else
			{
				SizeSlider.Value--;
			}
		}

		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[DebuggerNonUserCode]
		public void InitializeComponent()
		{
			if (!_contentLoaded)
			{
				_contentLoaded = true;
				Uri resourceLocator = new Uri(StringResolver.ResolveString(2108066056), UriKind.Relative);
				Application.LoadComponent(this, resourceLocator);
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 1:
				((Grid)target).Loaded += OnGridLoaded;
				break;
			case 2:
				SizeSlider = (Slider)target;
				SizeSlider.MouseWheel += OnSizeSliderMouseWheel;
				break;
			case 3:
				AccountGrid = (Grid)target;
				AccountGrid.MouseUp += OnAccountGridMouseUp;
				break;
			case 4:
				AccountIcon = (Path)target;
				break;
			case 5:
				ViewToggleGrid = (Grid)target;
				ViewToggleGrid.MouseUp += OnSortToggleMouseUp;
				break;
			case 6:
				ViewToggleIcon = (Path)target;
				break;
			case 7:
				SortGrid = (Grid)target;
				SortGrid.MouseLeftButtonDown += OnSortGridMouseLeftButtonDown;
				break;
			case 8:
				OnSortByNameClicked = (MenuItem)target;
				OnSortByNameClicked.Click += OnAddLoadedAccountClick;
				break;
			case 9:
				SortByDateItem = (MenuItem)target;
				SortByDateItem.Click += OnAddMenuAccountClick;
				break;
			case 10:
				SortByStatusItem = (MenuItem)target;
				SortByStatusItem.Click += OnAddClickedAccountClick;
				break;
			default:
				_contentLoaded = true;
				break;
			}
		}
	}
	[ValueConversion(typeof(string), typeof(Visibility))]
	public sealed class VisibilityFromStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			string text = value as string;
			if (text != null)
			{
				return (!text.IsNullOrEmpty()) ? Visibility.Visible : Visibility.Collapsed;
			}
			return Visibility.Collapsed;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}
}
