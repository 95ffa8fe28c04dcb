using libmpv.Extensions;
using libmpv.Player;
using belreren;
using belreren.M3U;
using belreren.M3U.Models;
using belreren.M3U.Xtream;
using belreren.M3U.Xtream.Entities;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.TextFormatting;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml.Linq;

namespace App.Player
{
	public sealed partial class MainPage : Page, INotifyPropertyChanged, IComponentConnector
	{
		private bool isInitialized;

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (isInitialized)
			{
				return;
			}
			isInitialized = true;
			Uri resourceLocator = new Uri("/belreren;component/App/Player/MainPage.xaml", UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 1:
				pageRoot = (MainPage)target;
				pageRoot.PreviewKeyDown += new KeyEventHandler(OnPreviewKeyDownAsync);
				pageRoot.SizeChanged += new SizeChangedEventHandler(LayoutControls);
				return;
			case 2:
				mainGrid = (Grid)target;
				return;
			case 3:
				videoView = (VideoView)target;
				videoView.Loaded += new RoutedEventHandler(OnVideoViewLoadedAsync);
				return;
			case 4:
				videoContextMenu = (ContextMenu)target;
				return;
			case 5:
				((MenuItem)target).Click += new RoutedEventHandler(OpenFile);
				return;
			case 6:
				((MenuItem)target).Click += new RoutedEventHandler(PasteFromClipboard);
				return;
			case 7:
				((MenuItem)target).Click += new RoutedEventHandler(OpenSubtitleFile);
				return;
			case 8:
				((MenuItem)target).Click += new RoutedEventHandler(TogglePlayPause);
				return;
			case 9:
				((MenuItem)target).Click += new RoutedEventHandler(ResetPlayback);
				return;
			case 10:
				((MenuItem)target).Click += new RoutedEventHandler(OnFullscreenClick);
				return;
			case 11:
				((MenuItem)target).Click += new RoutedEventHandler(TakeSnapshot);
				return;
			case 12:
				aspectRatioMenuItem = (MenuItem)target;
				return;
			case 13:
				((MenuItem)target).Click += new RoutedEventHandler(SetAspectRatioFromMenu);
				return;
			case 14:
				((MenuItem)target).Click += new RoutedEventHandler(SetAspectRatioFromMenu);
				return;
			case 15:
				((MenuItem)target).Click += new RoutedEventHandler(SetAspectRatioFromMenu);
				return;
			case 16:
				((MenuItem)target).Click += new RoutedEventHandler(SetAspectRatioFromMenu);
				return;
			case 17:
				((MenuItem)target).Click += new RoutedEventHandler(SetAspectRatioFromMenu);
				return;
			case 18:
				((MenuItem)target).Click += new RoutedEventHandler(SetAspectRatioFromMenu);
				return;
			case 19:
				((MenuItem)target).Click += new RoutedEventHandler(SetAspectRatioFromMenu);
				return;
			case 20:
				((MenuItem)target).Click += new RoutedEventHandler(SetAspectRatioFromMenu);
				return;
			case 21:
				((MenuItem)target).Click += new RoutedEventHandler(SetAspectRatioFromMenu);
				return;
			case 22:
				((MenuItem)target).Click += new RoutedEventHandler(SetAspectRatioFromMenu);
				return;
			case 23:
				((MenuItem)target).Click += new RoutedEventHandler(CycleAspectRatio);
				return;
			case 24:
				recordMenuItem = (MenuItem)target;
				return;
			case 25:
				scheduleRecordingMenuItem = (MenuItem)target;
				scheduleRecordingMenuItem.Click += new RoutedEventHandler(ShowRecordSchedulePanel);
				return;
			case 26:
				((MenuItem)target).Click += new RoutedEventHandler(HandleStopRecording);
				return;
			case 27:
				audioMenuItem = (MenuItem)target;
				return;
			case 28:
				videoMenuItem = (MenuItem)target;
				return;
			case 29:
				subtitlesMenuItem = (MenuItem)target;
				return;
			case 30:
				((MenuItem)target).Click += new RoutedEventHandler(ToggleMediaInfo);
				return;
			case 31:
				((MenuItem)target).Click += new RoutedEventHandler(OnPlaylistButtonClick);
				return;
			case 32:
				((MenuItem)target).Click += new RoutedEventHandler(ToggleDigitalClock);
				return;
			case 33:
				downloadSubtitlesMenuItem = (MenuItem)target;
				downloadSubtitlesMenuItem.Click += new RoutedEventHandler(ShowSideFlyout);
				return;
			case 34:
				((MenuItem)target).Click += new RoutedEventHandler(ToggleInfoPanel);
				return;
			case 35:
				((MenuItem)target).Click += new RoutedEventHandler(OnExitClick);
				return;
			case 36:
				pageHost = (Grid)target;
				return;
			case 37:
				overlayGrid = (Grid)target;
				return;
			case 38:
				backArea = (Grid)target;
				backArea.MouseLeftButtonDown += new MouseButtonEventHandler(OnExitRequested);
				return;
			case 39:
				logoImage = (Image)target;
				return;
			case 40:
				titleBlock = (TextBlock)target;
				return;
			case 41:
				epgButton = (Button)target;
				epgButton.Click += new RoutedEventHandler(ToggleEpgPanel);
				return;
			case 42:
				playlistHandle = (Border)target;
				playlistHandle.MouseLeftButtonDown += new MouseButtonEventHandler(OnPanelMouseDown);
				return;
			case 43:
				playlistHandleIcon = (Path)target;
				return;
			case 44:
				PlaylistGrid = (Grid)target;
				return;
			case 45:
				closePlaylistButton = (Button)target;
				closePlaylistButton.Click += new RoutedEventHandler(HidePlaylist);
				return;
			case 46:
				accountLabel = (TextBlock)target;
				return;
			case 47:
				accountNameBlock = (TextBlock)target;
				return;
			case 48:
				reconnectButton = (Button)target;
				reconnectButton.Click += new RoutedEventHandler(OnReconnectClick);
				return;
			case 49:
				reconnectIcon = (Path)target;
				return;
			case 50:
				liveTab = (TabItem)target;
				return;
			case 51:
				channelGroupBox = (ComboBox)target;
				channelGroupBox.PreviewTextInput += new TextCompositionEventHandler(OnChannelGroupTextInput);
				return;
			case 52:
				channelGrid = (DataGrid)target;
				return;
			case 53:
				((MenuItem)target).Click += new RoutedEventHandler(OpenFile);
				return;
			case 54:
				((MenuItem)target).Click += new RoutedEventHandler(RemoveChannel);
				return;
			case 55:
				((MenuItem)target).Click += new RoutedEventHandler(ClearChannels);
				return;
			case 56:
				channelLogoColumn = (DataGridTemplateColumn)target;
				return;
			case 57:
				vodTab = (TabItem)target;
				return;
			case 58:
				vodGroupBox = (ComboBox)target;
				vodGroupBox.PreviewTextInput += new TextCompositionEventHandler(OnVodGroupTextInput);
				return;
			case 59:
				vodGrid = (DataGrid)target;
				return;
			case 60:
				((MenuItem)target).Click += new RoutedEventHandler(RemoveVod);
				return;
			case 61:
				((MenuItem)target).Click += new RoutedEventHandler(ClearVod);
				return;
			case 62:
				vodLogoColumn = (DataGridTemplateColumn)target;
				return;
			case 63:
				seriesTab = (TabItem)target;
				return;
			case 64:
				seriesGroupBox = (ComboBox)target;
				seriesGroupBox.PreviewTextInput += new TextCompositionEventHandler(OnSeriesGroupTextInput);
				return;
			case 65:
				seriesGrid = (DataGrid)target;
				return;
			case 66:
				((MenuItem)target).Click += new RoutedEventHandler(RemoveSeries);
				return;
			case 67:
				((MenuItem)target).Click += new RoutedEventHandler(ClearSeries);
				return;
			case 68:
				seriesLogoColumn = (DataGridTemplateColumn)target;
				return;
			case 69:
				recordingIndicator = (LoadingIndicator)target;
				return;
			case 70:
				recordScheduleText = (TextBlock)target;
				return;
			case 71:
				playerGrid = (Grid)target;
				return;
			case 72:
				seekSlider = (Slider)target;
				seekSlider.PreviewMouseDown += new MouseButtonEventHandler(OnSeekStart);
				seekSlider.PreviewMouseUp += new MouseButtonEventHandler(OnSeekEnd);
				return;
			case 73:
				volumeSlider = (Slider)target;
				return;
			case 74:
				muteButton = (Button)target;
				muteButton.Click += new RoutedEventHandler(ToggleMute);
				return;
			case 75:
				ControlPanel = (StackPanel)target;
				return;
			case 76:
				previousButton = (Button)target;
				previousButton.Click += new RoutedEventHandler(PlayPrevious);
				return;
			case 77:
				playPauseButton = (Button)target;
				playPauseButton.Click += new RoutedEventHandler(TogglePlayPause);
				return;
			case 78:
				nextButton = (Button)target;
				nextButton.Click += new RoutedEventHandler(PlayNext);
				return;
			case 79:
				stopButton = (Button)target;
				stopButton.Click += new RoutedEventHandler(ResetPlayback);
				return;
			case 80:
				repeatButton = (Button)target;
				repeatButton.Click += new RoutedEventHandler(CycleRepeatMode);
				return;
			case 81:
				RepeatIcon = (Path)target;
				return;
			case 82:
				recordButton = (Button)target;
				recordButton.Click += new RoutedEventHandler(ToggleRecording);
				return;
			case 83:
				RecordIcon = (Path)target;
				return;
			case 84:
				pictureButton = (Button)target;
				pictureButton.Click += new RoutedEventHandler(ToggleSettingsPopup);
				return;
			case 85:
				SettingsPopup = (Popup)target;
				return;
			case 86:
				ContrastSlider = (Slider)target;
				ContrastSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(OnContrastChanged);
				return;
			case 87:
				((Button)target).Click += new RoutedEventHandler(ResetContrast);
				return;
			case 88:
				BrightnessSlider = (Slider)target;
				BrightnessSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(OnBrightnessChanged);
				return;
			case 89:
				((Button)target).Click += new RoutedEventHandler(ResetBrightness);
				return;
			case 90:
				SaturationSlider = (Slider)target;
				SaturationSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(OnSaturationChanged);
				return;
			case 91:
				((Button)target).Click += new RoutedEventHandler(ResetSaturation);
				return;
			case 92:
				HueSlider = (Slider)target;
				HueSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(OnHueChanged);
				return;
			case 93:
				((Button)target).Click += new RoutedEventHandler(ResetHue);
				return;
			case 94:
				pipButton = (Button)target;
				pipButton.Click += new RoutedEventHandler(TogglePictureInPicture);
				return;
			case 95:
				fullscreenButton = (Button)target;
				fullscreenButton.Click += new RoutedEventHandler(OnFullscreenClick);
				return;
			case 96:
				resizeGrip = (Grid)target;
				resizeGrip.MouseLeftButtonDown += new MouseButtonEventHandler(OnResizeGripDown);
				resizeGrip.MouseLeftButtonUp += new MouseButtonEventHandler(OnResizeGripUp);
				resizeGrip.MouseMove += new MouseEventHandler(OnResizeDrag);
				return;
			case 97:
				DigitalClock = (ClockControl)target;
				return;
			case 98:
				notificationPanel = (OverlayPanel)target;
				return;
			case 99:
				channelInfoPanel = (ChannelLogoPanel)target;
				channelInfoPanel.CloseClick += new RoutedEventHandler(FadeOutInfo);
				return;
			case 100:
				epgGuidePanel = (EpgGuideControl)target;
				epgGuidePanel.CancelEpgClick += new RoutedEventHandler(FadeOutEpg);
				return;
			case 101:
				epgNotificationPanel = (EpgItemControl)target;
				return;
			case 102:
				recordSchedulePanel = (SearchPanel)target;
				recordSchedulePanel.OkClick += new RoutedEventHandler(OnRecordScheduleOk);
				recordSchedulePanel.CancelClick += new RoutedEventHandler(OnRecordScheduleCancel);
				return;
			case 103:
				subtitleSearchPanel = (SubtitleSearchControl)target;
				subtitleSearchPanel.CancelSubDownloaderClick += new RoutedEventHandler(HideSideFlyout);
				subtitleSearchPanel.DownloadFinished += new DownloadedSubEventHandler(OnSubtitleDownloaded);
				return;
			default:
				isInitialized = true;
				return;
			}
		}

		private bool MatchesChannelFilter(object item)
		{
			return ((M3UEntry)item).Title.FastToUpper().ContainsString(filterQuery.FastToUpper());
		}

		private bool MatchesVodFilter(object item)
		{
			return ((M3UEntry)item).Title.FastToUpper().ContainsString(filterQuery.FastToUpper());
		}

		private bool MatchesSeriesFilter(object item)
		{
			return ((M3UEntry)item).Title.FastToUpper().ContainsString(filterQuery.FastToUpper());
		}

		private void ShowNotification()
		{
			if (notificationText.IsNullOrEmpty())
			{
				notificationPanel.Opacity = 0.0;
			}
			else
			{
				if (GetShowingAccountInfo())
				{
					FindStoryboard(StringResolver.ResolveString(2108095304)).Begin(notificationPanel);
				}
				else
				{
					FindStoryboard(StringResolver.ResolveString(2108095315)).Begin(notificationPanel);
				}
				OnPropertyChanged(StringResolver.ResolveString(2108095352));
			}
		}

		private void ShowEpgNotification()
		{
			if (notificationEpg == null)
			{
				epgNotificationPanel.Opacity = 0.0;
				return;
			}
			FindStoryboard(StringResolver.ResolveString(2108095362)).Begin(epgNotificationPanel);
			OnPropertyChanged(StringResolver.ResolveString(2108095396));
		}

		private void AddXtreamChannelGroup(belreren.M3U.Xtream.Entities.XtreamCategory category)
		{
			CategoryLoadState state = new CategoryLoadState();
			state.Page = this;
			state.Category = category;
			UiDispatcher.InvokeWithPriority(state.Apply, DispatcherPriority.Send);
		}

		private void AddMagChannelGroup(belreren.M3U.Xtream.Entities.MagGenre genre)
		{
			GenreContext context = new GenreContext();
			context.owner = this;
			context.genre = genre;
			UiDispatcher.InvokeWithPriority(context.Apply, DispatcherPriority.Send);
		}

		private void EnableChannelGroupBox()
		{
			channelGroupBox.KeyUp += new KeyEventHandler(OnChannelGroupKeyUp);
			channelGroupBox.IsEnabled = true;
		}

		private void AddXtreamVodGroup(belreren.M3U.Xtream.Entities.XtreamCategory category)
		{
			XtreamCategoryState state = new XtreamCategoryState();
			state.Owner = this;
			state.Category = category;
			UiDispatcher.InvokeWithPriority(state.Apply, DispatcherPriority.Send);
		}

		private void AddMagVodGroup(belreren.M3U.Xtream.Entities.MagCategory category)
		{
			CategoryItemFactory factory = new CategoryItemFactory();
			factory.Owner = this;
			factory.Category = category;
			UiDispatcher.InvokeWithPriority(factory.BuildCategoryItem, DispatcherPriority.Send);
		}

		private void EnableVodGroupBox()
		{
			vodGroupBox.IsEnabled = true;
			vodGroupBox.KeyUp += new KeyEventHandler(OnVodGroupKeyUp);
		}

		private void AddXtreamSeriesGroup(belreren.M3U.Xtream.Entities.XtreamSeries series)
		{
			SeriesItemContext context = new SeriesItemContext();
			context.owner = this;
			context.series = series;
			UiDispatcher.InvokeWithPriority(context.AddSeriesItem, DispatcherPriority.Send);
		}

		private void AddMagSeriesGroup(belreren.M3U.Xtream.Entities.MagCategory category)
		{
			MagCategoryItemBuilder builder = new MagCategoryItemBuilder();
			builder.owner = this;
			builder.category = category;
			UiDispatcher.InvokeWithPriority(builder.BuildCategoryItem, DispatcherPriority.Send);
		}

		private void EnableSeriesGroupBox()
		{
			seriesGroupBox.IsEnabled = true;
			seriesGroupBox.KeyUp += new KeyEventHandler(OnSeriesGroupKeyUp);
		}

		private void HideVideoView()
		{
			videoView.Visibility = Visibility.Hidden;
			notificationPanel.Visibility = Visibility.Collapsed;
		}

		private void OnVideoMouseDown(object sender, MouseStateEventArgs e)
		{
			if (e.Button == MouseInput.Left)
			{
				if (e.ClickCount == 2)
				{
					ToggleFullscreen();
				}
				else if (windowMode != MainWindow2.ConfigKey.FullScreen)
				{
					lastPointerPosition = PointToScreen(e.Location);
					isDraggingWindow = true;
					hostWindow.ReleaseMouseCapture();
				}
			}
		}

		private void OpenContextMenu()
		{
			videoContextMenu.IsOpen = true;
		}

		private void OnVideoMouseMove(object sender, MouseStateEventArgs e)
		{
			if (isDraggingWindow)
			{
				Point point = PointToScreen(e.Location);
				hostWindow.Left = hostWindow.Left + point.X - lastPointerPosition.X;
				hostWindow.Top = hostWindow.Top + point.Y - lastPointerPosition.Y;
				lastPointerPosition = point;
			}
			lastActivityTime = DateTime.UtcNow;
		}

		private void OnVideoMouseLeave(object sender, EventArgs e)
		{
			lastActivityTime = DateTime.UtcNow.Subtract(TimeSpan.FromSeconds(10.0));
		}

		private void OnHideControlsTimerTick(object sender, EventArgs e)
		{
			if (DateTime.UtcNow.Subtract(lastActivityTime).TotalMilliseconds >= 3000.0 && !PlaylistGrid.IsMouseOver && !playerGrid.IsMouseOver && !overlayGrid.IsMouseOver && !videoContextMenu.IsOpen && !playlistHandle.IsMouseOver)
			{
				if (playerGrid.Opacity > 0.0)
				{
					videoView.VideoCursor = blankCursor;
					Storyboard fadeOut = FindStoryboard(StringResolver.ResolveString(2108065432)).Clone();
					fadeOut.Completed += HidePlaylistHandle;
					fadeOut.Begin(overlayGrid);
					fadeOut.Begin(playerGrid);
					fadeOut.Begin(playlistHandle);
					ThicknessAnimation slideOut = new ThicknessAnimation(new Thickness(0.0, 0.0, -40.0, 0.0), new Duration(new TimeSpan(0, 0, 0, 0, 300)));
					playlistHandle.BeginAnimation(FrameworkElement.MarginProperty, slideOut);
					return;
				}
			}
			else if (playerGrid.Opacity < 1.0)
			{
				videoView.VideoCursor = System.Windows.Forms.Cursors.Arrow;
				Storyboard fadeIn = FindStoryboard(StringResolver.ResolveString(2108065401)).Clone();
				fadeIn.Begin(overlayGrid);
				fadeIn.Begin(playerGrid);
				if (PlaylistGrid.Visibility != Visibility.Visible)
				{
					Storyboard handleFadeIn = FindStoryboard(StringResolver.ResolveString(2108095410)).Clone();
					playlistHandle.Visibility = Visibility.Visible;
					handleFadeIn.Begin(playlistHandle);
					ThicknessAnimation slideIn = new ThicknessAnimation(new Thickness(0.0, 0.0, 0.0, 0.0), new Duration(new TimeSpan(0, 0, 0, 0, 300)));
					playlistHandle.BeginAnimation(FrameworkElement.MarginProperty, slideIn);
				}
			}
		}

		private void HidePlaylistHandle(object sender, EventArgs e)
		{
			playlistHandle.Visibility = Visibility.Collapsed;
		}

		private void UpdateClock(object sender, EventArgs e)
		{
			DateTime now = DateTime.Now;
			DigitalClock.Hours = now.Hour;
			DigitalClock.Minutes = now.Minute;
			DigitalClock.Seconds = now.Second;
		}

		private void OpenMedia(string path, int index)
		{
			OpenMediaState openMediaState = new OpenMediaState();
			openMediaState.owner = this;
			openMediaState.path = path;
			openMediaState.entryNumber = index;
			openMediaState.extension = openMediaState.path.SafeExtension().FastToUpper();
			CancelPlaybackHandler cancelHandler = new CancelPlaybackHandler();
			cancelHandler.media = openMediaState;
			string extension = cancelHandler.media.extension;
			if (extension == StringResolver.ResolveString(2108094270) || extension == StringResolver.ResolveString(2108094259))
			{
				listCancellation = new CancellationTokenSource();
				cancelHandler.loadingPage = new LoadingPage();
				cancelHandler.loadingPage.CancelClick += new RoutedEventHandler(cancelHandler.OnCancelClick);
				PushPage(cancelHandler.loadingPage);
				sourceEntries.Clear();
				Task.Run(cancelHandler.LoadEntriesAsync, listCancellation.Token);
				return;
			}
			if (extension == StringResolver.ResolveString(2108094279) || extension == StringResolver.ResolveString(2108094296) || extension == StringResolver.ResolveString(2108094317) || extension == StringResolver.ResolveString(2108094310))
			{
				if (mediaPlayer.IsMediaLoaded)
				{
					mediaPlayer.RemoveSubtitle();
					mediaPlayer.AddSubtitle(cancelHandler.media.path);
					NotificationMessage = StringResolver.ResolveString(2108067307) + cancelHandler.media.path.SafeFileName();
				}
				return;
			}
			if (AppAssets.ImageExtensions.AnyEnumerable(cancelHandler.media.Matches))
			{
				EntryAdder entryAdder = new EntryAdder();
				entryAdder.handler = cancelHandler;
				entryAdder.fileName = entryAdder.handler.media.path.SafeFileName();
				entryAdder.logoSize = MainWindow2.Settings.Instance.LogoSize;
				UiDispatcher.RunOnUi(entryAdder.AddEntry);
			}
		}

		private void LoadTrackMenus()
		{
			Dictionary<string, Dictionary<string, string>> trackList = mediaPlayer.TrackList;
			if (trackList != null && trackList.Count > 0)
			{
				Dictionary<string, string> videoTracks;
				if (trackList.TryGetValue(StringResolver.ResolveString(2108095444), out videoTracks) && videoTracks != null && videoTracks.Count > 1)
				{
					VideoTrackState videoTrackState = new VideoTrackState();
					videoTrackState.Owner = this;
					videoTrackState.Selected = mediaPlayer.VideoTrack;
					videoTracks.ForEachEnumerable(new Action<KeyValuePair<string, string>>(videoTrackState.AddVideoItem), default(CancellationToken));
					videoMenuItem.IsEnabled = true;
					try
					{
						((MenuItem)aspectRatioMenuItem.Items[0]).IsChecked = true;
					}
					catch
					{
					}
				}
				Dictionary<string, string> audioTracks;
				if (trackList.TryGetValue(StringResolver.ResolveString(2108095464), out audioTracks) && audioTracks != null && audioTracks.Count > 1)
				{
					AudioTrackState audioTrackState = new AudioTrackState();
					audioTrackState.Owner = this;
					audioTrackState.Selected = mediaPlayer.AudioTrack;
					audioTracks.ForEachEnumerable(new Action<KeyValuePair<string, string>>(audioTrackState.AddLanguageItem), default(CancellationToken));
					audioMenuItem.IsEnabled = true;
				}
				Dictionary<string, string> subtitleTracks;
				if (trackList.TryGetValue(StringResolver.ResolveString(2108095484), out subtitleTracks) && subtitleTracks != null && subtitleTracks.Count > 1)
				{
					SubtitleTrackState subtitleTrackState = new SubtitleTrackState();
					subtitleTrackState.Owner = this;
					subtitleTrackState.Selected = mediaPlayer.SubtitleTrack;
					subtitleTracks.ForEachEnumerable(new Action<KeyValuePair<string, string>>(subtitleTrackState.AddTrackItem), default(CancellationToken));
					subtitlesMenuItem.IsEnabled = true;
				}
			}
		}

		private void ClearTrackMenus()
		{
			int count = videoMenuItem.Items.Count;
			if (count > 0)
			{
				for (int i = 0; i < count; i++)
				{
					MenuItem item = videoMenuItem.Items[i] as MenuItem;
					if (item != null)
					{
						item.Click -= new RoutedEventHandler(OnVideoTrackClick);
					}
				}
				videoMenuItem.Items.Clear();
				videoMenuItem.IsEnabled = false;
			}
			count = audioMenuItem.Items.Count;
			if (count > 0)
			{
				for (int j = 0; j < count; j++)
				{
					MenuItem item = audioMenuItem.Items[j] as MenuItem;
					if (item != null)
					{
						item.Click -= new RoutedEventHandler(OnAudioTrackClick);
					}
				}
				audioMenuItem.Items.Clear();
				audioMenuItem.IsEnabled = false;
			}
			count = subtitlesMenuItem.Items.Count;
			if (count > 0)
			{
				for (int k = 0; k < count; k++)
				{
					MenuItem item = subtitlesMenuItem.Items[k] as MenuItem;
					if (item != null)
					{
						item.Click -= new RoutedEventHandler(OnSubtitleTrackClick);
					}
				}
				subtitlesMenuItem.Items.Clear();
				subtitlesMenuItem.IsEnabled = false;
			}
		}

		private void ClearTitleAndUnload()
		{
			titleBlock.Text = string.Empty;
			UnloadMedia();
		}

		private void ShowPlaybackError()
		{
			titleBlock.Text = string.Empty;
			NotificationMessage = StringResolver.ResolveString(2108095478);
			MainWindow2.Log.WriteLog(StringResolver.ResolveString(2108094489));
			UnloadMedia();
		}

		private void RepeatCurrentEntry()
		{
			downloadSubtitlesMenuItem.IsEnabled = false;
			PlayEntryAsync(GetCurrentEntry());
			NotificationMessage = StringResolver.ResolveString(2108094556);
		}

		private void PlayNextOnFinish()
		{
			downloadSubtitlesMenuItem.IsEnabled = false;
			PlayNext(null, new RoutedEventArgs());
			NotificationMessage = StringResolver.ResolveString(2108094574);
		}

		private void PlayNextEntry()
		{
			downloadSubtitlesMenuItem.IsEnabled = false;
			PlayEntryAsync(GetCurrentEntry());
			NotificationMessage = StringResolver.ResolveString(2108094556);
		}

		private void HideInfoBarFromMenu()
		{
			downloadSubtitlesMenuItem.IsEnabled = false;
			PlayNext(null, new RoutedEventArgs());
			NotificationMessage = StringResolver.ResolveString(2108094574);
		}

		private void OnPlaybackStarted()
		{
			recordMenuItem.IsEnabled = true;
			IsPlaying = true;
			MediaLoadedVisibility = Visibility.Visible;
			if (currentEpg != null)
			{
				EpgNotification = currentEpg;
			}
			mediaPlayer.LoopTimeOut = 200;
			downloadSubtitlesMenuItem.IsEnabled = true;
			MainWindow2.Log.WriteLog(string.Format(StringResolver.ResolveString(2108094584), mediaPlayer.MediaTitle, mediaPlayer.CurrentUrl));
		}

		private void UpdateProgress()
		{
			DurationPlayer = mediaPlayer.Duration;
			PositionPlayer = mediaPlayer.Position;
			DurationTime = FormatTimeHelper.ConvertSecToTime(DurationPlayer);
			PositionTime = FormatTimeHelper.ConvertSecToTime(PositionPlayer);
		}

		private void ShowMediaInfo()
		{
			if (mediaPlayer.IsMediaLoaded)
			{
				mediaPlayer.ShowInfo();
				return;
			}
			mediaInfoTimer.Stop();
			mediaPlayer.ShowText(string.Empty, StringResolver.ResolveString(2108093497));
		}

		private void ShowPlayingState()
		{
			if (!IsPlaying)
			{
				IsPlaying = true;
				NotificationMessage = StringResolver.ResolveString(2108094651);
			}
		}

		private void ShowPausedState()
		{
			if (IsPlaying)
			{
				IsPlaying = false;
				NotificationMessage = StringResolver.ResolveString(2108094659);
			}
		}

		private void OnEpgListingLoaded(XtreamEpgListings listing)
		{
			EpgListItems.Add(new MagEpgItem
			{
				name = listing.title,
				descr = listing.description,
				start_timestamp = listing.start_timestamp,
				stop_timestamp = listing.stop_timestamp,
				t_time = listing.start,
				t_time_to = listing.end
			});
		}

		private void RestorePosition(object sender, EventArgs e)
		{
			UiDispatcher.RunOnUi(RestorePlaybackPosition);
		}

		private void RestorePlaybackPosition()
		{
			mediaPlayer.Position = PositionPlayer;
		}

		private void OnRecordScheduleFinished()
		{
			MainWindow2.Log.WriteLog(StringResolver.ResolveString(2108094696));
			HandleStopRecording(null, new RoutedEventArgs());
		}
	}
}
