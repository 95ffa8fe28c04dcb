namespace App.Player
{
    using libmpv.Extensions;
    using belreren.Classes;
    using belreren.Config;
    using belreren.Themes;
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Net.NetworkInformation;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;

    public sealed partial class MainWindow2 : Window, IComponentConnector
    {
        public static SettingsMng Settings = null;
        public static FileLogger Log = null;

        string GetVersionText() => versionText;
        void SetVersionText(string value) => versionText = value;

        public MainWindow2(string[] args)
        {
            this.InitializeComponent();
            Storyboard.SetTarget((Storyboard)this.FindResource(StringResolver.ResolveString(2108065746)), this.backgroundBlur);
            Storyboard.SetTarget((Storyboard)this.FindResource(StringResolver.ResolveString(2108065785)), this.backgroundBlur);
            Settings = new SettingsMng();
            Settings.LoadConfig();
            this.RootWindow.Height = Settings.Instance.Height;
            this.RootWindow.Width = Settings.Instance.Width;
            if (Settings.Instance.IsMaximized)
            {
                this.RootWindow.WindowState = WindowState.Maximized;
            }
            Theme theme;
            if (Settings.Instance.Theme.FirstOrDefault() != 'D')
            {
                theme = Theme.FromName(Settings.Instance.Theme);
                if (theme != null)
                {
                    StyleManager.SetAppTheme(theme);
                }
            }
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            this.SetVersionText(String.Format(StringResolver.ResolveString(2108065519), version.Major, version.Minor, version.Build, version.Revision));
            this.RootWindow.Title = String.Format(this.RootWindow.Title, this.GetVersionText());
            Rect workArea = SystemParameters.WorkArea;
            this.RootWindow.Left = (workArea.Width - this.RootWindow.Width) / 2.0 + workArea.Left;
            this.RootWindow.Top = (workArea.Height - this.RootWindow.Height) / 2.0 + workArea.Top;
            this.RootWindow.Loaded += delegate (object sender, RoutedEventArgs e)
            {
                Task.Run(new Func<Task>(CheckAndNotifyAsync));
            };
        }

        static async Task CheckAndNotifyAsync()
        {
            bool online = await IsInternetReachableAsync();
            if (!online)
            {
                UiDispatcher.InvokeBlocking(delegate ()
                {
                    ExceptionMessageBoxView.Show(StringResolver.ResolveString(2108065819), StringResolver.ResolveString(2108065846), null);
                    MainWindow2.ShowPage(new SplashPage());
                });
                return;
            }
            await UiDispatcher.InvokeForResult(new Func<Task>(AutoUpdateAsync), DispatcherPriority.Send);
        }

        static async Task AutoUpdateAsync()
        {
            if (Settings.Instance.AutoUpdate)
            {
                await UpdateChecker.CheckForUpdateAsync();
            }

            MainWindow2.ShowElement(new AccountsPage(true));
        }

        public static MainWindow2.ConfigKey ToggleWindowMode(MainWindow2.ConfigKey mode)
        {
            MainWindow2 window = System.Windows.Application.Current?.MainWindow as MainWindow2;
            window?.ApplyWindowMode(mode);
            return (window != null) ? window.windowMode : MainWindow2.ConfigKey.Normal;
        }

        public void ApplyWindowMode(MainWindow2.ConfigKey mode)
        {
            if (this.windowMode == mode)
            {
                mode = MainWindow2.ConfigKey.Normal;
            }
            if (this.windowMode == MainWindow2.ConfigKey.Normal && mode == MainWindow2.ConfigKey.Normal)
            {
                return;
            }
            if ((this.windowMode == MainWindow2.ConfigKey.FullScreen && mode == MainWindow2.ConfigKey.PictureInPicture) || (this.windowMode == MainWindow2.ConfigKey.PictureInPicture && mode == MainWindow2.ConfigKey.FullScreen))
            {
                this.ApplyWindowMode(MainWindow2.ConfigKey.Normal);
            }
            if (this.windowMode == MainWindow2.ConfigKey.PictureInPicture)
            {
                Settings.Instance.PipWidth = this.RootWindow.Width;
                Settings.Instance.PipHeight = this.RootWindow.Height;
                Settings.Instance.PipLeft = this.RootWindow.Left;
                Settings.Instance.PipTop = this.RootWindow.Top;
                this.RootWindow.Top = this.windowSnapshot.Top;
                this.RootWindow.Left = this.windowSnapshot.Left;
            }
            switch (mode)
            {
                case MainWindow2.ConfigKey.FullScreen:
                    MainWindow2.WindowSnapshot fullScreenSnapshot = new MainWindow2.WindowSnapshot();
                    fullScreenSnapshot.SetWidth(this.RootWindow.Width);
                    fullScreenSnapshot.SetHeight(this.RootWindow.Height);
                    fullScreenSnapshot.SetState(this.RootWindow.WindowState);
                    this.windowSnapshot = fullScreenSnapshot;
                    this.RootWindow.Visibility = Visibility.Collapsed;
                    this.RootWindow.Topmost = true;
                    this.RootWindow.WindowStyle = WindowStyle.None;
                    this.RootWindow.ResizeMode = ResizeMode.NoResize;
                    this.RootWindow.WindowState = WindowState.Maximized;
                    this.RootWindow.Visibility = Visibility.Visible;
                    break;
                case MainWindow2.ConfigKey.PictureInPicture:
                    MainWindow2.WindowSnapshot pipSnapshot = new MainWindow2.WindowSnapshot();
                    pipSnapshot.SetWidth(this.RootWindow.Width);
                    pipSnapshot.SetHeight(this.RootWindow.Height);
                    pipSnapshot.SetState(this.RootWindow.WindowState);
                    pipSnapshot.Left = this.RootWindow.Left;
                    pipSnapshot.Top = this.RootWindow.Top;
                    this.windowSnapshot = pipSnapshot;
                    double pipLeft = Settings.Instance.PipLeft;
                    double pipTop = Settings.Instance.PipTop;
                    this.RootWindow.WindowStyle = WindowStyle.None;
                    this.RootWindow.WindowState = WindowState.Normal;
                    this.RootWindow.MinWidth = 320.0;
                    this.RootWindow.Width = Settings.Instance.PipWidth;
                    this.RootWindow.MinHeight = 180.0;
                    this.RootWindow.Height = Settings.Instance.PipHeight;
                    if (pipLeft <= 0.0 || pipTop <= 0.0)
                    {
                        pipLeft = SystemParameters.PrimaryScreenWidth - (Settings.Instance.PipWidth + 20.0);
                        pipTop = 20.0;
                    }
                    this.RootWindow.Left = pipLeft;
                    this.RootWindow.Top = pipTop;
                    this.RootWindow.ResizeMode = ResizeMode.NoResize;
                    this.RootWindow.Topmost = true;
                    break;
                case MainWindow2.ConfigKey.Normal:
                    this.RootWindow.WindowState = this.windowSnapshot.GetState();
                    this.RootWindow.Topmost = false;
                    this.RootWindow.MinHeight = 180.0;
                    this.RootWindow.MinWidth = 320.0;
                    this.RootWindow.Height = this.windowSnapshot.GetHeight();
                    this.RootWindow.Width = this.windowSnapshot.GetWidth();
                    this.RootWindow.ResizeMode = ResizeMode.CanResize;
                    this.RootWindow.WindowStyle = WindowStyle.SingleBorderWindow;
                    this.windowSnapshot = null;
                    break;
            }
            this.windowMode = mode;
        }

        public static string GetSearchText()
        {
            return (System.Windows.Application.Current.MainWindow as MainWindow2)?.searchBox.Text;
        }

        public static void ShowPage(Page page)
        {
            (System.Windows.Application.Current.MainWindow as MainWindow2)?.PushPage(page);
        }

        public static void BlurBackground()
        {
            (System.Windows.Application.Current.MainWindow as MainWindow2)?.BeginBackgroundBlur();
        }

        public static void RemoveLastPage()
        {
            (System.Windows.Application.Current.MainWindow as MainWindow2)?.RemoveTopPage();
        }

        public static void ClearAllPages()
        {
            (System.Windows.Application.Current.MainWindow as MainWindow2)?.RemoveAllPages();
        }

        public static void ShowElement(FrameworkElement element)
        {
            (System.Windows.Application.Current.MainWindow as MainWindow2)?.ReplaceContent(element);
            MainWindow2.ShowTitleBar(new TextBindingState());
        }

        public static void ShowLoadingOverlay()
        {
            if (System.Windows.Application.Current.MainWindow is MainWindow2 window)
            {
                window.loadingOverlay.Visibility = Visibility.Visible;
            }
        }

        public static void HideLoadingOverlay()
        {
            if (System.Windows.Application.Current.MainWindow is MainWindow2 window)
            {
                window.loadingOverlay.Visibility = Visibility.Collapsed;
            }
        }

        public static void ShowTitleBar(TextBindingState item)
        {
            (System.Windows.Application.Current.MainWindow as MainWindow2)?.ApplyTitleBar(item);
        }

        public static void SetCount(int count)
        {
            (System.Windows.Application.Current.MainWindow as MainWindow2)?.UpdateCount(count);
        }

        void UpdateCount(int count)
        {
            if (count > 0)
            {
                this.countLabel.Text = StringResolver.ResolveString(2108065664) + count.ToString();
                this.countLabel.ToolTip = string.Format(StringResolver.ResolveString(2108065705), count);
            }
            else
            {
                this.countLabel.Text = StringResolver.ResolveString(2108065734);
                this.countLabel.ToolTip = string.Empty;
            }
        }

        void ApplyTitleBar(TextBindingState item)
        {
            this.PlayStoryboard(StringResolver.ResolveString(2108065618), this.searchPanel);
            Storyboard fadeOut = ((Storyboard)this.FindResource(StringResolver.ResolveString(2108065432))).Clone();
            fadeOut.Completed += this.OnSearchFlyoutClosed;
            fadeOut.Begin(this.searchFlyout);
            this.searchOpen = false;
            this.countLabel.Text = item.GetTitle();
            if (this.searchTextChangedHandler != null)
            {
                this.searchBox.TextChanged -= this.searchTextChangedHandler;
            }
            if (item.GetSearchHandler() != null)
            {
                this.searchBoxArea.Visibility = Visibility.Visible;
                this.searchTextChangedHandler = item.GetSearchHandler();
                this.searchBox.TextChanged += item.GetSearchHandler();
            }
            else
            {
                this.searchBoxArea.Visibility = Visibility.Collapsed;
            }
            if (item.GetToolbar() != null)
            {
                this.searchItemsHost.Children.RemoveRange(0, this.searchItemsHost.Children.Count);
                this.searchItemsHost.Width = ((FrameworkElement)item.GetToolbar()).Width;
                this.searchItemsHost.Children.Add(item.GetToolbar());
            }
            else
            {
                this.searchItemsHost.Children.RemoveRange(0, this.searchItemsHost.Children.Count);
            }
        }

        void ReplaceContent(FrameworkElement element)
        {
            Storyboard fadeOut = ((Storyboard)this.FindResource(StringResolver.ResolveString(2108065432))).Clone();
            fadeOut.Completed += delegate (object sender, EventArgs e)
            {
                this.pageFrame.BeginAnimation(UIElement.OpacityProperty, null);
                this.pageFrame.Opacity = 1.0;
                element.Opacity = 1.0;
                this.pageFrame.Content = element;
            };
            fadeOut.Begin(this.pageFrame);
        }

        void OnRootWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Settings.Instance.IsMaximized = this.RootWindow.WindowState == WindowState.Maximized;
            Settings.Instance.Width = this.RootWindow.Width;
            Settings.Instance.Height = this.RootWindow.Height;
            Settings.SaveConfig();
            Log.WriteLog(StringResolver.ResolveString(2108065525));
            Thread.Sleep(200);
        }

        void PlayStoryboard(string resourceKey, FrameworkElement target)
        {
            Storyboard storyboard = this.FindResource(resourceKey) as Storyboard;
            storyboard?.Begin(target);
        }

        void OnOverlayPanelMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (this.sidePanel.Margin.Left > -200.0)
            {
                this.CloseSidePanel();
            }
        }

        void PushPage(Page page)
        {
            Frame frame = new Frame();
            Grid.SetRowSpan(frame, 2);
            frame.Opacity = 0.0;
            frame.Content = page;
            Storyboard fadeIn = this.FindResource(StringResolver.ResolveString(2108065401)) as Storyboard;
            Storyboard blurIn = (Storyboard)this.FindResource(StringResolver.ResolveString(2108065746));
            blurIn.Begin();
            this.overlayPanel.Visibility = Visibility.Visible;
            this.PlayStoryboard(StringResolver.ResolveString(2108065401), this.overlayPanel);
            this.contentHost.Children.Add(frame);
            fadeIn?.Begin(frame);
        }

        void BeginBackgroundBlur()
        {
            Storyboard blurIn = (Storyboard)this.FindResource(StringResolver.ResolveString(2108065746));
            blurIn.Begin();
        }

        void RemoveAllPages()
        {
            for (int i = 0; i < this.contentHost.Children.Count; i++)
            {
                this.RemoveTopPage();
            }
            this.contentHost.Children.Clear();
        }

        void RemoveTopPage()
        {
            FrameworkElement page =
                this.contentHost.Children[this.contentHost.Children.Count - 1] as FrameworkElement;
            Storyboard fadeOut = this.FindResource(StringResolver.ResolveString(2108065432)) as Storyboard;
            this.overlayPanel.Visibility = Visibility.Hidden;
            this.PlayStoryboard(StringResolver.ResolveString(2108065432), this.overlayPanel);
            if (page != null && fadeOut != null)
            {
                Storyboard pageFadeOut = fadeOut.Clone();
                ((Storyboard)this.FindResource(StringResolver.ResolveString(2108065785))).Begin();
                pageFadeOut.Completed += delegate (object sender, EventArgs e)
                {
                    this.RemoveChild(page);
                };
                pageFadeOut.Begin(page);
            }
        }

        void RemoveChild(UIElement element)
        {
            this.contentHost.Children.Remove(element);
        }

        async void OnThemeToggleMouseDown(object sender, MouseButtonEventArgs e)
        {
            char themeInitial = Settings.Instance.Theme.FirstOrDefault();
            string nextThemeName;
            Theme nextTheme;
            switch (themeInitial)
            {
                case 'D':
                    nextThemeName = StringResolver.ResolveString(2108065456);
                    nextTheme = ThemeProvider.GetBlackTheme();
                    break;
                case 'O':
                    nextThemeName = StringResolver.ResolveString(2108065479);
                    nextTheme = ThemeProvider.GetBlueTheme();
                    break;
                case 'L':
                    nextThemeName = StringResolver.ResolveString(2108065499);
                    nextTheme = ThemeProvider.GetGrayTheme();
                    break;
                default:
                    nextThemeName = StringResolver.ResolveString(2108077277);
                    nextTheme = ThemeProvider.GetDarkTheme();
                    break;
            }

            SettingsPage settingsPage =
                this.pageFrame.Content as SettingsPage;
            if (settingsPage != null) settingsPage.ThemeSelectedItem = nextThemeName;
            else
            {
                Settings.Instance.Theme = nextThemeName;
                LoadingPage loadingPage = new LoadingPage()
                {
                    ArcsHost =
                    {
                        Visibility = Visibility.Collapsed
                    }
                };
                MainWindow2.ShowPage(loadingPage);

                StyleManager.SetAppTheme(nextTheme);

                await Task.Run(() =>
                {
                    Thread.Sleep(500);

                    Settings.SaveConfig();
                });

                loadingPage.IsArcsActive = false;
                MainWindow2.RemoveLastPage();
            }
            this.InvalidateVisual();
        }

        public static async Task<bool> IsInternetReachableAsync()
        {
            return await Task.Run(() =>
            {
                using Ping ping = new Ping();
                byte[] buffer = Encoding.ASCII.GetBytes(StringResolver.ResolveString(2108065746));
                PingOptions options = new PingOptions();
                int timeout = 120;
                options.DontFragment = true;

                try
                {
                    return ping.Send(StringResolver.ResolveString(2108065813), timeout, buffer, options).Status == IPStatus.Success;
                }
                catch (PingException)
                {
                    return false;
                }
            });
        }

        public static async Task SaveAccountsAsync(IList<Account> accounts)
        {
            MainWindow2 window = System.Windows.Application.Current.MainWindow as MainWindow2;
            if (window != null)
            {
                await MainWindow2.SaveAccountsWithProgressAsync(accounts);
            }
        }

        static async Task SaveAccountsWithProgressAsync(ICollection<Account> accounts)
        {
            AccountsLoadingPage loadingPage = new AccountsLoadingPage(accounts.Count);
            int processed = 0;
            MainWindow2.ShowPage(loadingPage);
            await Task.Run(async delegate ()
            {
                List<Task> tasks = new List<Task>(accounts.Count);
                AsyncEnumerableExtensions.ForEachEnumerable<Account>(accounts, delegate (Account account)
                {
                    tasks.Add(Task.Run(async delegate ()
                    {
                        await Task.Run(delegate ()
                        {
                            AccountStore.SaveAccount(account);
                        }).ContinueWith(delegate (Task task)
                        {
                            Interlocked.Increment(ref processed);
                        }).ConfigureAwait(false);
                    }));
                }, default(CancellationToken));
                await Task.WhenAll(tasks).ConfigureAwait(false);
                await UiDispatcher.PostWithPriority(delegate ()
                {
                    MainWindow2.RemoveLastPage();
                    loadingPage.Visibility = Visibility.Hidden;
                }, DispatcherPriority.Send);
            }).ConfigureAwait(false);
        }

        void OnMenuButtonMouseUp(object sender, MouseButtonEventArgs e)
        {
            this.overlayPanel.Visibility = Visibility.Visible;
            this.PlayStoryboard(StringResolver.ResolveString(2108065566), this.sidePanel);
            this.PlayStoryboard(StringResolver.ResolveString(2108065401), this.overlayPanel);
        }

        void OnSearchBoxAreaMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.PlayStoryboard(StringResolver.ResolveString(2108065588), this.searchOverlay);
            this.PlayStoryboard(StringResolver.ResolveString(2108065401), this.searchOverlay);
            this.PlayStoryboard(StringResolver.ResolveString(2108065607), this.searchBoxArea);
            this.searchBox.Focus();
        }

        async void OnSearchBoxLostFocus(object sender, RoutedEventArgs e)
        {
            this.PlayStoryboard(StringResolver.ResolveString(2108065417), this.searchOverlay);
            this.PlayStoryboard(StringResolver.ResolveString(2108065432), this.searchOverlay);
            this.PlayStoryboard(StringResolver.ResolveString(2108065450), this.searchBoxArea);
            await Task.Run(new Action(this.ClearSearchTextDelayed));
        }

        void OnSearchToggleAreaMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.searchOpen)
            {
                this.PlayStoryboard(StringResolver.ResolveString(2108065618), this.searchPanel);
                Storyboard fadeOut = ((Storyboard)this.FindResource(StringResolver.ResolveString(2108065432))).Clone();
                fadeOut.Completed += this.OnSearchFlyoutHidden;
                fadeOut.Begin(this.searchFlyout);
                this.searchOpen = false;
                return;
            }
            double toolbarWidth;
            double rightMargin = (this.searchItemsHost.Children.Count == 1 && double.TryParse(this.searchItemsHost.Children[0].GetValue(FrameworkElement.ActualWidthProperty).ToString(), out toolbarWidth)) ? (toolbarWidth + 40.0) : 40.0;
            ThicknessAnimation animation = new ThicknessAnimation(new Thickness(0.0, 0.0, rightMargin, 0.0), new TimeSpan(0, 0, 0, 0, 250));
            this.searchPanel.BeginAnimation(FrameworkElement.MarginProperty, animation);
            this.searchFlyout.Visibility = Visibility.Visible;
            this.PlayStoryboard(StringResolver.ResolveString(2108065659), this.searchFlyout);
            this.searchOpen = true;
        }

        void OnSideLinkAreaMouseDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start(new ProcessStartInfo(StringResolver.ResolveString(2108064774)) { UseShellExecute = true });
        }

        void OnAboutButtonMouseUp(object sender, MouseButtonEventArgs e)
        {
            ShowElement(new InfoPage(this.GetVersionText()));
            this.CloseSidePanel();
            this.libraryIndicator.Opacity = 0.0;
            this.settingsIndicator.Opacity = 0.0;
            this.aboutIndicator.Opacity = 1.0;
        }

        void OnSettingsButtonMouseUp(object sender, MouseButtonEventArgs e)
        {
            ShowElement(new SettingsPage());
            this.CloseSidePanel();
            this.libraryIndicator.Opacity = 0.0;
            this.aboutIndicator.Opacity = 0.0;
            this.settingsIndicator.Opacity = 1.0;
        }

        public void OpenLibraryPage()
        {
            ShowElement(new AccountsPage(false));
            this.CloseSidePanel();
            this.libraryIndicator.Opacity = 1.0;
            this.aboutIndicator.Opacity = 0.0;
            this.settingsIndicator.Opacity = 0.0;
        }

        void OnLibraryButtonMouseUp(object sender, MouseButtonEventArgs e)
        {
            this.OpenLibraryPage();
        }

        void OnPlayerButtonMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (this.libraryIndicator.Opacity < 1.0)
            {
                ShowElement(new AccountsPage(false));
            }
            this.CloseSidePanel();
            this.libraryIndicator.Opacity = 1.0;
            this.aboutIndicator.Opacity = 0.0;
            this.settingsIndicator.Opacity = 0.0;
            GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
            ShowPage(new MainPage(null, null));
        }

        void CloseSidePanel()
        {
            this.PlayStoryboard(StringResolver.ResolveString(2108065579), this.sidePanel);
            this.PlayStoryboard(StringResolver.ResolveString(2108065432), this.overlayPanel);
            this.overlayPanel.Visibility = Visibility.Hidden;
        }

        public static void PreventSleep()
        {
            WindowFlags.SetThreadExecutionState(WindowFlag.ES_CONTINUOUS | WindowFlag.ES_SYSTEM_REQUIRED | WindowFlag.ES_DISPLAY_REQUIRED);
        }

        public static void AllowSleep()
        {
            WindowFlags.SetThreadExecutionState(WindowFlag.ES_CONTINUOUS);
        }

        void ClearSearchTextDelayed()
        {
            Thread.Sleep(500);
            UiDispatcher.InvokeWithPriority(this.ClearSearchText, DispatcherPriority.Send);
        }

        void ClearSearchText()
        {
            this.searchBox.Text = StringExtensions.Empty;
        }

        void OnSearchFlyoutHidden(object sender, EventArgs e) {
            this.searchFlyout.Visibility = Visibility.Hidden;
        }
        void OnSearchFlyoutClosed(object sender, EventArgs e)
        {
            this.searchFlyout.Visibility = Visibility.Hidden;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (this.contentLoaded)
            {
                return;
            }
            this.contentLoaded = true;
            Uri resourceLocator = new Uri(StringResolver.ResolveString(2108064806), UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocator);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.RootWindow = (MainWindow2)target;
                    this.RootWindow.Closing += new System.ComponentModel.CancelEventHandler(this.OnRootWindowClosing);
                    return;
                case 2:
                    this.contentHost = (System.Windows.Controls.Grid)target;
                    return;
                case 3:
                    this.loadingOverlay = (System.Windows.Controls.Grid)target;
                    return;
                case 4:
                    this.backgroundBlur = (System.Windows.Media.Effects.BlurEffect)target;
                    return;
                case 5:
                    this.pageFrame = (System.Windows.Controls.Frame)target;
                    return;
                case 6:
                    this.sidePanel = (System.Windows.Controls.Grid)target;
                    return;
                case 7:
                    this.sideLinkArea = (System.Windows.Controls.Grid)target;
                    this.sideLinkArea.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.OnSideLinkAreaMouseDown);
                    return;
                case 8:
                    this.libraryButton = (System.Windows.Controls.Grid)target;
                    this.libraryButton.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.OnLibraryButtonMouseUp);
                    return;
                case 9:
                    this.libraryIndicator = (System.Windows.Controls.Grid)target;
                    return;
                case 10:
                    this.playerButton = (System.Windows.Controls.Grid)target;
                    this.playerButton.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.OnPlayerButtonMouseUp);
                    return;
                case 11:
                    this.playerIndicator = (System.Windows.Controls.Grid)target;
                    return;
                case 12:
                    this.settingsButton = (System.Windows.Controls.Grid)target;
                    this.settingsButton.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.OnSettingsButtonMouseUp);
                    return;
                case 13:
                    this.settingsIndicator = (System.Windows.Controls.Grid)target;
                    return;
                case 14:
                    this.aboutButton = (System.Windows.Controls.Grid)target;
                    this.aboutButton.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.OnAboutButtonMouseUp);
                    return;
                case 15:
                    this.aboutIndicator = (System.Windows.Controls.Grid)target;
                    return;
                case 16:
                    this.overlayPanel = (System.Windows.Controls.Grid)target;
                    this.overlayPanel.MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.OnOverlayPanelMouseUp);
                    return;
                case 17:
                    this.overlayBackground = (System.Windows.Controls.Grid)target;
                    return;
                case 18:
                    this.menuButton = (System.Windows.Controls.Grid)target;
                    this.menuButton.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.OnMenuButtonMouseUp);
                    return;
                case 19:
                    this.countLabel = (System.Windows.Controls.TextBlock)target;
                    return;
                case 20:
                    this.searchPanel = (System.Windows.Controls.Grid)target;
                    return;
                case 21:
                    this.searchToggleArea = (System.Windows.Controls.Grid)target;
                    this.searchToggleArea.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.OnSearchToggleAreaMouseDown);
                    return;
                case 22:
                    this.searchBoxArea = (System.Windows.Controls.Grid)target;
                    this.searchBoxArea.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.OnSearchBoxAreaMouseDown);
                    return;
                case 23:
                    this.searchOverlay = (System.Windows.Controls.Grid)target;
                    return;
                case 24:
                    this.searchBox = (System.Windows.Controls.TextBox)target;
                    this.searchBox.LostFocus += new System.Windows.RoutedEventHandler(this.OnSearchBoxLostFocus);
                    return;
                case 25:
                    this.searchFlyout = (System.Windows.Controls.Grid)target;
                    return;
                case 26:
                    this.searchItemsHost = (System.Windows.Controls.Grid)target;
                    return;
                case 27:
                    ((System.Windows.Controls.Grid)target).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.OnThemeToggleMouseDown);
                    return;
            }
            this.contentLoaded = true;
        }
        MainWindow2.ConfigKey windowMode = MainWindow2.ConfigKey.Normal;
        MainWindow2.WindowSnapshot windowSnapshot;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        string versionText;
        bool searchOpen;
        System.Windows.Controls.TextChangedEventHandler searchTextChangedHandler;
        internal MainWindow2 RootWindow;
        internal System.Windows.Controls.Grid contentHost;
        internal System.Windows.Controls.Grid loadingOverlay;
        internal System.Windows.Media.Effects.BlurEffect backgroundBlur;
        internal System.Windows.Controls.Frame pageFrame;
        internal System.Windows.Controls.Grid sidePanel;
        internal System.Windows.Controls.Grid sideLinkArea;
        internal System.Windows.Controls.Grid libraryButton;
        internal System.Windows.Controls.Grid libraryIndicator;
        internal System.Windows.Controls.Grid playerButton;
        internal System.Windows.Controls.Grid playerIndicator;
        internal System.Windows.Controls.Grid settingsButton;
        internal System.Windows.Controls.Grid settingsIndicator;
        internal System.Windows.Controls.Grid aboutButton;
        internal System.Windows.Controls.Grid aboutIndicator;
        internal System.Windows.Controls.Grid overlayPanel;
        internal System.Windows.Controls.Grid overlayBackground;
        internal System.Windows.Controls.Grid menuButton;
        internal System.Windows.Controls.TextBlock countLabel;
        internal System.Windows.Controls.Grid searchPanel;
        internal System.Windows.Controls.Grid searchToggleArea;
        internal System.Windows.Controls.Grid searchBoxArea;
        internal System.Windows.Controls.Grid searchOverlay;
        internal System.Windows.Controls.TextBox searchBox;
        internal System.Windows.Controls.Grid searchFlyout;
        internal System.Windows.Controls.Grid searchItemsHost;
        bool contentLoaded;
        public enum ConfigKey
        {
            PictureInPicture = 0,
            FullScreen = 1,
            Normal = 2,
        }

        internal sealed class WindowSnapshot
        {
            public WindowSnapshot()
            {
            }

            public double GetWidth() => width;
            public void SetWidth(double value) => width = value;
            public double GetHeight() => height;
            public void SetHeight(double value) => height = value;
            public WindowState GetState() => state;
            public void SetState(WindowState value) => state = value;

            public double Left
            {
                get { return left; }
                set { left = value; }
            }

            public double Top
            {
                get { return top; }
                set { top = value; }
            }


            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private double width;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private double height;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private WindowState state;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private double left;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private double top;
        }
    }
}
