/*
 * Hosts an mpv-based video player next to a playlist with live, VOD and series tabs, built from an
 * optional account and the playlist request that came with it. The constructor reads the saved
 * settings, stores the account's connection details, and picks which tabs and group boxes to show
 * from the request's kind code. For grouped lists it starts background loaders, and it finally
 * creates the player from libmpv-2.dll in the application folder. Bindable properties call
 * OnPropertyChanged; the volume and font setters clamp their values and write them back to the
 * settings. The filter, the drag-and-drop handlers and the group combo boxes all feed the same
 * collection views and open-group methods.
 */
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
        /// <summary>
        /// Assigned only in the constructor, and only when libmpv-2.dll exists; otherwise the
        /// constructor throws, so a finished page always holds a player. VolumePlayer dereferences
        /// it without a null check.
        /// </summary>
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
        /// <summary>
        /// Set to Normal at the end of construction.
        /// </summary>
        private MainWindow2.ConfigKey windowMode;
        /// <summary>
        /// Built once from the AppAssets.HiddenCursor bytes while the page is constructed; it is
        /// readonly, so it is never replaced.
        /// </summary>
        private readonly System.Windows.Forms.Cursor blankCursor;
        /// <summary>
        /// Each of these three locks guards exactly one bool, and only through its matching Get/Set
        /// pair below.
        /// </summary>
        private readonly object snapshotLock = new object();
        private readonly object openEntryLock = new object();
        private readonly object accountInfoLock = new object();
        /// <summary>
        /// Wraps ClearFilter in a RelayCommand2 and is exposed to bindings as
        /// SearchBoxClearCommand.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ICommand clearSearchCommand;
        /// <summary>
        /// The connection fields below are filled only when an account is passed in; without one
        /// they stay null. DebuggerBrowsable Never keeps them out of debugger variable windows.
        /// </summary>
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
        /// <summary>
        /// Placeholder text shown until real times are written through PositionTime and
        /// DurationTime.
        /// </summary>
        private string positionTextValue = "--:--:--";
        private string durationTextValue = "--:--:--";
        /// <summary>
        /// Starts from the saved volume, the same value the constructor gives the MpvPlayer, so the
        /// slider and the player agree from the start.
        /// </summary>
        private double volumeValue = MainWindow2.Settings.Instance.Volume;
        /// <summary>
        /// Replaced in the constructor by the saved font size, which goes through the PlaylistFont
        /// setter.
        /// </summary>
        private double playlistFontValue = 13.667;
        private string notificationText = string.Empty;
        /// <summary>
        /// Decided in OnFileDragEnter, read by every OnFileDragOver, and reset to false on drop or
        /// leave.
        /// </summary>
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
        /// <summary>
        /// Assigned either from the request's first list in the 'P' branch or as an empty
        /// collection later in the constructor; being readonly, it can't be swapped after
        /// construction.
        /// </summary>
        private readonly BulkObservableCollection<M3UEntry> sourceEntries;
        private readonly BulkObservableCollection<M3UEntry> vodEntries;
        private readonly BulkObservableCollection<M3UEntry> seriesEntries;
        /// <summary>
        /// Set only when an account is given; otherwise it keeps the char default '\0'.
        /// </summary>
        private readonly char accountType;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler propertyChangedHandler;

        /// <summary>
        /// The constructor uses several of these element fields right after InitializeComponent, so
        /// they must be set by the time that call returns.
        /// </summary>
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

        /// <summary>
        /// Builds the whole page. When account is non-null, request is dereferenced for the token,
        /// user info, kind code and lists. When account is null, request is never touched.
        /// </summary>
        public MainPage(belreren.Classes.Account account, PlaylistRequest request)
        {
            // Set before InitializeComponent so bindings in the markup resolve against this page's
            // properties as soon as the elements are created.
            DataContext = this;

            InitializeComponent();

            // Goes through the setter, so a saved size below 8 comes back as 12.667 and is written
            // to the settings again.
            PlaylistFont = MainWindow2.Settings.Instance.PlaylistFontSize;
            SetLogoShown(MainWindow2.Settings.Instance.IsLogo);
            // A null or empty saved timezone falls back to "UTC". Otherwise two Replace calls run
            // in order, and the second searches for the very string the first inserted, so every
            // match of the first search ends up rewritten twice.
            ChannelService.SetTimezone(MainWindow2.Settings.Instance.Timezone.IsNullOrEmpty() ? "UTC" : MainWindow2.Settings.Instance.Timezone.Replace(StringResolver.ResolveString(2108077297), StringResolver.ResolveString(2108077320)).Replace(StringResolver.ResolveString(2108077320), StringResolver.ResolveString(2108071055)));
            // Account mode: keep the credentials and server details, then pick the lists to show
            // from the request's kind code.
            if (account != null)
            {
                string address = account.Address.SafeTrim();
                SetMacAddress(account.Mac.SafeTrim());
                SetUsername(account.Username.SafeTrim());
                SetPassword(account.Password.SafeTrim());
                // The session token comes from the request, not the account.
                SetPortalToken(request.GetSessionToken().SafeTrim());

                Uri serverUri = new Uri(address);
                SetServerHost(serverUri.Host);
                SetServerPort(serverUri.Port.ToString());
                SetUserInfo(request.GetUserInfo());
                accountType = request.GetKindCode();

                // A non-empty expiry that parses as a whole number of Unix seconds is rewritten in
                // place into readable text on the stored user-info object. A non-numeric value is
                // left unchanged, so running this a second time would not convert it again.
                if (GetUserInfo() != null && libmpv.Extensions.StringExtensions.Any(GetUserInfo().exp_date))
                {
                    if (long.TryParse(GetUserInfo().exp_date, out long expiryUnix))
                    {
                        GetUserInfo().exp_date = expiryUnix.UnixTimestampToString();
                    }
                }

                // Kind 'P' is a flat playlist: the first list is wrapped directly as the live
                // source. The cast throws InvalidCastException if that list is not a
                // List<M3UEntry>. Group boxes, VOD and series tabs, the EPG button and logos are
                // all turned off.
                if (request.GetKindCode() == 'P')
                {
                    sourceEntries = new BulkObservableCollection<M3UEntry>((List<M3UEntry>)request.GetFirstList());
                    SourceCollectionView = new ListCollectionView(sourceEntries);
                    vodTab.Visibility = Visibility.Collapsed;
                    seriesTab.Visibility = Visibility.Collapsed;
                    seriesGroupBox.Visibility = Visibility.Collapsed;
                    vodGroupBox.Visibility = Visibility.Collapsed;
                    channelGroupBox.Visibility = Visibility.Collapsed;
                    epgButton.Visibility = Visibility.Collapsed;
                    // Hidden rather than Collapsed, so the reconnect button still takes up its
                    // layout space.
                    reconnectButton.Visibility = Visibility.Hidden;
                    SetLogoShown(false);
                }
                else if (request.GetKindCode() == 'X')
                {
                    if (request.GetFirstList() != null && request.GetFirstList().Count > 0)
                    {
                        LoadChannelGroups(request.GetFirstList());
                    }
                    else
                    {
                        channelGroupBox.Visibility = Visibility.Collapsed;
                    }
                    if (request.GetSecondList() != null && request.GetSecondList().Count > 0)
                    {
                        LoadVodGroups(request.GetSecondList());
                    }
                    else
                    {
                        vodTab.Visibility = Visibility.Collapsed;
                        vodGroupBox.Visibility = Visibility.Collapsed;
                    }
                    if (request.GetThirdList() != null && request.GetThirdList().Count > 0)
                    {
                        LoadSeriesGroups(request.GetThirdList());
                    }
                    else
                    {
                        seriesTab.Visibility = Visibility.Collapsed;
                        seriesGroupBox.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    if (request.GetFirstList() != null && request.GetFirstList().Count > 0)
                    {
                        LoadChannelGroups(request.GetFirstList());
                    }
                    else
                    {
                        channelGroupBox.Visibility = Visibility.Collapsed;
                    }
                    if (request.GetSecondList() != null && request.GetSecondList().Count > 0)
                    {
                        LoadVodGroups(request.GetSecondList());
                    }
                    else
                    {
                        vodTab.Visibility = Visibility.Collapsed;
                        vodGroupBox.Visibility = Visibility.Collapsed;
                    }
                    if (request.GetThirdList() != null && request.GetThirdList().Count > 0)
                    {
                        LoadSeriesGroups(request.GetThirdList());
                    }
                    else
                    {
                        seriesTab.Visibility = Visibility.Collapsed;
                        seriesGroupBox.Visibility = Visibility.Collapsed;
                    }
                    reconnectButton.Visibility = Visibility.Visible;
                }
                // Shown for every account kind, including 'P'.
                accountNameBlock.Text = account.Name;
            }
            else
            {
                // No account: local playback only, so account, grouping, VOD, series and EPG
                // controls are collapsed and logos turned off.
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

            // The stream lives only while the cursor is being created.
            using (MemoryStream cursorStream = new MemoryStream(AppAssets.HiddenCursor))
            {
                blankCursor = new System.Windows.Forms.Cursor(cursorStream);
            }

            windowMode = MainWindow2.ConfigKey.Normal;
            clearSearchCommand = new RelayCommand2(ClearFilter);

            // Track and subtitle menus start disabled on every new page.
            videoMenuItem.IsEnabled = false;
            audioMenuItem.IsEnabled = false;
            subtitlesMenuItem.IsEnabled = false;
            downloadSubtitlesMenuItem.IsEnabled = false;

            // Fallback for every path except 'P', so SourceCollectionView is never null after
            // construction; FilterText relies on that.
            if (sourceEntries == null)
            {
                sourceEntries = new BulkObservableCollection<M3UEntry>();
                SourceCollectionView = new ListCollectionView(sourceEntries);
            }

            // VOD and series collections always start empty, whatever the request holds.
            vodEntries = new BulkObservableCollection<M3UEntry>();
            VodSourceCollectionView = new ListCollectionView(vodEntries);
            seriesEntries = new BulkObservableCollection<M3UEntry>();
            SeriesSourceCollectionView = new ListCollectionView(seriesEntries);

            // Looked up only in the application base directory. A missing file throws
            // MpvPlayerException after all UI setup has already run.
            libmpvPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libmpv-2.dll");
            if (File.Exists(libmpvPath))
            {
                // The saved volume is truncated to int, e.g. 57.9 becomes 57. KeepOpen Yes
                // together with Loop false and AutoPlay true is the fixed starting configuration.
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

        /// <summary>
        /// The setter casts to ListCollectionView, so assigning any other ICollectionView throws
        /// InvalidCastException. The same holds for the VOD and series views below.
        /// </summary>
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

        /// <summary>
        /// These plain accessor pairs do no validation and raise no change notification, so values
        /// set through them never update bindings.
        /// </summary>
        private string GetMacAddress()
        {
            return macAddress;
        }

        private void SetMacAddress(string value)
        {
            macAddress = value;
        }

        private string GetUsername()
        {
            return username;
        }

        private void SetUsername(string value)
        {
            username = value;
        }

        private string GetPassword()
        {
            return password;
        }

        private void SetPassword(string value)
        {
            password = value;
        }

        private string GetPortalToken()
        {
            return portalToken;
        }

        private void SetPortalToken(string value)
        {
            portalToken = value;
        }

        private string GetServerHost()
        {
            return serverHost;
        }

        private void SetServerHost(string value)
        {
            serverHost = value;
        }

        private string GetServerPort()
        {
            return serverPort;
        }

        private void SetServerPort(string value)
        {
            serverPort = value;
        }

        private RepeatMode GetRepeatMode()
        {
            return repeatMode;
        }

        private void SetRepeatMode(RepeatMode value)
        {
            repeatMode = value;
        }

        private bool GetLogoShown()
        {
            return isLogoShown;
        }

        private void SetLogoShown(bool value)
        {
            isLogoShown = value;
        }

        private bool GetMediaEventsHooked()
        {
            return areMediaEventsHooked;
        }

        private void SetMediaEventsHooked(bool value)
        {
            areMediaEventsHooked = value;
        }

        private belreren.M3U.Xtream.Entities.MagUserInfo GetUserInfo()
        {
            return userInfo;
        }

        private void SetUserInfo(belreren.M3U.Xtream.Entities.MagUserInfo value)
        {
            userInfo = value;
        }

        private M3UEntry GetCurrentEntry()
        {
            return currentEntry;
        }

        private void SetCurrentEntry(M3UEntry value)
        {
            currentEntry = value;
        }

        /// <summary>
        /// Each lock covers only the single read or write. A Get followed by a Set takes the lock
        /// twice, so another thread can act in between.
        /// </summary>
        private bool GetTakingSnapshot()
        {
            lock (snapshotLock)
            {
                return isTakingSnapshot;
            }
        }

        private void SetTakingSnapshot(bool value)
        {
            lock (snapshotLock)
            {
                isTakingSnapshot = value;
            }
        }

        private bool GetShowingAccountInfo()
        {
            lock (accountInfoLock)
            {
                return isShowingAccountInfo;
            }
        }

        private void SetShowingAccountInfo(bool value)
        {
            lock (accountInfoLock)
            {
                isShowingAccountInfo = value;
            }
        }

        private bool GetOpeningEntry()
        {
            lock (openEntryLock)
            {
                return isOpeningEntry;
            }
        }

        private void SetOpeningEntry(bool value)
        {
            lock (openEntryLock)
            {
                isOpeningEntry = value;
            }
        }

        /// <summary>
        /// Only the selected tab's view gets the new filter; the other two keep whatever filter
        /// they had. Tabs are tested in order live, then VOD; if neither is selected, the series
        /// view is assumed.
        /// </summary>
        public string FilterText
        {
            get { return filterQuery; }
            set
            {
                filterQuery = value;
                OnPropertyChanged();
                bool d = liveTab.IsSelected;
                // Null or empty text removes the filter entirely, so the view shows every entry
                // again.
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
                    // Assigning Filter makes the view re-evaluate its items with the chosen
                    // predicate.
                    if (d)
                    {
                        SourceCollectionView.Filter = new Predicate<object>(MatchesChannelFilter);
                    }
                    else
                    {
                        d = vodTab.IsSelected;
                        if (d)
                        {
                            VodSourceCollectionView.Filter = new Predicate<object>(MatchesVodFilter);
                        }
                        else
                        {
                            SeriesSourceCollectionView.Filter = new Predicate<object>(MatchesSeriesFilter);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This and the following simple properties store the value and notify bindings, with no
        /// range checks.
        /// </summary>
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

        /// <summary>
        /// Clamps to 0–100 before anything else, e.g. 103 becomes 100 and -4 becomes 0. It then
        /// sends the truncated int to the player, shows "Volume 100%" and saves the unrounded
        /// double to the settings.
        /// </summary>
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

        /// <summary>
        /// Values below 8 are not raised to 8 but reset to 12.667, e.g. 7 gives 12.667. There is no
        /// upper bound, and every accepted value is saved.
        /// </summary>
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

        /// <summary>
        /// Raises no PropertyChanged; it stores the text and hands ShowNotification to
        /// UiDispatcher.RunOnUi rather than calling it directly.
        /// </summary>
        public string NotificationMessage
        {
            get { return notificationText; }
            set
            {
                notificationText = value;
                UiDispatcher.RunOnUi(ShowNotification);
            }
        }

        /// <summary>
        /// When the OSD setting is off, the incoming value is discarded and the field keeps its
        /// previous item.
        /// </summary>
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
                UiDispatcher.RunOnUi(ShowEpgNotification);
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

        /// <summary>
        /// Runs the loader on the thread pool and returns at once, so groups can still be loading
        /// after the constructor finishes. The task is not awaited, so its exceptions never reach
        /// the caller.
        /// </summary>
        public void LoadChannelGroups(IList groups)
        {
            ChannelLoader loader = new ChannelLoader { Owner = this, Items = groups };
            Task.Run(loader.Run);
        }

        /// <summary>
        /// Typing into the group box opens its drop-down so the list is visible while the user
        /// types.
        /// </summary>
        private void OnChannelGroupTextInput(object sender, TextCompositionEventArgs e)
        {
            channelGroupBox.IsDropDownOpen = true;
        }

        /// <summary>
        /// On Enter, selects the first item that ComboItemMatcher accepts for the trimmed text and
        /// opens it. The item needs a non-null Tag and a string Content, or the conversions here
        /// throw.
        /// </summary>
        private void OnChannelGroupKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ComboItemMatcher matcher = new ComboItemMatcher { Expected = channelGroupBox.Text.TrimFast() };

                if (channelGroupBox.Items.FirstOrDefaultEnumerable<ComboBoxItem>(matcher.MatchesItem) is ComboBoxItem item)
                {
                    channelGroupBox.SelectedItem = item;
                    OpenChannelGroup(item.Tag.ToString(), (string)item.Content);
                }
            }
        }

        /// <summary>
        /// Same pattern as the live groups, with a different loader type.
        /// </summary>
        public void LoadVodGroups(IList groups)
        {
            ItemsHolder loader = new ItemsHolder { Owner = this, Items = groups };
            Task.Run(loader.Run);
        }

        private void OnVodGroupTextInput(object sender, TextCompositionEventArgs e)
        {
            vodGroupBox.IsDropDownOpen = true;
        }

        private void OnVodGroupKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ComboItemMatcher matcher = new ComboItemMatcher { Expected = vodGroupBox.Text.TrimFast() };

                if (vodGroupBox.Items.FirstOrDefaultEnumerable<ComboBoxItem>(matcher.MatchesItem) is ComboBoxItem item)
                {
                    vodGroupBox.SelectedItem = item;
                    OpenVodGroup(item.Tag.ToString(), (string)item.Content);
                }
            }
        }

        /// <summary>
        /// Same pattern again; this loader exposes lower-case members and a differently named entry
        /// method.
        /// </summary>
        public void LoadSeriesGroups(IList groups)
        {
            SeriesListFiller loader = new SeriesListFiller { owner = this, items = groups };
            Task.Run(loader.FillSeriesList);
        }

        private void OnSeriesGroupTextInput(object sender, TextCompositionEventArgs e)
        {
            seriesGroupBox.IsDropDownOpen = true;
        }

        private void OnSeriesGroupKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ComboItemMatcher matcher = new ComboItemMatcher { Expected = seriesGroupBox.Text.TrimFast() };

                if (seriesGroupBox.Items.FirstOrDefaultEnumerable<ComboBoxItem>(matcher.MatchesItem) is ComboBoxItem item)
                {
                    seriesGroupBox.SelectedItem = item;
                    OpenSeriesGroup(item.Tag.ToString(), (string)item.Content);
                }
            }
        }

        /// <summary>
        /// FindResource throws when the key is not found, and the cast throws if the resource is
        /// not a Storyboard.
        /// </summary>
        private Storyboard FindStoryboard(string key)
        {
            return (Storyboard)FindResource(key);
        }

        /// <summary>
        /// Each wheel notch changes the volume by 5 through VolumePlayer, so 98 plus one step is
        /// clamped to 100. It is skipped while the pointer is over the playlist, subtitle search or
        /// channel info panels, so those keep the wheel for scrolling.
        /// </summary>
        private void OnMouseWheelVolume(object sender, MouseWheelDeltaEventArgs e)
        {
            if (!PlaylistGrid.IsMouseOver
                && !subtitleSearchPanel.IsMouseOver
                && !channelInfoPanel.IsMouseOver)
            {
                VolumePlayer = e.Delta > 0 ? VolumePlayer + 5 : VolumePlayer - 5;
            }
        }

        /// <summary>
        /// Stacks the page inside a fresh Frame that spans two rows and starts fully transparent;
        /// the shared fade-in storyboard then animates it in.
        /// </summary>
        public void PushPage(Page page)
        {
            Frame frame = new Frame();
            Grid.SetRowSpan(frame, 2);
            frame.Opacity = 0;
            frame.Content = page;

            pageHost.Visibility = Visibility.Visible;
            pageHost.Children.Add(frame);
            FindStoryboard("pageFadeIn").Begin(frame);
        }

        /// <summary>
        /// Works only on the last child. With no children the index is -1 and the indexer throws; a
        /// last child that is not a FrameworkElement is left alone.
        /// </summary>
        public void PopPage()
        {
            ElementClickHelper remover = new ElementClickHelper();
            remover.Owner = this;
            remover.Element = pageHost.Children[pageHost.Children.Count - 1] as FrameworkElement;
            if (remover.Element != null)
            {
                // Cloned so the Completed handler is attached to a private copy instead of piling
                // up on the shared resource across calls.
                Storyboard fadeOut = FindStoryboard("pageFadeOut").Clone();
                fadeOut.Completed += remover.OnFadeOutCompleted;
                fadeOut.Begin(remover.Element);
            }
        }

        /// <summary>
        /// Collapses the host no matter how many children remain.
        /// </summary>
        private void RemovePage(UIElement page)
        {
            pageHost.Children.Remove(page);
            pageHost.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Only the first file's upper-cased extension decides, e.g. "show.m3u8" gives ".M3U8" and
        /// is accepted as a playlist. "movie.mkv" gives ".MKV", which falls to the default case and
        /// is accepted only if AppAssets.MediaExtensions has a match.
        /// </summary>
        private void OnFileDragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop, true))
            {
                string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
                if (files != null
                    && files.Length > 0)
                {
                    FileDropHandler extensionMatcher = new FileDropHandler { Extension = files[0].SafeExtension().FastToUpper() };
                    switch (extensionMatcher.Extension)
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
                                // Highlights the channel grid as the drop target; the leave and
                                // drop handlers restore the normal brush.
                                channelGrid.Background = (Brush)FindResource("dropHighlightBrush");
                                break;
                            }

                        default:
                            {
                                if (AppAssets.MediaExtensions.AnyEnumerable<string>(extensionMatcher.Matches))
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

        private void OnFileDragOver(object sender, DragEventArgs e)
        {
            // Repeats the decision made on enter for every move, since each DragOver event carries
            // its own Effects value.
            e.Effects = !isDropAccepted ? DragDropEffects.None : DragDropEffects.Copy | DragDropEffects.Move;
        }

        /// <summary>
        /// Opens every dropped file, not just the first, and does not consult isDropAccepted. The
        /// starting index passed along is one past the current source count, e.g. 10 entries give
        /// 11.
        /// </summary>
        private void OnFileDrop(object sender, DragEventArgs e)
        {
            if (mediaPlayer != null && e.Data.GetDataPresent(DataFormats.FileDrop, true))
            {
                string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
                if (files != null && files.Length > 0)
                {
                    files.ForEachEnumerable((path, index) => OpenMedia(path, index), sourceEntries.Count + 1);
                }
            }
            // Reset runs whether or not anything was opened, so the next drag starts from a clean
            // state.
            isDropAccepted = false;
            channelGrid.Background = (Brush)FindResource("listBackgroundBrush");
        }

        private void OnFileDragLeave(object sender, DragEventArgs e)
        {
            isDropAccepted = false;
            channelGrid.Background = (Brush)FindResource("listBackgroundBrush");
        }

        /// <summary>
        /// Errors from selecting or closing the drop-down are swallowed, so the clicked group is
        /// still opened even if the combo box rejects the change.
        /// </summary>
        private void OnChannelItemMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is ComboBoxItem item)
            {
                try
                {
                    channelGroupBox.SelectedItem = item;
                    channelGroupBox.IsDropDownOpen = false;
                }
                catch { }
                OpenChannelGroup(item.Tag.ToString(), (string)item.Content);
            }
        }

        /// <summary>
        /// Same handling for VOD groups: select and close, ignoring errors, then open the group by
        /// its Tag and Content.
        /// </summary>
        private void OnVodItemMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is ComboBoxItem item)
            {
                try
                {
                    vodGroupBox.SelectedItem = item;
                    vodGroupBox.IsDropDownOpen = false;
                }
                catch { }
                OpenVodGroup(item.Tag.ToString(), (string)item.Content);
            }
        }
    }
}
