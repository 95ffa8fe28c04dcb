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

		public bool IsListView;

		internal Slider SizeSlider;

		internal Grid ViewToggleGrid;

		internal Path ViewToggleIcon;

		internal Grid SortToggleGrid;

		internal Path SortToggleIcon;

		internal Grid AddGrid;

		internal MenuItem AddPortalItem;

		internal MenuItem AddXtreamItem;

		internal MenuItem AddPlaylistItem;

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
			IsListView = MainWindow2.Settings.Instance.AccountView;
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
			Storyboard clone = ((Storyboard)FindResource(StringResolver.ResolveString(2108065432))).Clone();
			if (SortState < 2)
			{
				SortState++;
			}
			else
			{
				SortState = 0;
			}
			clone.Completed += delegate
			{
				((Storyboard)FindResource(StringResolver.ResolveString(2108065401))).Begin(SortToggleGrid);
				ApplySortState();
			};
			clone.Begin(SortToggleGrid);
		}

		public void ApplySortState()
		{
			MainWindow2.Settings.Instance.SortType = SortState;
			bool ascending = SortState == 1;
			switch (SortState)
			{
			case 0:
				_page.ShowTilesUnsorted();
				_page.ShowListUnsorted();
				break;
			case 1:
				_page.ShowTilesByName(ascending);
				_page.ShowListByName(ascending);
				break;
			case 2:
				_page.ShowTilesByName(ascending);
				_page.ShowListByName(ascending);
				break;
			}
		}

		public async Task ToggleViewAsync()
		{
			_page.tileGrid.Opacity = 0.0;
			_page.listPanel.Opacity = 0.0;
			if (IsListView)
			{
				ViewToggleIcon.Data = (Geometry)FindResource(StringResolver.ResolveString(2108065986));
				await _page.ShowTileViewAsync();
				IsListView = false;
			}
			else
			{
				ViewToggleIcon.Data = (Geometry)FindResource(StringResolver.ResolveString(2108066028));
				await _page.ShowListViewAsync();
				IsListView = true;
			}
			MainWindow2.Settings.Instance.AccountView = IsListView;
			ApplySortState();
		}

		private void OnViewToggleMouseUp(object sender, MouseButtonEventArgs e)
		{
			Storyboard clone = ((Storyboard)FindResource(StringResolver.ResolveString(2108065432))).Clone();
			clone.Completed += async delegate
			{
				((Storyboard)FindResource(StringResolver.ResolveString(2108065401))).Begin(ViewToggleIcon);
				await ToggleViewAsync();
			};
			clone.Begin(ViewToggleIcon);
		}

		private void OnAddGridMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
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

		private async void OnAddPortalClick(object sender, RoutedEventArgs e)
		{
			AccountProfile profile = await AccountEditPage.OpenAsync(null);
			if (profile.GetAction() == AccountEditAction.Save)
			{
				if (!AccountStore.GetAccounts().AnyEnumerable((Account x) => x.Mac == profile.GetMac() && x.Name == profile.Name && x.Address == profile.GetAddress()))
				{
					await MainWindow2.SaveAccountsAsync(new List<Account>
					{
						new Account
						{
							Name = profile.Name,
							Poster = profile.GetPoster(),
							Address = profile.GetAddress(),
							Mac = profile.GetMac(),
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

		private async void OnAddXtreamClick(object sender, RoutedEventArgs e)
		{
			AccountProfile profile = await AccountEditPage3.ShowAccountDialogAsync(null);
			if (profile.GetAction() == AccountEditAction.Save)
			{
				if (!AccountStore.GetAccounts().AnyEnumerable((Account x) => x.Mac == (profile.GetMac() ?? StringExtensions.Empty) && x.Name == profile.Name && x.Address == profile.GetAddress() && x.Username == profile.GetUsername() && x.Password == profile.Password))
				{
					await MainWindow2.SaveAccountsAsync(new List<Account>
					{
						new Account
						{
							Name = profile.Name,
							Poster = profile.GetPoster(),
							Mac = StringExtensions.Empty,
							Address = profile.GetAddress(),
							Username = profile.GetUsername(),
							Password = profile.Password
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

		private async void OnAddPlaylistClick(object sender, RoutedEventArgs e)
		{
			AccountProfile profile = await AccountEditPage2.OpenAccountAsync(null);
			if (profile.GetAction() == AccountEditAction.Save)
			{
				if (!AccountStore.GetAccounts().AnyEnumerable((Account x) => x.Name == profile.Name && x.Address == profile.GetAddress()))
				{
					await MainWindow2.SaveAccountsAsync(new List<Account>
					{
						new Account
						{
							Name = profile.Name,
							Poster = profile.GetPoster(),
							Mac = StringExtensions.Empty,
							Address = profile.GetAddress(),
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
				ViewToggleGrid = (Grid)target;
				ViewToggleGrid.MouseUp += OnViewToggleMouseUp;
				break;
			case 4:
				ViewToggleIcon = (Path)target;
				break;
			case 5:
				SortToggleGrid = (Grid)target;
				SortToggleGrid.MouseUp += OnSortToggleMouseUp;
				break;
			case 6:
				SortToggleIcon = (Path)target;
				break;
			case 7:
				AddGrid = (Grid)target;
				AddGrid.MouseLeftButtonDown += OnAddGridMouseLeftButtonDown;
				break;
			case 8:
				AddPortalItem = (MenuItem)target;
				AddPortalItem.Click += OnAddPortalClick;
				break;
			case 9:
				AddXtreamItem = (MenuItem)target;
				AddXtreamItem.Click += OnAddXtreamClick;
				break;
			case 10:
				AddPlaylistItem = (MenuItem)target;
				AddPlaylistItem.Click += OnAddPlaylistClick;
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
