/*
 * Carries the page's toolbar and panel handlers: the media info overlay, snapshots, subtitle
 * loading, repeat cycling, picture adjustment sliders, the playlist slide-in, the digital clock,
 * window resizing and scheduled recording. Scheduled recording starts in OnRecordScheduleOk, which
 * fills EventScheduler and starts scheduleTimer. OnScheduleTimerTick then takes the due events and
 * marshals start, stop or text updates onto the UI through UiDispatcher. HandleStopRecording is
 * the single reset point for the indicator, the timer and the queue. User choices are written
 * straight into the shared MainWindow2.Settings.Instance as they change. Playlist hiding finishes
 * its state change in storyboard Completed handlers, so visibility flags lag the animations.
 */
namespace App.Player
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.ComponentModel;
    using System.Windows.Controls;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using libmpv.Extensions;
    using libmpv.VistaDialog;

    public sealed partial class MainPage : Page, INotifyPropertyChanged
    {
        #region Private Methods

        /// <summary>
        /// Toggles mpv's media info overlay
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void ToggleMediaInfo(object sender, RoutedEventArgs e)
        {
            // The overlay turns on only with loaded media and an idle mediaInfoTimer. The else
            // branch tests only the timer, so a second click turns the overlay off even after the
            // media has been unloaded.
            if (mediaPlayer.IsMediaLoaded && !mediaInfoTimer.IsEnabled)
            {
                mediaInfoTimer.Start();
                mediaPlayer.ShowInfo();
            }
            else if (mediaInfoTimer.IsEnabled)
            {
                mediaInfoTimer.Stop();
                // Showing empty text overwrites whatever the info overlay displayed, once the
                // timer has stopped.
                mediaPlayer.ShowText(StringExtensions.Empty, StringResolver.ResolveString(2108093497));
            }
        }

        /// <summary>
        /// Takes a snapshot on pressing the button and saves into the Personal folder
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void TakeSnapshot(object sender, RoutedEventArgs e)
        {
            // The flag stops overlapping snapshots from repeated clicks, and nothing is taken
            // while playback is paused or stopped.
            if (GetTakingSnapshot() || !mediaPlayer.IsPlaying)
            {
                return;
            }

            // The flag is set before the try block so the finally block always clears it, even
            // when building the path or taking the snapshot throws.
            SetTakingSnapshot(true);

            try
            {
                // An empty location falls back to a folder under the Personal folder. That
                // fallback is saved to settings, so later snapshots reuse it without recomputing.
                if (MainWindow2.Settings.Instance.SnapshotsLocation.IsNullOrEmpty())
                {
                    MainWindow2.Settings.Instance.SnapshotsLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Snapshots", StringResolver.ResolveString(2108077515));
                }

                // The file path comes from CreateTimestampedPath on the folder and two resolved
                // strings, so each snapshot gets a time-based name rather than one fixed file.
                mediaPlayer.TakeSnapshot(TimestampedPathExtensions.CreateTimestampedPath(MainWindow2.Settings.Instance.SnapshotsLocation, StringResolver.ResolveString(2108092560), StringResolver.ResolveString(2108092577)));
                this.NotificationMessage = "Snapshot taken";
            }
            catch (Exception ex)
            {
                // Failures are not rethrown; the exception type and message are shown to the user
                // as the notification instead.
                this.NotificationMessage = string.Format("OnSnapshot: ({0}) {1}", ex.GetType(), ex.Message);
            }
            finally
            {
                SetTakingSnapshot(false);
            }
        }

        /// <summary>
        /// Does nothing without loaded media. Otherwise it asks for one file and swaps it in as the
        /// only external subtitle.
        /// </summary>
        private void OpenSubtitleFile(object sender, RoutedEventArgs e)
        {
            if (mediaPlayer != null && mediaPlayer.IsMediaLoaded)
            {
                VistaOpenFileDialog dlg = new VistaOpenFileDialog
                {
                    Multiselect = false,
                    Title = StringResolver.ResolveString(2108093802),
                    RestoreDirectory = true,
                    Filter = StringResolver.ResolveString(2108093814)
                };

                // ShowDialog returns a nullable bool, which the cast turns into the branch
                // condition; cancelling yields false and leaves the subtitles untouched.
                if ((bool)dlg.ShowDialog(Application.Current.MainWindow))
                {
                    string subPath = dlg.FileName;

                    // The current subtitle is removed before the new one is added, so choosing
                    // several files in turn never stacks them.
                    mediaPlayer.RemoveSubtitle();
                    mediaPlayer.AddSubtitle(subPath);
                    this.NotificationMessage = StringResolver.ResolveString(2108067307) + subPath.SafeFileName();
                }
            }
        }

        /// <summary>
        /// Processes dispatcher timer tick
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        private void OnScheduleTimerTick(object sender, EventArgs e)
        {
            // An empty queue ends the schedule: the timer stops and the finish handler runs on the
            // UI. The return keeps TakeDue from being called on an empty queue.
            if (!EventScheduler.HasEvents())
            {
                scheduleTimer.Stop();
                UiDispatcher.InvokeOnUi(OnRecordScheduleFinished);
                return;
            }

            // Alarm events start recording and Clock events stop it. Any other result only
            // refreshes the schedule text, so most ticks land in the default branch.
            switch (EventScheduler.TakeDue())
            {
                case EventKind.Alarm:
                UiDispatcher.InvokeOnUi(StartScheduledRecording);
                break;
                case EventKind.Clock:
                UiDispatcher.InvokeOnUi(StopScheduledRecording);
                break;
                default:
                UiDispatcher.InvokeOnUi(OnScheduledEvent);
                break;
            }
        }

        /// <summary>
        /// Starts the scheduled recording of the playing stream
        /// </summary>
        private void StartScheduledRecording()
        {
            // Uses the same fallback-and-persist pattern as snapshots, with a folder under the
            // Personal folder.
            if (MainWindow2.Settings.Instance.RecordingLocation.IsNullOrEmpty())
            {
                MainWindow2.Settings.Instance.RecordingLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), StringResolver.ResolveString(2108077222), StringResolver.ResolveString(2108077477));
            }

            // Recording starts by setting a player property to a path such as
            // <RecordingLocation>\record_<timestamp>.mkv, built by CreateTimestampedPath.
            mediaPlayer.Api.SetPropertyString(StringResolver.ResolveString(2108093019), TimestampedPathExtensions.CreateTimestampedPath(MainWindow2.Settings.Instance.RecordingLocation, "record_", ".mkv"));
            // The menu check, the indicator and the red icon are the UI state that
            // HandleStopRecording reverts.
            scheduleRecordingMenuItem.IsChecked = true;
            recordingIndicator.IsActive = true;
            RecordIcon.Fill = Brushes.Red;
            this.NotificationMessage = "Recording started";
        }

        /// <summary>
        /// Stops the scheduled recording
        /// </summary>
        private void StopScheduledRecording()
        {
            // A scheduled stop goes through the same path as a manual stop, so it also stops the
            // timer and empties the queue.
            HandleStopRecording(null, new RoutedEventArgs());
        }

        /// <summary>
        /// Shows the next scheduled event while none is due
        /// </summary>
        private void OnScheduledEvent()
        {
            // The null-conditional gives null when nothing is queued, which leaves the text empty.
            recordScheduleText.Text = EventScheduler.PeekNext()?.ToString();
        }

        /// <summary>
        /// Handles repeat on/off and track looping, repeat playlist
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void CycleRepeatMode(object sender, RoutedEventArgs e)
        {
            // Cycles None to All to One and back to None. The default branch catches One and any
            // unexpected stored integer; a stored value of 5, for example, resets to None.
            switch (MainWindow2.Settings.Instance.RepeatMode)
            {
                case (int)RepeatMode.None:
                // Each branch keeps four things in step: the player mode, the persisted setting,
                // the icon and the notification.
                SetRepeatMode(RepeatMode.All);
                MainWindow2.Settings.Instance.RepeatMode = (int)RepeatMode.All;
                this.RepeatIcon.Data = (Geometry)FindResource("repeat_all");
                this.NotificationMessage = "Playlist looping is On";
                MainWindow2.Log.WriteLog("RepeatHandler: Has toggled playlist looping ON");
                break;
                case (int)RepeatMode.All:
                SetRepeatMode(RepeatMode.One);
                MainWindow2.Settings.Instance.RepeatMode = (int)RepeatMode.One;
                this.RepeatIcon.Data = (Geometry)FindResource("repeat_one");
                this.NotificationMessage = "Track looping is On";
                MainWindow2.Log.WriteLog("RepeatHandler: Has toggled track looping ON");
                break;
                default:
                SetRepeatMode(RepeatMode.None);
                MainWindow2.Settings.Instance.RepeatMode = (int)RepeatMode.None;
                this.RepeatIcon.Data = (Geometry)FindResource("repeat_none");
                this.NotificationMessage = "Playlist looping is Off";
                MainWindow2.Log.WriteLog("RepeatHandler: Has toggled off playlist and track looping");
                break;
            }
        }

        /// <summary>
        /// Handles record on/off
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void ToggleRecording(object sender, RoutedEventArgs e)
        {
            // Starting does not record at once; it opens the schedule panel. Stopping goes
            // straight to HandleStopRecording. When nothing is playing, neither branch runs.
            if (mediaPlayer.IsPlaying && !mediaPlayer.IsRecording)
            {
                ShowRecordSchedulePanel(null, new RoutedEventArgs());
            }
            else if (mediaPlayer.IsPlaying && mediaPlayer.IsRecording)
            {
                HandleStopRecording(null, new RoutedEventArgs());
            }
        }

        private void OnRecordScheduleCancel(object sender, RoutedEventArgs e)
        {
            // Hides the panel with the same storyboard used by OK and HideSideFlyout. A clone is
            // started so the shared resource stays unmodified.
            FindStoryboard(StringResolver.ResolveString(2108094424)).Clone().Begin(recordSchedulePanel);

            // Unchecking the alarm drops the whole schedule, including any pending stop.
            if (!recordSchedulePanel.IsAlarmEnabled())
            {
                scheduleTimer.Stop();
                recordScheduleText.Visibility = Visibility.Collapsed;
                EventScheduler.Clear();
            }

            // With the alarm kept but the clock unchecked, only stop events are removed. The
            // pending start stays, so recording would begin with no scheduled end.
            if (!recordSchedulePanel.IsClockEnabled())
                EventScheduler.RemoveByKind(EventKind.Clock);
        }

        private void OnRecordScheduleOk(object sender, RoutedEventArgs e)
        {
            FindStoryboard(StringResolver.ResolveString(2108094424)).Clone().Begin(recordSchedulePanel);
            DateTime startDate = recordSchedulePanel.GetAlarmDate();
            DateTime stopDate = recordSchedulePanel.GetClockDate();

            // A running schedule is discarded first, so pressing OK replaces the schedule rather
            // than adding to it.
            if (scheduleTimer.IsEnabled)
            {
                scheduleTimer.Stop();
                recordScheduleText.Visibility = Visibility.Collapsed;
                EventScheduler.Clear();
            }

            DateTime now = DateTime.Now;
            DateTime? stopTime = null;

            // The stop time counts only when strictly in the future, compared with seconds
            // included. At 14:30:20, a stop at 14:30 gives 14:30:00, which is not later than now,
            // so no stop is set.
            if (recordSchedulePanel.IsClockEnabled() && stopDate.Date + new TimeSpan(recordSchedulePanel.GetClockHour(), recordSchedulePanel.GetClockMinute(), 0) > now)
            {
                stopTime = new DateTime(stopDate.Year, stopDate.Month, stopDate.Day, recordSchedulePanel.GetClockHour(), recordSchedulePanel.GetClockMinute(), 0);
            }

            if (recordSchedulePanel.IsAlarmEnabled())
            {
                // The start is compared with now truncated to the minute. At 14:30:20 an alarm for
                // 14:30 equals 14:30:00 and is still scheduled.
                if (startDate.Date + new TimeSpan(recordSchedulePanel.GetAlarmHour(), recordSchedulePanel.GetAlarmMinute(), 0) >= now.Date + new TimeSpan(now.Hour, now.Minute, 0))
                {
                    DateTime startTime = new DateTime(startDate.Year, startDate.Month, startDate.Day, recordSchedulePanel.GetAlarmHour(), recordSchedulePanel.GetAlarmMinute(), 0);
                    EventScheduler.Schedule(startTime, stopTime);
                    // The time is formatted with the invariant culture, so the text does not
                    // follow the user's regional date format.
                    recordScheduleText.Text = string.Format("\t\t\t30 sec before alarm: {0}  ", startTime.ToString(CultureInfo.InvariantCulture));
                    scheduleTimer.Start();
                    recordScheduleText.Visibility = Visibility.Visible;
                }
                else if(stopTime != null)
                {
                    EventScheduler.Schedule(now, stopTime);
                    recordScheduleText.Visibility = Visibility.Visible;
                    scheduleTimer.Start();
                }
            }
        }

        private void ShowRecordSchedulePanel(object sender, RoutedEventArgs e)
        {
            if (mediaPlayer.IsPlaying && !mediaPlayer.IsRecording)
            {
                // The panel and queue are reset only when no schedule is running, so reopening the
                // panel during a pending schedule keeps its values.
                if (!scheduleTimer.IsEnabled)
                {
                    recordSchedulePanel.Reset();
                    EventScheduler.Clear();
                }
                
                // Uses the same show storyboard as ShowSideFlyout, cloned per call.
                FindStoryboard(StringResolver.ResolveString(2108095106)).Clone().Begin(recordSchedulePanel);
            }
        }

        private void ShowSideFlyout(object sender, RoutedEventArgs e)
        {
            if (mediaPlayer.IsMediaLoaded)
            {
                // The subtitle search flyout opens only for loaded media; HideSideFlyout has no
                // such check.
                FindStoryboard(StringResolver.ResolveString(2108095106)).Clone().Begin(subtitleSearchPanel);
            }
        }

        private void HideSideFlyout(object sender, RoutedEventArgs e)
        {
            FindStoryboard(StringResolver.ResolveString(2108094424)).Clone().Begin(subtitleSearchPanel);
        }

        /// <summary>
        /// Loads a downloaded subtitle file into the playing media
        /// </summary>
        private void OnSubtitleDownloaded(object sender, StringRoutedEventArgs e)
        {
            // Any() on the payload string rejects an empty path before the current subtitle is
            // removed.
            if (mediaPlayer.IsPlaying && e.GetPayload().Any())
            {
                mediaPlayer.RemoveSubtitle();
                mediaPlayer.AddSubtitle(e.GetPayload());
            }
        }

        /// <summary>
        /// Stop recording whenever file is closed
        /// </summary>
        private void HandleStopRecording(object sender, RoutedEventArgs e)
        {
            // The UI is reset even when nothing is recording, so a schedule cancelled before it
            // starts also clears the indicator and text.
            scheduleRecordingMenuItem.IsChecked = false;
            recordingIndicator.IsActive = false;
            recordScheduleText.Visibility = Visibility.Collapsed;

            if (mediaPlayer.IsPlaying && mediaPlayer.IsRecording)
            {
                // The player stop and the icon restore happen only while actually playing and
                // recording.
                mediaPlayer.StopRecording();
                this.NotificationMessage = "Recorded stopped";
                RecordIcon.Fill = (Brush)FindResource("recordData");
            }

            // Stopping the timer and clearing the queue here means one stop, manual or scheduled,
            // ends the whole schedule.
            scheduleTimer.Stop();

            if (EventScheduler.HasEvents())
                EventScheduler.Clear();
        }

        private void ToggleSettingsPopup(object sender, RoutedEventArgs e)
        {
            SettingsPopup.IsOpen = !SettingsPopup.IsOpen;
        }

        private void OnContrastChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The player takes the slider value truncated to long, while settings keep the full
            // double. A slider at 12.7 gives the player 12 and stores 12.7.
            mediaPlayer.Contrast = (long)e.NewValue;
            MainWindow2.Settings.Instance.Contrast = e.NewValue;
        }

        private void OnBrightnessChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            mediaPlayer.Brightness = (long)e.NewValue;
            MainWindow2.Settings.Instance.Brightness = e.NewValue;
        }

        private void OnSaturationChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            mediaPlayer.Saturation = (long)e.NewValue;
            MainWindow2.Settings.Instance.Saturation = e.NewValue;
        }

        private void OnHueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            mediaPlayer.Hue = (long)e.NewValue;
            MainWindow2.Settings.Instance.Hue = e.NewValue;
        }

        private void ResetContrast(object sender, RoutedEventArgs e)
        {
            // Reset writes zero to the player, the slider and the settings, so all three agree.
            mediaPlayer.Contrast = 0;
            ContrastSlider.Value = 0;
            MainWindow2.Settings.Instance.Contrast = 0;
        }

        private void ResetBrightness(object sender, RoutedEventArgs e)
        {
            mediaPlayer.Brightness = 0;
            BrightnessSlider.Value = 0;
            MainWindow2.Settings.Instance.Brightness = 0;
        }

        private void ResetSaturation(object sender, RoutedEventArgs e)
        {
            mediaPlayer.Saturation = 0;
            SaturationSlider.Value = 0;
            MainWindow2.Settings.Instance.Saturation = 0;
        }

        private void ResetHue(object sender, RoutedEventArgs e)
        {
            mediaPlayer.Hue = 0;
            HueSlider.Value = 0;
            MainWindow2.Settings.Instance.Hue = 0;
        }

        private void OnPanelMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the panel only opens the playlist, never closes it.
            if (PlaylistGrid.Visibility != Visibility.Visible)
            {
                SlidePlaylist();
            }
        }

        /// <summary>
        /// Shows the playlist, or hides it when it is already shown
        /// </summary>
        private void SlidePlaylist()
        {
            if (PlaylistGrid.Visibility != Visibility.Visible)
            {
                // Showing has two parts. The handle fades out, and HidePlaylistHandle runs when
                // the fade completes, while its margin slides 40 to the right over 300 ms.
                var fadeOut = FindStoryboard(StringResolver.ResolveString(2108065432)).Clone();
                fadeOut.Completed += HidePlaylistHandle;
                fadeOut.Begin(playlistHandle);
                var borderAnimation = new ThicknessAnimation(new Thickness(0, 0, -40, 0), new Duration(new TimeSpan(0, 0, 0, 0, 300)));
                playlistHandle.BeginAnimation(FrameworkElement.MarginProperty, borderAnimation);
                // The grid must be visible before its storyboard and its margin animation back to
                // zero start, or the slide-in would not be seen.
                PlaylistGrid.Visibility = Visibility.Visible;
                FindStoryboard(StringResolver.ResolveString(2108095176)).Begin(PlaylistGrid);
                var gridAnimation = new ThicknessAnimation(new Thickness(0), new Duration(new TimeSpan(0, 0, 0, 0, 300)));
                PlaylistGrid.BeginAnimation(FrameworkElement.MarginProperty, gridAnimation);
                this.Cursor = Cursors.Arrow;
                this.NotificationMessage = StringResolver.ResolveString(2108095184);
                // IsPlaylistShown turns true at once here, but turns false only after the hide
                // fade completes in OnPlaylistHidden.
                this.IsPlaylistShown = true;
            }
            else
            {
                HidePlaylist(null, new RoutedEventArgs());
            }
        }

        private void OnPlaylistButtonClick(object sender, RoutedEventArgs e)
        {
            SlidePlaylist();
        }

        private void ToggleDigitalClock(object sender, RoutedEventArgs e)
        {
            // The toggled value is persisted first, and the branch below acts on the new value.
            MainWindow2.Settings.Instance.IsDigitalClock = !MainWindow2.Settings.Instance.IsDigitalClock;

            if (MainWindow2.Settings.Instance.IsDigitalClock)
            {
                // With the clock shown and a recording scheduled, the indicator and the text move
                // down 40 to make room: 55 to 95, and 120 to 160. Hiding the clock restores 55 and
                // 120 whether or not anything moved.
                if (scheduleRecordingMenuItem.IsChecked)
                {
                    recordingIndicator.Margin = new Thickness(0, 95, 30, 0);
                    recordScheduleText.Margin = new Thickness(0, 160, 30, 0);
                }

                // The clock is seeded from the current time before clockTimer starts, so it does
                // not start at zero.
                DateTime now = DateTime.Now;
                DigitalClock.Hours = now.Hour;
                DigitalClock.Minutes = now.Minute;
                DigitalClock.Seconds = now.Second;
                clockTimer.Start();
                DigitalClock.Visibility = Visibility.Visible;
            }
            else
            {
                clockTimer.Stop();
                DigitalClock.Visibility = Visibility.Collapsed;
                recordingIndicator.Margin = new Thickness(0, 55, 30, 0);
                recordScheduleText.Margin = new Thickness(0, 120, 30, 0);
            }
        }

        private void HidePlaylist(object sender, RoutedEventArgs e)
        {
            Storyboard fadeOut = FindStoryboard(StringResolver.ResolveString(2108065432)).Clone();
            fadeOut.Completed += OnPlaylistHidden;
            fadeOut.Begin(PlaylistGrid);
            // The grid slides right by its own width; with PlaylistWidth 300 the right margin goes
            // to -300. Visibility changes only when the fade completes.
            double right = -MainWindow2.Settings.Instance.PlaylistWidth;
            var gridAnimation = new ThicknessAnimation(new Thickness(0, 0, right, 0), new Duration(new TimeSpan(0, 0, 0, 0, 300)));
            PlaylistGrid.BeginAnimation(FrameworkElement.MarginProperty, gridAnimation);
            this.NotificationMessage = StringResolver.ResolveString(2108095229);
        }

        private void OnPlaylistHidden(object sender, EventArgs e)
        {
            // Hidden, unlike Collapsed, keeps the grid's layout space. SlidePlaylist's checks
            // against Visible treat this state as not shown.
            PlaylistGrid.Visibility = Visibility.Hidden;
            this.IsPlaylistShown = false;
        }

        private void LayoutControls(object sender, SizeChangedEventArgs e)
        {
            double width = e.NewSize.Width;
            // Controls drop out as width shrinks. At 600 the right margin is 60 and only repeat is
            // hidden (below 640). At 500, repeat, mute and record are hidden, while volume (480)
            // and picture (475) stay visible.
            ControlPanel.Margin = width < 770 ? new Thickness(0, 0, width / 10, 10) : new Thickness(0, 0, 0, 10);
            repeatButton.Visibility = width < 640 ? Visibility.Collapsed : Visibility.Visible;
            recordButton.Visibility = width < 555 ? Visibility.Collapsed : Visibility.Visible;
            pictureButton.Visibility = width < 475 ? Visibility.Collapsed : Visibility.Visible;
            pipButton.Visibility = width < 395 ? Visibility.Collapsed : Visibility.Visible;
            fullscreenButton.Visibility = width < 305 ? Visibility.Collapsed : Visibility.Visible;
            muteButton.Visibility = width < 580 ? Visibility.Collapsed : Visibility.Visible;
            volumeSlider.Visibility = width < 480 ? Visibility.Collapsed : Visibility.Visible;
        }

        private void OnResizeGripDown(object sender, MouseButtonEventArgs e)
        {
            Grid grip = sender as Grid;
            if (grip != null)
            {
                // Capturing the mouse lets moves outside the grip still reach OnResizeDrag until
                // OnResizeGripUp releases it.
                isResizing = true;
                grip.CaptureMouse();
            }
        }

        private void OnResizeGripUp(object sender, MouseButtonEventArgs e)
        {
            Grid grip = sender as Grid;
            if (grip != null)
            {
                isResizing = false;
                grip.ReleaseMouseCapture();
            }
        }

        private void OnResizeDrag(object sender, MouseEventArgs e)
        {
            if (!isResizing)
            {
                return;
            }

            Grid grip = sender as Grid;
            if (grip != null)
            {
                // The pointer position relative to hostWindow becomes the new size plus 5. A
                // pointer at (795, 445) sizes the window to 800 by 450. Results of 5 or less, with
                // the pointer at or beyond the left or top edge, are ignored for that axis.
                Point position = e.GetPosition(hostWindow);
                double width = position.X;
                double height = position.Y;
                grip.CaptureMouse();

                width += 5;
                if (width > 5)
                    hostWindow.Width = width;

                height += 5;
                if (height > 5)
                    hostWindow.Height = height;
            }
        }
        #endregion

        /// <summary>
        /// Property changed implementation
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Handlers are kept in the propertyChangedHandler field, which OnPropertyChanged
            // invokes.
            add { propertyChangedHandler += value; }
            remove { propertyChangedHandler -= value; }
        }

        /// <summary>
        /// Fires property changed event
        /// </summary>
        /// <param name="propName">Property name</param>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propName = null)
        {
            // CallerMemberName fills propName with the calling property's name when none is
            // passed; without subscribers nothing is raised.
            if (this.propertyChangedHandler != null)
            {
                this.propertyChangedHandler(this, new PropertyChangedEventArgs(propName));
            }
        }

        ~MainPage()
        {
            // The finalizer calls ReleaseResources only while isDisposed is false.
            if (!isDisposed)
            {
                this.ReleaseResources();
            }
        }
    }
}
