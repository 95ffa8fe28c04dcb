/*
 * Handles the page's user actions: series and VOD group selection, track menus, panel animations,
 * transport controls, player events, list editing, opening files or pasted text, aspect ratio and
 * shutdown. Group openings and list loads share listCancellation and logoCancellation: a new
 * request cancels the previous one, then starts a state object's loader on the thread pool behind
 * a pushed LoadingPage whose cancel button is wired to that state. Player event handlers start or
 * stop progressTimer directly and pass UI work through UiDispatcher. Playback is torn down through
 * ResetPlayback and UnloadMedia, and ReleaseResources disposes the cancellation sources, stops the
 * timers and detaches handlers.
 */
#region

using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using libmpv.Extensions;
using libmpv.VistaDialog;
using belreren.M3U.Models;

#endregion

namespace App.Player
{
    public sealed partial class MainPage : Page, INotifyPropertyChanged
    {
        #region 菜单

        /// <summary>
        /// Selects the pressed series combo item, closes the drop-down and opens that item's group,
        /// with the item's Tag as the group id and its Content as the display name.
        /// </summary>
        private void OnSeriesItemMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is ComboBoxItem item)
            {
                // Exceptions from updating the combo box are swallowed so the group still opens
                // even if the selection change fails.
                try
                {
                    seriesGroupBox.SelectedItem = item;
                    seriesGroupBox.IsDropDownOpen = false;
                }
                catch
                {
                    // ignored
                }

                // Content is cast directly, so items must carry string content; Tag is converted
                // with ToString and must not be null.
                OpenSeriesGroup(item.Tag.ToString(),
                    (string) item.Content);
            }
        }

        /// <summary>
        /// Starts loading the entries of one series group: cancels pending logo and list work,
        /// shows a notification with the group name, pushes a LoadingPage and runs the session's
        /// loader on the thread pool.
        /// </summary>
        private void OpenSeriesGroup(string groupId, string groupName)
        {
            var session = new LoadingSession();
            session.owner = this;
            session.groupId = groupId;

            // Logo loading is cancelled before the empty-id check, so even a request with an empty
            // group id stops logo work that is still pending.
            if (logoCancellation != null &&
                !logoCancellation.IsCancellationRequested)
            {
                logoCancellation.Cancel();
                logoCancellation = null;
            }

            // With an empty group id nothing else happens: no page is pushed and the current list
            // is left as it is.
            if (StringExtensions.IsNullOrEmpty(session.groupId))
            {
                return;
            }

            if (!StringExtensions.IsNullOrEmpty(groupName))
            {
                // The notification is skipped when the name is empty; otherwise the name is
                // appended to a resolved prefix.
                NotificationMessage = StringResolver.ResolveString(2108092750) +
                                      groupName;
            }

            // Cancelling the previous list source stops an earlier group load, so a slow earlier
            // load cannot keep filling the list after a newer one starts.
            if (listCancellation != null &&
                !listCancellation.IsCancellationRequested)
            {
                listCancellation.Cancel();
                listCancellation = null;
            }

            listCancellation = new CancellationTokenSource();
            logoCancellation = new CancellationTokenSource();

            session.arcsPanel = new LoadingPage();
            // Cancel on the loading page goes to the session, which holds the owner and group id
            // it needs to end this load.
            session.arcsPanel.CancelClick += session.OnCancelClick;

            PushPage(session.arcsPanel);

            seriesLogoColumn.Visibility = Visibility.Collapsed;
            // The list and the logo column are cleared before the load starts, so stale entries
            // from the previous group are not shown alongside new ones.
            seriesEntries.Clear();
            // The token passed to Task.Run only keeps the task from starting if it is cancelled
            // first; once LoadAsync is running, stopping it is up to the session.
            Task.Run(() => session.LoadAsync(), listCancellation.Token);
        }

        /// <summary>
        /// Same sequence as OpenSeriesGroup, but for VOD groups: it uses a StopHandler state,
        /// vodLogoColumn and vodEntries while sharing the same two cancellation sources.
        /// </summary>
        private void OpenVodGroup(string groupId, string groupName)
        {
            var handler = new StopHandler();
            handler.Owner = this;
            handler.GroupId = groupId;

            if (logoCancellation != null &&
                !logoCancellation.IsCancellationRequested)
            {
                logoCancellation.Cancel();
                logoCancellation = null;
            }

            if (StringExtensions.IsNullOrEmpty(handler.GroupId))
            {
                return;
            }

            if (!StringExtensions.IsNullOrEmpty(groupName))
            {
                NotificationMessage = StringResolver.ResolveString(2108092750) +
                                      groupName;
            }

            if (listCancellation != null &&
                !listCancellation.IsCancellationRequested)
            {
                listCancellation.Cancel();
                listCancellation = null;
            }

            listCancellation = new CancellationTokenSource();
            logoCancellation = new CancellationTokenSource();

            handler.ArcsView = new LoadingPage();
            handler.ArcsView.CancelClick += handler.OnCancelClick;

            PushPage(handler.ArcsView);

            vodLogoColumn.Visibility = Visibility.Collapsed;
            vodEntries.Clear();
            Task.Run(() => handler.LoadAsync(), listCancellation.Token);
        }

        /// <summary>
        /// Switches the video track to the clicked menu item; clicking the item that is already
        /// checked does nothing.
        /// </summary>
        private void OnVideoTrackClick(object sender, RoutedEventArgs e)
        {
            var state = new AudioMenuState();
            state.owner = this;
            // A direct cast, so the sender must be a MenuItem; only a null sender reaches the
            // early return.
            var item = (MenuItem) sender;
            if (item == null || item.IsChecked)
            {
                return;
            }

            state.track = (string) item.Header;
            // Each item of the video menu is passed to the state's per-item callback, which
            // compares it against the chosen header before the track is applied on the UI
            // dispatcher.
            AsyncEnumerableExtensions.ForEachEnumerable(videoMenuItem.Items, state.CheckVideoTrackItem,
                default(CancellationToken));
            UiDispatcher.RunOnUi(state.ApplyVideoTrack);
        }

        /// <summary>
        /// Audio counterpart of OnVideoTrackClick: the clicked header becomes the track name, every
        /// audio menu item goes through UpdateMenuChecked and ApplyAudioTrack runs on the UI
        /// dispatcher.
        /// </summary>
        private void OnAudioTrackClick(object sender, RoutedEventArgs e)
        {
            var state = new AudioTrackContext();
            state.owner = this;
            var item = (MenuItem) sender;
            if (item == null || item.IsChecked)
            {
                return;
            }

            state.trackName = (string) item.Header;
            AsyncEnumerableExtensions.ForEachEnumerable(audioMenuItem.Items, state.UpdateMenuChecked,
                default(CancellationToken));
            UiDispatcher.RunOnUi(state.ApplyAudioTrack);
        }

        /// <summary>
        /// Subtitle counterpart of OnVideoTrackClick, walking subtitlesMenuItem and applying the
        /// chosen header through ApplySubtitleTrack.
        /// </summary>
        private void OnSubtitleTrackClick(object sender, RoutedEventArgs e)
        {
            var state = new SubtitleTrackSelector();
            state.owner = this;
            var item = (MenuItem) sender;
            if (item == null || item.IsChecked)
            {
                return;
            }

            state.track = (string) item.Header;
            AsyncEnumerableExtensions.ForEachEnumerable(subtitlesMenuItem.Items, state.CheckSubtitleItem,
                default(CancellationToken));
            UiDispatcher.RunOnUi(state.ApplySubtitleTrack);
        }

        /// <summary>
        /// Shows the EPG panel only when it is hidden and there are guide items; when it is visible
        /// it fades it out, and when it is hidden with no items nothing happens.
        /// </summary>
        private void ToggleEpgPanel(object sender, RoutedEventArgs e)
        {
            if (EpgListItems != null &&
                epgGuidePanel.Visibility != Visibility.Visible &&
                EpgListItems.Count > 0)
            {
                // The panel heading is a resolved prefix followed by the current media title, set
                // before the show storyboard starts.
                epgGuidePanel.EpgChannelName = StringResolver.ResolveString(2108094460) + mediaPlayer.MediaTitle;
                FindStoryboard(StringResolver.ResolveString(2108094451)).Begin(epgGuidePanel);
            }
            else if (epgGuidePanel.Visibility == Visibility.Visible)
            {
                FadeOutEpg(sender, new RoutedEventArgs());
            }
        }

        /// <summary>
        /// Runs the named fade storyboard on the EPG panel; FadeOutInfo uses the same storyboard
        /// key on the info panel.
        /// </summary>
        private void FadeOutEpg(object sender, RoutedEventArgs e)
        {
            FindStoryboard(StringResolver.ResolveString(2108094424)).Begin(epgGuidePanel);
        }

        private void FadeOutInfo(object sender, RoutedEventArgs e)
        {
            FindStoryboard(StringResolver.ResolveString(2108094424)).Begin(channelInfoPanel);
        }

        /// <summary>
        /// Toggles the channel info panel with the same show and fade storyboards as the EPG panel,
        /// but without requiring any data to be present.
        /// </summary>
        private void ToggleInfoPanel(object sender, RoutedEventArgs e)
        {
            if (channelInfoPanel.Visibility != Visibility.Visible)
            {
                FindStoryboard(StringResolver.ResolveString(2108094451)).Begin(channelInfoPanel);
            }
            else if (channelInfoPanel.Visibility == Visibility.Visible)
            {
                FadeOutInfo(sender, new RoutedEventArgs());
            }
        }

        #endregion

        #region 播放逻辑控制

        /// <summary>
        /// Resets the filter text to empty; the effect on the lists depends on what the FilterText
        /// setter does.
        /// </summary>
        public void ClearFilter()
        {
            FilterText = StringExtensions.Empty;
        }

        /// <summary>
        /// Returns the text after the first space, trimmed, or the whole text trimmed when there is
        /// no space; for example "101 News HD" gives "News HD" because the substring starts at the
        /// space itself.
        /// </summary>
        private static string StripLeadingToken(string text)
        {
            var index = text.IndexOf(' ');
            if (index != -1)
            {
                var rest = StringExtensions.UnsafeSubstring(text,
                    index,
                    text.Length - index);
                return StringExtensions.SafeTrim(rest);
            }

            return StringExtensions.SafeTrim(text);
        }

        /// <summary>
        /// Plays the double-clicked grid row, and only when exactly one row is selected.
        /// </summary>
        private void OnGridDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var grid = sender as DataGrid;
            if (grid?.SelectedItems != null &&
                grid.SelectedItems.Count == 1)
            {
                // ContainerFromItem returns null when WPF has not generated a row for the item,
                // and in that case nothing is played.
                var row = grid.ItemContainerGenerator.ContainerFromItem(
                    grid.SelectedItem) as DataGridRow;
                if (row?.Item is M3UEntry entry)
                {
                    PlayEntryAsync(entry);
                }
            }
        }

        /// <summary>
        /// Starts a seek drag: progress updates stop so they do not move the slider under the
        /// mouse, playback pauses, and a fresh 500 ms timer runs RestorePosition until the mouse is
        /// released.
        /// </summary>
        private void OnSeekStart(object sender, MouseButtonEventArgs e)
        {
            progressTimer?.Stop();
            // The old timer is stopped before it is replaced, so its RestorePosition handler stops
            // firing; each press builds a new timer instead of adding a second handler to the old
            // one.
            seekTimer.Stop();
            seekTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(500)
            };
            mediaPlayer.Pause();
            seekTimer.Tick += RestorePosition;
            seekTimer.Start();
        }

        /// <summary>
        /// Ends a seek drag: the position chosen in PositionPlayer is applied before playback
        /// resumes, and then progress updates restart.
        /// </summary>
        private void OnSeekEnd(object sender, MouseButtonEventArgs e)
        {
            mediaPlayer.Position = PositionPlayer;
            seekTimer.Stop();
            mediaPlayer.Resume();
            progressTimer?.Start();
        }

        /// <summary>
        /// The new mute state is the player's current state inverted and is then pushed back to the
        /// player, so the page property and the player cannot stay out of step after a toggle.
        /// </summary>
        private void ToggleMute(object sender, RoutedEventArgs e)
        {
            IsMuted = !mediaPlayer.IsMuted;
            mediaPlayer.IsMuted = IsMuted;
            NotificationMessage = IsMuted
                ? StringResolver.ResolveString(2108093482)
                : StringResolver.ResolveString(2108093461);
        }

        private void TogglePlayPause(object sender, RoutedEventArgs e)
        {
            if (mediaPlayer.IsPlaying)
            {
                mediaPlayer.Pause();
            }
            else
            {
                mediaPlayer.Resume();
            }
        }

        /// <summary>
        /// Plays the next entry of whichever tab is selected, wrapping to the first entry after the
        /// last; with 5 items and CurrentPosition 4 the test 4 &gt; 4 fails, so the view moves to
        /// item 0.
        /// </summary>
        private void PlayNext(object sender, RoutedEventArgs e)
        {
            // The tabs are checked in order live, VOD, series; an empty grid on the selected tab
            // means nothing happens.
            if (liveTab.IsSelected && channelGrid.Items.Count > 0)
            {
                if (channelGrid.Items.Count - 1 > SourceCollectionView.CurrentPosition)
                {
                    SourceCollectionView.MoveCurrentToNext();
                    PlayEntryAsync(SourceCollectionView.CurrentItem as M3UEntry);
                }
                else
                {
                    SourceCollectionView.MoveCurrentToFirst();
                    PlayEntryAsync(SourceCollectionView.CurrentItem as M3UEntry);
                }
            }
            else if (vodTab.IsSelected && vodGrid.Items.Count > 0)
            {
                if (vodGrid.Items.Count - 1 > VodSourceCollectionView.CurrentPosition)
                {
                    VodSourceCollectionView.MoveCurrentToNext();
                    PlayEntryAsync(VodSourceCollectionView.CurrentItem as M3UEntry);
                }
                else
                {
                    VodSourceCollectionView.MoveCurrentToFirst();
                    PlayEntryAsync(VodSourceCollectionView.CurrentItem as M3UEntry);
                }
            }
            else if (seriesTab.IsSelected && seriesGrid.Items.Count > 0)
            {
                if (seriesGrid.Items.Count - 1 > SeriesSourceCollectionView.CurrentPosition)
                {
                    SeriesSourceCollectionView.MoveCurrentToNext();
                    PlayEntryAsync(SeriesSourceCollectionView.CurrentItem as M3UEntry);
                }
                else
                {
                    SeriesSourceCollectionView.MoveCurrentToFirst();
                    PlayEntryAsync(SeriesSourceCollectionView.CurrentItem as M3UEntry);
                }
            }
        }

        /// <summary>
        /// Plays the previous entry on the selected tab; unlike PlayNext it does not wrap, so at
        /// position 0 nothing happens.
        /// </summary>
        private void PlayPrevious(object sender, RoutedEventArgs e)
        {
            if (liveTab.IsSelected)
            {
                if (channelGrid.Items.Count > 0 && SourceCollectionView.CurrentPosition > 0)
                {
                    SourceCollectionView.MoveCurrentToPrevious();
                    PlayEntryAsync(SourceCollectionView.CurrentItem as M3UEntry);
                }
            }
            else if (vodTab.IsSelected)
            {
                if (vodGrid.Items.Count > 0 && VodSourceCollectionView.CurrentPosition > 0)
                {
                    VodSourceCollectionView.MoveCurrentToPrevious();
                    PlayEntryAsync(VodSourceCollectionView.CurrentItem as M3UEntry);
                }
            }
            else if (seriesTab.IsSelected)
            {
                if (seriesGrid.Items.Count > 0 && SeriesSourceCollectionView.CurrentPosition > 0)
                {
                    SeriesSourceCollectionView.MoveCurrentToPrevious();
                    PlayEntryAsync(SeriesSourceCollectionView.CurrentItem as M3UEntry);
                }
            }
        }

        /// <summary>
        /// Stops playback and clears the playing state, logos and EPG items.
        /// </summary>
        private void ResetPlayback(object sender, RoutedEventArgs e)
        {
            // Repeat mode and the current entry are cleared before the player is stopped, so any
            // finish handling that reads GetRepeatMode afterwards finds RepeatMode.None.
            SetRepeatMode(RepeatMode.None);
            SetCurrentEntry(null);
            if (mediaPlayer != null)
            {
                // A recording in progress is ended through the normal stop-recording handler
                // before the media is stopped.
                if (mediaPlayer.IsMediaLoaded && mediaPlayer.IsRecording)
                {
                    HandleStopRecording(null, new RoutedEventArgs());
                }

                // While the media info overlay timer is running, it is stopped and the player's
                // on-screen text is replaced with an empty string.
                if (mediaInfoTimer.IsEnabled)
                {
                    mediaInfoTimer.Stop();
                    mediaPlayer.ShowText(StringExtensions.Empty, StringResolver.ResolveString(2108093497));
                }

                // The log line and notification appear only when something was actually playing.
                if (mediaPlayer.IsPlaying)
                {
                    MainWindow2.Log.WriteLog(StringResolver.ResolveString(2108093491));
                    NotificationMessage = StringResolver.ResolveString(2108093556);
                }

                progressTimer?.Stop();
                mediaPlayer.Stop();
                UnloadMedia();
                titleBlock.Text = StringExtensions.Empty;
            }

            logoImage.Visibility = Visibility.Collapsed;
            epgNotificationPanel.ChannelLogo.Visibility = Visibility.Collapsed;
            logoImage.Source = null;
            epgNotificationPanel.ChannelLogo.Source = null;
            epgGuidePanel.ChannelLogo.Source = null;
            epgGuidePanel.ChannelLogo.Visibility = Visibility.Collapsed;
            // SetCurrentEntry(null) is called again here so the entry is also cleared when
            // mediaPlayer is null and the block above was skipped.
            SetCurrentEntry(null);
            EpgListItems?.Clear();
        }

        /// <summary>
        /// Returns the page's playback controls to their no-media state: overlays and timers
        /// stopped, track menus cleared, slider reset to 0 with a maximum of 100, recording
        /// controls disabled and the aspect ratio reselected.
        /// </summary>
        private void UnloadMedia()
        {
            if (mediaInfoTimer.IsEnabled)
            {
                mediaInfoTimer.Stop();
                mediaPlayer.ShowText(StringExtensions.Empty, StringResolver.ResolveString(2108093497));
            }

            downloadSubtitlesMenuItem.IsEnabled = false;
            // The player is stopped here only while progressTimer is running, which is how this
            // method tells that playback was active.
            if (progressTimer != null && progressTimer.IsEnabled)
            {
                progressTimer.Stop();
                mediaPlayer.Stop();
                MainWindow2.Log.WriteLog(StringResolver.ResolveString(2108093491));
            }

            recordScheduleText.Visibility = Visibility.Collapsed;
            PostClearTrackMenus();
            IsPlaying = false;
            seekSlider.Value = 0d;
            seekSlider.Maximum = 100d;
            MediaLoadedVisibility = Visibility.Collapsed;
            recordMenuItem.IsEnabled = false;
            scheduleRecordingMenuItem.IsChecked = false;
            RecordIcon.Fill = (Brush) FindResource(StringResolver.ResolveString(2108079258));
            // Duration and position both reset to the same resolved placeholder text.
            DurationTime = StringResolver.ResolveString(2108092761);
            PositionTime = StringResolver.ResolveString(2108092761);
            // SelectAspectRatio only changes check marks; it does not call
            // mediaPlayer.SetAspectRatio.
            SelectAspectRatio(StringResolver.ResolveString(2108093186));
        }

        #region MPV播放事件

        /// <summary>
        /// Player event handlers: the progress timer is started or stopped right away, while UI
        /// updates go through UiDispatcher.
        /// </summary>
        private void OnMediaUnloaded(object sender, EventArgs e)
        {
            progressTimer?.Stop();
            UiDispatcher.RunOnUi(ClearTitleAndUnload);
        }

        private void OnMediaLoaded(object sender, EventArgs e)
        {
            UiDispatcher.RunOnUi(OnPlaybackStarted);
            progressTimer?.Start();
        }

        private void OnProgressTimerTick(object sender, EventArgs e)
        {
            UiDispatcher.InvokeOnUi(UpdateProgress);
        }

        private void OnMediaInfoTimerTick(object sender, EventArgs e)
        {
            UiDispatcher.InvokeOnUi(ShowMediaInfo);
        }

        private void OnMediaResumed(object sender, EventArgs e)
        {
            progressTimer?.Start();
            UiDispatcher.RunOnUi(ShowPlayingState);
        }

        private void OnMediaPaused(object sender, EventArgs e)
        {
            progressTimer?.Stop();
            UiDispatcher.RunOnUi(ShowPausedState);
        }

        /// <summary>
        /// async void because it is an event handler; it awaits the error display being posted to
        /// the UI dispatcher with send priority.
        /// </summary>
        private async void OnMediaErrorAsync(object sender, EventArgs e)
        {
            await UiDispatcher.PostWithSendPriority(ShowPlaybackError);
        }

        /// <summary>
        /// Reacts to the end of playback by repeat mode: One replays the current entry, All
        /// advances as PlayNext would, and any other mode unloads the media and clears the title.
        /// </summary>
        private void OnMediaFinished(object sender, EventArgs e)
        {
            switch (GetRepeatMode())
            {
                case RepeatMode.One:
                    UiDispatcher.RunOnUi(RepeatCurrentEntry);
                    break;
                case RepeatMode.All:
                    UiDispatcher.RunOnUi(PlayNextOnFinish);
                    break;
                default:
                    UiDispatcher.RunOnUi(ClearTitleAndUnload);
                    break;
            }
        }

        /// <summary>
        /// Switches fullscreen through the main window and records the resulting window mode.
        /// </summary>
        private void ToggleFullscreen()
        {
            resizeGrip.Visibility = Visibility.Collapsed;
            // The message is chosen from IsFullscreen before the toggle, so it describes the state
            // being entered.
            NotificationMessage = !IsFullscreen
                ? StringResolver.ResolveString(2108094414)
                : StringResolver.ResolveString(2108094368);
            windowMode = MainWindow2.ToggleWindowMode(MainWindow2.ConfigKey.FullScreen);

            // IsFullscreen comes from the mode the main window returns rather than from inverting
            // the flag, so the page follows the window even if the toggle was not applied.
            IsFullscreen = windowMode == MainWindow2.ConfigKey.FullScreen;

            // Making the page a focus scope with itself focused sends keyboard input back to the
            // page after the window changes mode.
            FocusManager.SetIsFocusScope(this, true);
            FocusManager.SetFocusedElement(this, this);
        }

        private void OnFullscreenClick(object sender, RoutedEventArgs e)
        {
            ToggleFullscreen();
        }

        /// <summary>
        /// Toggles picture-in-picture; the resize grip is shown only while the returned mode is
        /// PictureInPicture, and the notification joins a resolved prefix with an on or off word.
        /// </summary>
        private void TogglePictureInPicture(object sender, RoutedEventArgs e)
        {
            windowMode = MainWindow2.ToggleWindowMode(MainWindow2.ConfigKey.PictureInPicture);
            resizeGrip.Visibility =
                windowMode != MainWindow2.ConfigKey.PictureInPicture
                    ? Visibility.Collapsed
                    : Visibility.Visible;

            var state = windowMode != MainWindow2.ConfigKey.PictureInPicture
                ? StringResolver.ResolveString(2108093590)
                : StringResolver.ResolveString(2108093596);

            NotificationMessage = StringResolver.ResolveString(2108093611) + state;
        }

        /// <summary>
        /// Both exit handlers call the same release path, from a mouse press and from a menu click.
        /// </summary>
        private void OnExitRequested(object sender, MouseButtonEventArgs e)
        {
            ReleaseResources();
        }

        private void OnExitClick(object sender, RoutedEventArgs e)
        {
            ReleaseResources();
        }

        #endregion MPV播放事件

        #endregion 播放逻辑控制

        #region 列表编辑

        /// <summary>
        /// Each remove handler deletes the view's current item from the backing collection, so the
        /// selection that the collection view tracks decides which entry is removed.
        /// </summary>
        private void RemoveChannel(object sender, RoutedEventArgs e)
        {
            if (SourceCollectionView.CurrentItem is M3UEntry entry)
            {
                sourceEntries.Remove(entry);
            }
        }

        private void ClearChannels(object sender, RoutedEventArgs e)
        {
            sourceEntries.Clear();
        }

        private void RemoveVod(object sender, RoutedEventArgs e)
        {
            if (VodSourceCollectionView.CurrentItem is M3UEntry entry)
            {
                vodEntries.Remove(entry);
            }
        }

        private void ClearVod(object sender, RoutedEventArgs e)
        {
            vodEntries.Clear();
        }

        private void RemoveSeries(object sender, RoutedEventArgs e)
        {
            if (SeriesSourceCollectionView.CurrentItem is M3UEntry entry)
            {
                seriesEntries.Remove(entry);
            }
        }

        private void ClearSeries(object sender, RoutedEventArgs e)
        {
            seriesEntries.Clear();
        }

        #endregion

        #region 打开文件

        /// <summary>
        /// Opens a single file chosen in a dialog and routes it by upper-cased extension: list
        /// files are loaded, subtitle files are attached to loaded media, and media files become a
        /// one-entry list that starts playing.
        /// </summary>
        private void OpenFile(object sender, RoutedEventArgs e)
        {
            var dialog = new VistaOpenFileDialog
            {
                Multiselect = false,
                Title = StringResolver.ResolveString(2108079381),
                RestoreDirectory = true,
                Filter = AppAssets.FileDialogFilter
            };

            // ShowDialog returns a nullable bool, so both cancel and null end the method here.
            if (dialog.ShowDialog(Application.Current.MainWindow) != true)
            {
                return;
            }

            var info = new OpenFileInfo();
            info.Owner = this;
            info.Url = dialog.FileName;
            info.Extension = StringExtensions.FastToUpper(StringExtensions.SafeExtension(info.Url));

            var state = new OpenFileState();
            state.Info = info;
            var extension = state.Info.Extension;

            // Two extensions select the list loader, which clears the channel list and runs
            // LoadEntriesAsync on the thread pool behind a cancellable LoadingPage.
            if (extension == StringResolver.ResolveString(2108094270) ||
                extension == StringResolver.ResolveString(2108094259))
            {
                sourceEntries.Clear();
                listCancellation = new CancellationTokenSource();
                state.ArcsView = new LoadingPage();
                state.ArcsView.CancelClick += state.OnCancelClick;
                PushPage(state.ArcsView);
                Task.Run(() => state.LoadEntriesAsync(), listCancellation.Token);
            }
            else if (extension == StringResolver.ResolveString(2108094279) ||
                     extension == StringResolver.ResolveString(2108094296) ||
                     extension == StringResolver.ResolveString(2108094317) ||
                     extension == StringResolver.ResolveString(2108094310))
            {
                // A subtitle file is applied only when media is loaded; the existing subtitle is
                // removed first so the new file replaces it, and otherwise the file is ignored.
                if (mediaPlayer.IsMediaLoaded)
                {
                    mediaPlayer.RemoveSubtitle();
                    mediaPlayer.AddSubtitle(state.Info.Url);
                    NotificationMessage = StringResolver.ResolveString(2108067307) +
                                          StringExtensions.SafeFileName(state.Info.Url);
                }
            }
            else if (AsyncEnumerableExtensions.AnyEnumerable(AppAssets.MediaExtensions, state.Info.Matches))
            {
                var logoSize = MainWindow2.Settings.Instance.LogoSize;
                var title = StringExtensions.SafeFileName(state.Info.Url);
                sourceEntries.Clear();
                sourceEntries.Add(new M3UEntry(0, title, state.Info.Url, null, logoSize, null, null, null, 0,
                    default(ArcKind)));
                // The played entry is a separate M3UEntry built from the same values as the one
                // added to the list.
                PlayEntryAsync(new M3UEntry(0, title, state.Info.Url, null, logoSize, null, null, null, 0,
                    default(ArcKind)));
            }
        }

        /// <summary>
        /// Treats clipboard text as a source to open, routing it like OpenFile but deciding the
        /// extension from the text itself.
        /// </summary>
        private void PasteFromClipboard(object sender, RoutedEventArgs e)
        {
            if (!Clipboard.ContainsText(TextDataFormat.Text))
            {
                return;
            }

            var clipboard = new ClipboardState();
            clipboard.owner = this;
            clipboard.text = Clipboard.GetText(TextDataFormat.Text);
            // The text must contain one of two resolved markers; without either, the paste is
            // ignored.
            clipboard.separatorIndex = StringExtensions.IndexOfAnyArray(clipboard.text,
                new[] {StringResolver.ResolveString(2108093645), StringResolver.ResolveString(2108093639)},
                StringComparison.CurrentCulture);
            if (clipboard.separatorIndex == -1)
            {
                return;
            }

            var textState = new ClipboardTextState();
            textState.clipboard = clipboard;
            // When the text contains a further resolved marker, a fixed resolved extension is used
            // in place of the one parsed from the text.
            textState.extension =
                StringExtensions.ContainsString(textState.clipboard.text, StringResolver.ResolveString(2108093662))
                    ? StringResolver.ResolveString(2108093679)
                    : StringExtensions.SafeExtension(textState.clipboard.text);

            var openState = new ClipboardOpenState();
            openState.parent = textState;
            var extension = StringExtensions.FastToUpper(openState.parent.extension);

            // Only the first of the two list extensions accepted by OpenFile is matched here.
            if (extension == StringResolver.ResolveString(2108094270))
            {
                sourceEntries.Clear();
                listCancellation = new CancellationTokenSource();
                openState.arcsPanel = new LoadingPage();
                openState.arcsPanel.CancelClick += openState.OnCancelClick;
                PushPage(openState.arcsPanel);
                Task.Run(() => openState.LoadEntriesAsync(), listCancellation.Token);
            }
            else if (extension == StringResolver.ResolveString(2108094279) ||
                     extension == StringResolver.ResolveString(2108094296) ||
                     extension == StringResolver.ResolveString(2108094317) ||
                     extension == StringResolver.ResolveString(2108094310))
            {
                if (mediaPlayer.IsMediaLoaded)
                {
                    // Subtitle processing runs on the thread pool without a cancellation token, so
                    // its LoadingPage hides the cancel button.
                    var subtitleState = new SubtitleLoadState();
                    subtitleState.Source = openState;
                    subtitleState.ArcsView = new LoadingPage
                    {
                        CancelButton = {Visibility = Visibility.Collapsed}
                    };
                    PushPage(subtitleState.ArcsView);
                    Task.Run(() => subtitleState.ProcessSubtitle());
                }
            }
            else
            {
                // Any other text is treated as a single media address: its file-name part becomes
                // the title, the entry is added on the UI dispatcher and playback starts right
                // away with a separate entry built from the same values.
                openState.entryName = StringExtensions.SafeFileName(openState.parent.clipboard.text);
                openState.logoSize = MainWindow2.Settings.Instance.LogoSize;
                UiDispatcher.RunOnUi(openState.AddEntry);
                PlayEntryAsync(new M3UEntry(0, openState.entryName, openState.parent.clipboard.text, null,
                    openState.logoSize, null, null, null, 0, default(ArcKind)));
            }
        }

        #endregion

        #region 设置子菜单

        /// <summary>
        /// Applies the aspect ratio named by the clicked menu header, updates the check marks,
        /// shows a notification and writes a log line; an empty header does nothing.
        /// </summary>
        private void SetAspectRatioFromMenu(object sender, RoutedEventArgs e)
        {
            if (!(sender is MenuItem item))
            {
                return;
            }

            var ratio = item.Header.ToString();
            if (StringExtensions.IsNullOrEmpty(ratio))
            {
                return;
            }

            mediaPlayer.SetAspectRatio(ratio);
            SelectAspectRatio(ratio);
            NotificationMessage = string.Format(StringResolver.ResolveString(2108093664), ratio);
            MainWindow2.Log.WriteLog(string.Format(StringResolver.ResolveString(2108093704), ratio));
        }

        /// <summary>
        /// Advances to the aspect ratio after the checked one, or selects the first item when none
        /// is checked or the checked one is too near the end.
        /// </summary>
        private void CycleAspectRatio(object sender, RoutedEventArgs e)
        {
            var index = AsyncEnumerableExtensions.IndexOfEnumerable<object>(aspectRatioMenuItem.Items,
                DelegateCache.Instance.IsCheckedItem);
            // With 8 items the limit is 8 - 3 = 5: a check at index 4 moves to index 5, while a
            // check at index 5 or later, or none at all, falls through to the first item.
            if (index != -1 &&
                index < aspectRatioMenuItem.Items.Count - 3)
            {
                ((MenuItem) aspectRatioMenuItem.Items[index]).IsChecked = false;
                if (aspectRatioMenuItem.Items[index + 1] is MenuItem nextItem)
                {
                    var ratio = nextItem.Header.ToString();
                    if (StringExtensions.IsNullOrEmpty(ratio))
                    {
                        return;
                    }

                    mediaPlayer.SetAspectRatio(ratio);
                    nextItem.IsChecked = true;
                    NotificationMessage = string.Format(StringResolver.ResolveString(2108093664), ratio);
                    MainWindow2.Log.WriteLog(string.Format(StringResolver.ResolveString(2108093704), ratio));
                }
            }
            else
            {
                // The wrap-around branch uses SelectAspectRatio, which unchecks every other item,
                // whereas the step branch unchecks only the item it left.
                if (aspectRatioMenuItem.Items[0] is MenuItem firstItem)
                {
                    var ratio = firstItem.Header.ToString();
                    if (StringExtensions.IsNullOrEmpty(ratio))
                    {
                        return;
                    }

                    mediaPlayer.SetAspectRatio(ratio);
                    SelectAspectRatio(ratio);
                    NotificationMessage = string.Format(StringResolver.ResolveString(2108093664), ratio);
                    MainWindow2.Log.WriteLog(string.Format(StringResolver.ResolveString(2108093704), ratio));
                }
            }
        }

        /// <summary>
        /// Checks each MenuItem whose header text equals the ratio exactly and unchecks the rest;
        /// items that are not MenuItems are skipped, and an unknown ratio leaves nothing checked.
        /// </summary>
        private void SelectAspectRatio(string ratio)
        {
            for (var i = 0;
                i < aspectRatioMenuItem.Items.Count;
                i++)
            {
                if (aspectRatioMenuItem.Items[i] is MenuItem item)
                {
                    var header = item.Header.ToString();
                    item.IsChecked = header == ratio;
                }
            }
        }

        #endregion

        #region 释放

        /// <summary>
        /// Shuts the page down: marks it disposed, disposes the cancellation sources, stops the
        /// timers, saves settings, stops the player and detaches handlers.
        /// </summary>
        private void ReleaseResources()
        {
            // isDisposed is set before anything is released, so code that checks it can tell that
            // teardown has begun.
            isDisposed = true;
            // The cancellation sources are disposed and nulled without being cancelled first.
            streamCancellation?.Dispose();
            streamCancellation = null;
            listCancellation?.Dispose();
            listCancellation = null;
            logoCancellation?.Dispose();
            logoCancellation = null;
            clockTimer?.Stop();
            seekTimer?.Stop();
            progressTimer?.Stop();
            hideControlsTimer?.Stop();
            mediaInfoTimer?.Stop();
            SetRepeatMode(RepeatMode.None);
            SetCurrentEntry(null);
            MainWindow2.Settings.SaveConfig();
            MainWindow2.Log.WriteLog(StringResolver.ResolveString(2108093747));

            // The two try blocks are separate, so a failure while stopping the player or unhooking
            // its events does not skip the handler removal below.
            try
            {
                if (mediaPlayer != null)
                {
                    mediaPlayer.Stop();
                    // Player events are removed only when GetMediaEventsHooked reports they were
                    // attached.
                    if (GetMediaEventsHooked())
                    {
                        mediaPlayer.MediaPaused -= OnMediaPaused;
                        mediaPlayer.MediaResumed -= OnMediaResumed;
                        mediaPlayer.MediaLoaded -= OnMediaLoaded;
                        mediaPlayer.MediaError -= OnMediaErrorAsync;
                        mediaPlayer.MediaFinished -= OnMediaFinished;
                        mediaPlayer.MediaUnloaded -= OnMediaUnloaded;
                    }
                }
            }
            catch
            {
                // ignored
            }

            try
            {
                if (blankCursor != null)
                {
                    blankCursor.Dispose();
                }

                // An exception inside this block skips every step after it, including AllowSleep
                // and the final AfterRelease call on the UI dispatcher.
                videoView.VideoMouseWheel -= OnMouseWheelVolume;
                channelGrid.MouseDoubleClick -= OnGridDoubleClick;
                vodGrid.MouseDoubleClick -= OnGridDoubleClick;
                seriesGrid.MouseDoubleClick -= OnGridDoubleClick;
                Drop -= OnFileDrop;
                DragEnter -= OnFileDragEnter;
                PreviewDragOver -= OnFileDragOver;
                DragLeave -= OnFileDragLeave;
                channelGrid.Drop -= OnFileDrop;
                channelGrid.DragEnter -= OnFileDragEnter;
                channelGrid.PreviewDragOver -= OnFileDragOver;
                channelGrid.DragLeave -= OnFileDragLeave;
                MainWindow2.AllowSleep();
                UiDispatcher.InvokeOnUi(DelegateCache.Instance.AfterRelease);
            }
            catch
            {
                // ignored
            }
        }

        #endregion
    }
}
