using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using libmpv.Extensions;
using libmpv.Player;
using libmpv.Player.Keepopen;
using belreren.Classes;
using belreren.M3U;
using belreren.M3U.Models;
using belreren.M3U.Xtream.Entities;

namespace App.Player
{
    public sealed partial class MainPage : Page, INotifyPropertyChanged
    {
        private MpvPlayerBase mediaPlayer;
        private readonly string libmpvPath;
        private DispatcherTimer seekTimer = new DispatcherTimer();
        private DispatcherTimer progressTimer = null;
        private DispatcherTimer mediaInfoTimer = null;
        private DispatcherTimer clockTimer = null;
        private DateTime lastActivityTime;
        private Point lastPointerPosition;
        private DispatcherTimer hideControlsTimer;
        private DispatcherTimer scheduleTimer;
        private Window hostWindow;
        private bool isDisposed;
        private bool isDraggingWindow;
        private int cursorState;
        private readonly System.Windows.Forms.Cursor blankCursor;
        private readonly object snapshotLock = new object();
        private readonly object openEntryLock = new object();
        private readonly object accountInfoLock = new object();
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ICommand clearSearchCommand;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string macAddress;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string username;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string password;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string portalToken;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string serverHost;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string serverPort;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private RepeatMode repeatMode;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isLogoShown;
        private CancellationTokenSource logoCancellation;
        private CancellationTokenSource listCancellation;
        private CancellationTokenSource streamCancellation;
        private bool isFullscreen = false;
        private bool isPlaylistShown = false;
        private bool isPlaying = false;
        private Visibility mediaLoadedState = Visibility.Collapsed;
        private bool isMuted = false;
        private double positionValue = 0;
        private double durationValue = 100;
        private string positionTextValue = "--:--:--";
        private string durationTextValue = "--:--:--";
        private double volumeValue = MainWindow2.Settings.Instance.Volume;
        private double playlistFontValue = 13.667;
        private string notificationText = string.Empty;
        private bool isDropAccepted;
        private bool isResizing = false;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool areMediaEventsHooked;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private belreren.M3U.Xtream.Entities.MagUserInfo userInfo;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private M3UEntry currentEntry;
        private bool isTakingSnapshot;
        private bool isShowingAccountInfo;
        private bool isOpeningEntry;
        private ListCollectionView sourceView;
        private ListCollectionView vodView;
        private ListCollectionView seriesView;
        private string filterQuery;
        private MagEpgItem currentEpg;
        private MagEpgItem notificationEpg;
        private ObservableCollection<MagEpgItem> epgItems;
        private readonly BulkObservableCollection<M3UEntry> sourceEntries;
        private readonly BulkObservableCollection<M3UEntry> vodEntries;
        private readonly BulkObservableCollection<M3UEntry> seriesEntries;
        private readonly char accountType;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler propertyChangedHandler;

        internal MainPage pageRoot;
        internal Grid mainGrid;
        internal VideoView videoView;
        internal ContextMenu videoContextMenu;
        internal MenuItem aspectRatioMenuItem;
        internal MenuItem recordMenuItem;
        internal MenuItem scheduleRecordingMenuItem;
        internal MenuItem audioMenuItem;
        internal MenuItem videoMenuItem;
        internal MenuItem subtitlesMenuItem;
        internal MenuItem downloadSubtitlesMenuItem;
        internal Grid pageHost;
        internal Grid overlayGrid;
        internal Grid backArea;
        internal Image logoImage;
        internal TextBlock titleBlock;
        internal Button epgButton;
        internal Border playlistHandle;
        internal System.Windows.Shapes.Path playlistHandleIcon;
        internal Grid PlaylistGrid;
        internal Button closePlaylistButton;
        internal TextBlock accountLabel;
        internal TextBlock accountNameBlock;
        internal Button reconnectButton;
        internal System.Windows.Shapes.Path reconnectIcon;
        internal TabItem liveTab;
        internal ComboBox channelGroupBox;
        internal DataGrid channelGrid;
        internal DataGridTemplateColumn channelLogoColumn;
        internal TabItem vodTab;
        internal ComboBox vodGroupBox;
        internal DataGrid vodGrid;
        internal DataGridTemplateColumn vodLogoColumn;
        internal TabItem seriesTab;
        internal ComboBox seriesGroupBox;
        internal DataGrid seriesGrid;
        internal DataGridTemplateColumn seriesLogoColumn;
        internal LoadingIndicator recordingIndicator;
        internal TextBlock recordScheduleText;
        internal Grid playerGrid;
        internal Slider seekSlider;
        internal Slider volumeSlider;
        internal Button muteButton;
        internal StackPanel ControlPanel;
        internal Button previousButton;
        internal Button playPauseButton;
        internal Button nextButton;
        internal Button stopButton;
        internal Button repeatButton;
        internal System.Windows.Shapes.Path RepeatIcon;
        internal Button recordButton;
        internal System.Windows.Shapes.Path RecordIcon;
        internal Button pictureButton;
        internal Popup SettingsPopup;
        internal Slider ContrastSlider;
        internal Slider BrightnessSlider;
        internal Slider SaturationSlider;
        internal Slider HueSlider;
        internal Button pipButton;
        internal Button fullscreenButton;
        internal Grid resizeGrip;
        internal ClockControl DigitalClock;
        internal OverlayPanel notificationPanel;
        internal ChannelLogoPanel channelInfoPanel;
        internal EpgGuideControl epgGuidePanel;
        internal EpgItemControl epgNotificationPanel;
        internal SearchPanel recordSchedulePanel;
        internal SubtitleSearchControl subtitleSearchPanel;

        public MainPage(belreren.Classes.Account d, PlaylistRequest e)
        {
            DataContext = this;

            InitializeComponent();

            PlaylistFont = MainWindow2.Settings.Instance.PlaylistFontSize;
            SetLogoShown(MainWindow2.Settings.Instance.IsLogo);
            ChannelService.SetTimezone(MainWindow2.Settings.Instance.Timezone.IsNullOrEmpty() ? "UTC" : MainWindow2.Settings.Instance.Timezone.Replace(StringResolver.ResolveString(2108077297), StringResolver.ResolveString(2108077320)).Replace(StringResolver.ResolveString(2108077320), StringResolver.ResolveString(2108071055)));
            if (d != null)
            {
                string dsa = d.Address.SafeTrim();
                SetMacAddress(d.Mac.SafeTrim());
                SetUsername(d.Username.SafeTrim());
                SetPassword(d.Password.SafeTrim());
                SetPortalToken(e.GetSessionToken().SafeTrim());

                Uri dsb = new Uri(dsa);
                SetServerHost(dsb.Host);
                SetServerPort(dsb.Port.ToString());
                SetUserInfo(e.GetUserInfo());
                accountType = e.GetKindCode();

                if (GetUserInfo() != null && libmpv.Extensions.StringExtensions.Any(GetUserInfo().exp_date))
                {
                    if (long.TryParse(GetUserInfo().exp_date, out long dsg))
                    {
                        GetUserInfo().exp_date = dsg.UnixTimestampToString();
                    }
                }

                if (e.GetKindCode() == 'P')
                {
                    sourceEntries = new BulkObservableCollection<M3UEntry>((List<M3UEntry>)e.GetFirstList());
                    SourceCollectionView = new ListCollectionView(sourceEntries);
                    vodTab.Visibility = Visibility.Collapsed;
                    seriesTab.Visibility = Visibility.Collapsed;
                    seriesGroupBox.Visibility = Visibility.Collapsed;
                    vodGroupBox.Visibility = Visibility.Collapsed;
                    channelGroupBox.Visibility = Visibility.Collapsed;
                    epgButton.Visibility = Visibility.Collapsed;
                    reconnectButton.Visibility = Visibility.Hidden;
                    SetLogoShown(false);
                }
                else if (e.GetKindCode() == 'X')
                {
                    if (e.GetFirstList() != null && e.GetFirstList().Count > 0)
                    {
                        LoadChannelGroups(e.GetFirstList());
                    }
                    else
                    {
                        channelGroupBox.Visibility = Visibility.Collapsed;
                    }
                    if (e.GetSecondList() != null && e.GetSecondList().Count > 0)
                    {
                        LoadVodGroups(e.GetSecondList());
                    }
                    else
                    {
                        vodTab.Visibility = Visibility.Collapsed;
                        vodGroupBox.Visibility = Visibility.Collapsed;
                    }
                    if (e.GetThirdList() != null && e.GetThirdList().Count > 0)
                    {
                        LoadSeriesGroups(e.GetThirdList());
                    }
                    else
                    {
                        seriesTab.Visibility = Visibility.Collapsed;
                        seriesGroupBox.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    if (e.GetFirstList() != null && e.GetFirstList().Count > 0)
                    {
                        LoadChannelGroups(e.GetFirstList());
                    }
                    else
                    {
                        channelGroupBox.Visibility = Visibility.Collapsed;
                    }
                    if (e.GetSecondList() != null && e.GetSecondList().Count > 0)
                    {
                        LoadVodGroups(e.GetSecondList());
                    }
                    else
                    {
                        vodTab.Visibility = Visibility.Collapsed;
                        vodGroupBox.Visibility = Visibility.Collapsed;
                    }
                    if (e.GetThirdList() != null && e.GetThirdList().Count > 0)
                    {
                        LoadSeriesGroups(e.GetThirdList());
                    }
                    else
                    {
                        seriesTab.Visibility = Visibility.Collapsed;
                        seriesGroupBox.Visibility = Visibility.Collapsed;
                    }
                    reconnectButton.Visibility = Visibility.Visible;
                }
                accountNameBlock.Text = d.Name;
            }
            else
            {
                accountLabel.Visibility = Visibility.Collapsed;
                accountNameBlock.Visibility = Visibility.Collapsed;
                reconnectButton.Visibility = Visibility.Collapsed;
                channelGroupBox.Visibility = Visibility.Collapsed;
                vodTab.Visibility = Visibility.Collapsed;
                seriesTab.Visibility = Visibility.Collapsed;
                seriesGroupBox.Visibility = Visibility.Collapsed;
                epgButton.Visibility = Visibility.Collapsed;
                vodGroupBox.Visibility = Visibility.Collapsed;
                SetLogoShown(false);
            }

            using (MemoryStream dsa = new MemoryStream(AppAssets.HiddenCursor))
            {
                blankCursor = new System.Windows.Forms.Cursor(dsa);
            }

            cursorState = 2;
            clearSearchCommand = new RelayCommand2(ClearFilter);

            videoMenuItem.IsEnabled = false;
            audioMenuItem.IsEnabled = false;
            subtitlesMenuItem.IsEnabled = false;
            downloadSubtitlesMenuItem.IsEnabled = false;

            if (sourceEntries == null)
            {
                sourceEntries = new BulkObservableCollection<M3UEntry>();
                SourceCollectionView = new ListCollectionView(sourceEntries);
            }

            vodEntries = new BulkObservableCollection<M3UEntry>();
            VodSourceCollectionView = new ListCollectionView(vodEntries);
            seriesEntries = new BulkObservableCollection<M3UEntry>();
            SeriesSourceCollectionView = new ListCollectionView(seriesEntries);

            libmpvPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libmpv-2.dll");
            if (File.Exists(libmpvPath))
            {
                mediaPlayer = new MpvPlayer(libmpvPath)
                {
                    Loop = false,
                    Volume = (int)MainWindow2.Settings.Instance.Volume,
                    AutoPlay = true,
                    KeepOpen = KeepOpen.Yes
                };
            }
            else
            {
                throw new MpvPlayerException("libmpv-2.dll file not found...");
            }
        }

        public ICollectionView SourceCollectionView
        {
            get { return sourceView; }
            set
            {
                sourceView = (ListCollectionView)value;
                OnPropertyChanged();
            }
        }

        public ICollectionView VodSourceCollectionView
        {
            get { return vodView; }
            set
            {
                vodView = (ListCollectionView)value;
                OnPropertyChanged();
            }
        }

        public ICollectionView SeriesSourceCollectionView
        {
            get { return seriesView; }
            set
            {
                seriesView = (ListCollectionView)value;
                OnPropertyChanged();
            }
        }

        public ICommand SearchBoxClearCommand
        {
            get { return clearSearchCommand; }
        }

        private string GetMacAddress()
        {
            return macAddress;
        }

        private void SetMacAddress(string d)
        {
            macAddress = d;
        }

        private string GetUsername()
        {
            return username;
        }

        private void SetUsername(string d)
        {
            username = d;
        }

        private string GetPassword()
        {
            return password;
        }

        private void SetPassword(string d)
        {
            password = d;
        }

        private string GetPortalToken()
        {
            return portalToken;
        }

        private void SetPortalToken(string d)
        {
            portalToken = d;
        }

        private string GetServerHost()
        {
            return serverHost;
        }

        private void SetServerHost(string d)
        {
            serverHost = d;
        }

        private string GetServerPort()
        {
            return serverPort;
        }

        private void SetServerPort(string d)
        {
            serverPort = d;
        }

        private RepeatMode GetRepeatMode()
        {
            return repeatMode;
        }

        private void SetRepeatMode(RepeatMode d)
        {
            repeatMode = d;
        }

        private bool GetLogoShown()
        {
            return isLogoShown;
        }

        private void SetLogoShown(bool d)
        {
            isLogoShown = d;
        }

        private bool GetMediaEventsHooked()
        {
            return areMediaEventsHooked;
        }

        private void SetMediaEventsHooked(bool d)
        {
            areMediaEventsHooked = d;
        }

        private belreren.M3U.Xtream.Entities.MagUserInfo GetUserInfo()
        {
            return userInfo;
        }

        private void SetUserInfo(belreren.M3U.Xtream.Entities.MagUserInfo d)
        {
            userInfo = d;
        }

        private M3UEntry GetCurrentEntry()
        {
            return currentEntry;
        }

        private void SetCurrentEntry(M3UEntry d)
        {
            currentEntry = d;
        }

        private bool GetTakingSnapshot()
        {
            lock (snapshotLock)
            {
                return isTakingSnapshot;
            }
        }

        private void SetTakingSnapshot(bool d)
        {
            lock (snapshotLock)
            {
                isTakingSnapshot = d;
            }
        }

        private bool GetShowingAccountInfo()
        {
            lock (accountInfoLock)
            {
                return isShowingAccountInfo;
            }
        }

        private void SetShowingAccountInfo(bool d)
        {
            lock (accountInfoLock)
            {
                isShowingAccountInfo = d;
            }
        }

        private bool GetOpeningEntry()
        {
            lock (openEntryLock)
            {
                return isOpeningEntry;
            }
        }

        private void SetOpeningEntry(bool d)
        {
            lock (openEntryLock)
            {
                isOpeningEntry = d;
            }
        }

        public string FilterText
        {
            get { return filterQuery; }
            set
            {
                filterQuery = value;
                OnPropertyChanged();
                bool d = liveTab.IsSelected;
                if (filterQuery.IsNullOrEmpty())
                {
                    if (d)
                    {
                        SourceCollectionView.Filter = null;
                    }
                    else
                    {
                        d = vodTab.IsSelected;
                        if (d)
                        {
                            VodSourceCollectionView.Filter = null;
                        }
                        else
                        {
                            SeriesSourceCollectionView.Filter = null;
                        }
                    }
                }
                else
                {
                    if (d)
                    {
                        SourceCollectionView.Filter = new Predicate<object>(MatchesSearchFilter);
                    }
                    else
                    {
                        d = vodTab.IsSelected;
                        if (d)
                        {
                            VodSourceCollectionView.Filter = new Predicate<object>(MatchesSubtitleFilter);
                        }
                        else
                        {
                            SeriesSourceCollectionView.Filter = new Predicate<object>(MatchesAudioFilter);
                        }
                    }
                }
            }
        }

        public bool IsFullscreen
        {
            get { return isFullscreen; }
            set
            {
                isFullscreen = value;
                OnPropertyChanged();
            }
        }

        public bool IsPlaylistShown
        {
            get { return isPlaylistShown; }
            set
            {
                isPlaylistShown = value;
                OnPropertyChanged();
            }
        }

        public bool IsPlaying
        {
            get { return isPlaying; }
            set
            {
                isPlaying = value;
                OnPropertyChanged();
            }
        }

        public Visibility MediaLoadedVisibility
        {
            get { return mediaLoadedState; }
            set
            {
                mediaLoadedState = value;
                OnPropertyChanged();
            }
        }

        public bool IsMuted
        {
            get { return isMuted; }
            set
            {
                isMuted = value;
                OnPropertyChanged();
            }
        }

        public double PositionPlayer
        {
            get { return positionValue; }
            set
            {
                positionValue = value;
                OnPropertyChanged();
            }
        }

        public double DurationPlayer
        {
            get { return durationValue; }
            set
            {
                durationValue = value;
                OnPropertyChanged();
            }
        }

        public string PositionTime
        {
            get { return positionTextValue; }
            set
            {
                positionTextValue = value;
                OnPropertyChanged();
            }
        }

        public string DurationTime
        {
            get { return durationTextValue; }
            set
            {
                durationTextValue = value;
                OnPropertyChanged();
            }
        }

        public double VolumePlayer
        {
            get { return volumeValue; }
            set
            {
                volumeValue = value;
                if (volumeValue < 0)
                {
                    volumeValue = 0;
                }
                else if (volumeValue > 100)
                {
                    volumeValue = 100;
                }
                mediaPlayer.Volume = (int)volumeValue;
                NotificationMessage = string.Format("Volume {0}%", (int)volumeValue);
                MainWindow2.Settings.Instance.Volume = volumeValue;
                OnPropertyChanged();
            }
        }

        public double PlaylistFont
        {
            get { return playlistFontValue; }
            set
            {
                playlistFontValue = value;
                if (playlistFontValue < 8)
                {
                    playlistFontValue = 12.667;
                }
                MainWindow2.Settings.Instance.PlaylistFontSize = playlistFontValue;
                OnPropertyChanged();
            }
        }

        public string NotificationMessage
        {
            get { return notificationText; }
            set
            {
                notificationText = value;
                UiDispatcher.RunOnUi(ShowLogoOverlay);
            }
        }

        public MagEpgItem EpgNotification
        {
            get { return notificationEpg; }
            set
            {
                if (!MainWindow2.Settings.Instance.IsOsd)
                {
                    return;
                }
                notificationEpg = value;
                UiDispatcher.RunOnUi(FadeOutPoster);
            }
        }

        public ObservableCollection<MagEpgItem> EpgListItems
        {
            get { return epgItems; }
            set
            {
                epgItems = value;
                OnPropertyChanged();
            }
        }

        public void LoadChannelGroups(IList groups)
        {
            ChannelLoader loader = new ChannelLoader { Owner = this, Items = groups };
            Task.Run(new Action(loader.Run));
        }

        private void OnChannelGroupTextInput(object d, TextCompositionEventArgs e)
        {
            channelGroupBox.IsDropDownOpen = true;
        }

        private void OnChannelGroupKeyUp(object d, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ComboItemMatcher dsa = new ComboItemMatcher { Expected = channelGroupBox.Text.TrimFast() };

                if (channelGroupBox.Items.FirstOrDefaultEnumerable<ComboBoxItem>(dsa.MatchesItem) is ComboBoxItem dsb)
                {
                    channelGroupBox.SelectedItem = dsb;
                    PlayChannelAsync(dsb.Tag.ToString(), (string)dsb.Content);
                }
            }
        }

        public void LoadVodGroups(IList groups)
        {
            ItemsHolder loader = new ItemsHolder { Owner = this, Items = groups };
            Task.Run(new Action(loader.Run));
        }

        private void OnVodGroupTextInput(object d, TextCompositionEventArgs e)
        {
            vodGroupBox.IsDropDownOpen = true;
        }

        private void OnVodGroupKeyUp(object d, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ComboItemMatcher dsa = new ComboItemMatcher { Expected = vodGroupBox.Text.TrimFast() };

                if (vodGroupBox.Items.FirstOrDefaultEnumerable<ComboBoxItem>(dsa.MatchesItem) is ComboBoxItem dsb)
                {
                    vodGroupBox.SelectedItem = dsb;
                    RunStatusAsync(dsb.Tag.ToString(), (string)dsb.Content);
                }
            }
        }

        public void LoadSeriesGroups(IList groups)
        {
            SeriesListFiller loader = new SeriesListFiller { owner = this, items = groups };
            Task.Run(new Action(loader.FillSeriesList));
        }

        private void OnSeriesGroupTextInput(object d, TextCompositionEventArgs e)
        {
            seriesGroupBox.IsDropDownOpen = true;
        }

        private void OnSeriesGroupKeyUp(object d, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ComboItemMatcher dsa = new ComboItemMatcher { Expected = seriesGroupBox.Text.TrimFast() };

                if (seriesGroupBox.Items.FirstOrDefaultEnumerable<ComboBoxItem>(dsa.MatchesItem) is ComboBoxItem dsb)
                {
                    seriesGroupBox.SelectedItem = dsb;
                    BeginLoad(dsb.Tag.ToString(), (string)dsb.Content);
                }
            }
        }

        private Storyboard FindStoryboard(string d)
        {
            return (Storyboard)FindResource(d);
        }

        private void OnMouseWheelVolume(object d, MouseWheelDeltaEventArgs e)
        {
            if (!PlaylistGrid.IsMouseOver
                && !subtitleSearchPanel.IsMouseOver
                && !channelInfoPanel.IsMouseOver)
            {
                VolumePlayer = e.Delta > 0 ? VolumePlayer + 5 : VolumePlayer - 5;
            }
        }

        public void PushPage(Page d)
        {
            Frame dsa = new Frame();
            Grid.SetRowSpan(dsa, 2);
            dsa.Opacity = 0;
            dsa.Content = d;

            Storyboard dsb = FindStoryboard("pageFadeIn");
            pageHost.Visibility = Visibility.Visible;
            pageHost.Children.Add(dsa);
            dsb.Begin(dsa);
        }

        public void PopPage()
        {
            ElementClickHelper dsa = new ElementClickHelper();
            dsa.Owner = this;
            dsa.Element = pageHost.Children[pageHost.Children.Count - 1] as FrameworkElement;
            Storyboard dsb = FindStoryboard("pageFadeOut");
            if (dsa.Element != null)
            {
                Storyboard dsc = dsb.Clone();
                dsc.Completed += dsa.HandleElementClick;
                dsc.Begin(dsa.Element);
            }
        }

        private void RemovePage(UIElement d)
        {
            pageHost.Children.Remove(d);
            pageHost.Visibility = Visibility.Collapsed;
        }

        private void OnFileDragEnter(object d, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop, true) == true)
            {
                string[] dsa = e.Data.GetData(DataFormats.FileDrop) as string[];
                if (dsa != null
                    && dsa.Length > 0)
                {
                    FileDropHandler dsd = new FileDropHandler { Expected = dsa[0].SafeExtension().FastToUpper() };
                    string dsb = dsd.Expected;
                    switch (dsb)
                    {
                        case ".M3U":
                        case ".M3U8":
                        case ".MAC":
                        case ".JSON":
                        case ".TXT":
                        case ".DB":
                            {
                                isDropAccepted = true;
                                e.Handled = true;
                                e.Effects = DragDropEffects.Copy | DragDropEffects.Move;
                                channelGrid.Background = (Brush)FindResource("dropHighlightBrush");
                                break;
                            }

                        default:
                            {
                                bool dsc = AppAssets.MediaExtensions.AnyEnumerable<string>(dsd.Matches);
                                if (dsc)
                                {
                                    isDropAccepted = true;
                                    e.Handled = true;
                                    e.Effects = DragDropEffects.Copy | DragDropEffects.Move;
                                    channelGrid.Background = (Brush)FindResource("dropHighlightBrush");
                                    break;
                                }
                                else
                                {
                                    isDropAccepted = false;
                                    e.Effects = DragDropEffects.None;
                                    e.Handled = false;
                                    break;
                                }
                            }
                    }
                }
                else
                {
                    isDropAccepted = false;
                    e.Effects = DragDropEffects.None;
                    e.Handled = false;
                }
            }
            else
            {
                isDropAccepted = false;
                e.Effects = DragDropEffects.None;
                e.Handled = false;
            }
        }

        private void OnFileDragOver(object d, DragEventArgs e)
        {
            e.Effects = !isDropAccepted ? DragDropEffects.None : DragDropEffects.Copy | DragDropEffects.Move;
        }

        private void OnFileDrop(object d, DragEventArgs e)
        {
            if (mediaPlayer != null && e.Data.GetDataPresent(DataFormats.FileDrop, true) == true)
            {
                string[] dsa = e.Data.GetData(DataFormats.FileDrop) as string[];
                if (dsa != null && dsa.Length > 0)
                {
                    dsa.ForEachEnumerable((dsb, dsc) => OpenMedia(dsb, dsc), sourceEntries.Count + 1);
                }
            }
            isDropAccepted = false;
            channelGrid.Background = (Brush)FindResource("listBackgroundBrush");
        }

        private void OnFileDragLeave(object d, DragEventArgs e)
        {
            isDropAccepted = false;
            channelGrid.Background = (Brush)FindResource("listBackgroundBrush");
        }

        private void OnChannelItemMouseDown(object d, MouseButtonEventArgs e)
        {
            if (d is ComboBoxItem dsa)
            {
                try
                {
                    channelGroupBox.SelectedItem = dsa;
                    channelGroupBox.IsDropDownOpen = false;
                }
                catch { }
                PlayChannelAsync(dsa.Tag.ToString(), (string)dsa.Content);
            }
        }

        private void OnVodItemMouseDown(object d, MouseButtonEventArgs e)
        {
            if (d is ComboBoxItem dsa)
            {
                try
                {
                    vodGroupBox.SelectedItem = dsa;
                    vodGroupBox.IsDropDownOpen = false;
                }
                catch { }
                RunStatusAsync(dsa.Tag.ToString(), (string)dsa.Content);
            }
        }
    }
}
