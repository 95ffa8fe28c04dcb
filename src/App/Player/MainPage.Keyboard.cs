/*
 * Handles keyboard shortcuts for the player page and holds the small helper objects its callbacks
 * capture. The key-down handler builds a KeyDownState and starts it through an
 * AsyncVoidMethodBuilder. Its MoveNext picks a branch by whether Ctrl alone is held, then applies
 * the key to page actions, player properties and persisted settings. In the shown code only the
 * plain A key can suspend, while fetching account info for the current stream, and it resumes
 * through state 0. The nested context classes carry data into UI-thread callbacks: combo items for
 * genres and series, audio-track menu checks, and two loading sessions that fill lists under the
 * page's listCancellation token before popping the loading page.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using libmpv.Extensions;
using belreren.M3U.Models;
using belreren.M3U.Xtream.Entities;

namespace App.Player
{
    public sealed partial class MainPage
    {
        /// <summary>
        /// Starts the ChannelPlayer machine at once on the caller's thread. Start runs MoveNext
        /// until the first await that has not completed. Because the builder is the async-void
        /// kind, any exception it records is raised on the captured synchronization context, not
        /// returned to this caller.
        /// </summary>
        private void OpenChannelGroup(string groupId, string groupName)
        {
            // All fields must be set before Start, because Start calls MoveNext straight away. A
            // state of -1 means the machine is running from its beginning.
            ChannelPlayer stateMachine = new ChannelPlayer { builder = AsyncVoidMethodBuilder.Create(), owner = this, groupId = groupId, groupName = groupName, state = -1 };
            stateMachine.builder.Start(ref stateMachine);
        }

        /// <summary>
        /// WPF preview key handler. It returns to the event route as soon as MoveNext finishes or
        /// first suspends, so anything that must mark the key as handled has to do so before that
        /// point.
        /// </summary>
        private void OnPreviewKeyDownAsync(object sender, KeyEventArgs e)
        {
            KeyDownState stateMachine = new KeyDownState { Builder = AsyncVoidMethodBuilder.Create(), Owner = this, Sender = sender, Args = e, State = -1 };
            stateMachine.Builder.Start(ref stateMachine);
        }

        private sealed partial class ChannelPlayer : IAsyncStateMachine
        {
            /// <summary>
            /// Resume point of the machine. It starts at -1, as set by OpenChannelGroup.
            /// </summary>
            public int state;

            public AsyncVoidMethodBuilder builder;

            public string groupId;

            public string groupName;

            public MainPage owner;

            /// <summary>
            /// Holds data captured by callbacks that this machine creates.
            /// </summary>
            private ChannelLoadClosure closure;

            private string pin;

            /// <summary>
            /// Keeps the pending LoginResult await alive across a suspension, so MoveNext can read
            /// its result when it resumes.
            /// </summary>
            private TaskAwaiter<LoginResult> infoAwaiter;

            /// <summary>
            /// Keeps a pending await of a task with no result alive across a suspension.
            /// </summary>
            private TaskAwaiter voidAwaiter;
        }

        private sealed partial class KeyDownState : IAsyncStateMachine
        {
            /// <summary>
            /// State 0 means the account-info lookup from the A key has finished, so only its
            /// result is handled. Any other state runs the full key dispatch from the top. Every
            /// path ends by setting State to -2 and then calling either SetResult or SetException
            /// on the builder.
            /// </summary>
            void IAsyncStateMachine.MoveNext()
            {
                int num = State;
                try
                {
                    TaskAwaiter<MagUserInfo> awaiter;
                    // This is the resume path. The stored awaiter is cleared so the machine stops
                    // holding the finished task, and State goes back to -1 before the result is
                    // used.
                    if (num == 0)
                    {
                        awaiter = Awaiter;
                        Awaiter = default(TaskAwaiter<MagUserInfo>);
                        State = num = -1;
                        ShowUserInfo(awaiter.GetResult());
                        // The routed event has already returned by this point; the Handled set
                        // before suspending is the one WPF sees.
                        Args.Handled = true;
                    }
                    else if (!(Args.OriginalSource is TextBox))
                    {
                        // Makes the page its own focus scope and focuses the page itself. Later
                        // keys then route from the page instead of from whichever control last had
                        // focus.
                        FocusManager.SetIsFocusScope(Owner, true);
                        FocusManager.SetFocusedElement(Owner, Owner);
                        // This is an exact match, so Ctrl+Shift+A gives Control|Shift, which is
                        // not equal to Control, and takes the plain branch (account info) rather
                        // than the Ctrl branch.
                        IsControlDown = Keyboard.Modifiers == ModifierKeys.Control;
                        if (IsControlDown)
                        {
                            // Ctrl shortcuts. Keys with no case leave Handled false, so they keep
                            // routing.
                            switch (Args.Key)
                            {
                                case Key.A:
                                    // The key is consumed even when the video menu is disabled and
                                    // nothing happens.
                                    if (Owner.videoMenuItem.IsEnabled)
                                    {
                                        Owner.CycleAspectRatio(null, new RoutedEventArgs());
                                    }
                                    Args.Handled = true;
                                    break;
                                case Key.B:
                                    Owner.OnExitClick(null, new RoutedEventArgs());
                                    Args.Handled = true;
                                    break;
                                case Key.O:
                                    Owner.OpenFile(null, new RoutedEventArgs());
                                    Args.Handled = true;
                                    break;
                                case Key.U:
                                    Owner.PasteFromClipboard(null, new RoutedEventArgs());
                                    Args.Handled = true;
                                    break;
                                case Key.S:
                                    Owner.OpenSubtitleFile(null, new RoutedEventArgs());
                                    Args.Handled = true;
                                    break;
                                case Key.K:
                                    Owner.ToggleInfoPanel(null, new RoutedEventArgs());
                                    Args.Handled = true;
                                    break;
                                case Key.D:
                                    Owner.ShowSideFlyout(null, new RoutedEventArgs());
                                    Args.Handled = true;
                                    break;
                                // The bound is tested before the step, which keeps the size within
                                // 0 to 100. At 99 the size becomes 100; at 100 the test fails and
                                // the size stays put.
                                case Key.Add:
                                    if (Owner.mediaPlayer.IsMediaLoaded && Owner.mediaPlayer.IsAddedSub && Owner.mediaPlayer.SubFontSize < 100)
                                    {
                                        Owner.mediaPlayer.SubFontSize++;
                                        // Shows the new size in the page's notification area,
                                        // using a resolved format string with the value as its
                                        // argument.
                                        Owner.NotificationMessage = string.Format(StringResolver.ResolveString(2108093278), Owner.mediaPlayer.SubFontSize);
                                    }
                                    Args.Handled = true;
                                    break;
                                case Key.Subtract:
                                    if (Owner.mediaPlayer.IsMediaLoaded && Owner.mediaPlayer.IsAddedSub && Owner.mediaPlayer.SubFontSize > 0)
                                    {
                                        Owner.mediaPlayer.SubFontSize--;
                                        Owner.NotificationMessage = string.Format(StringResolver.ResolveString(2108093278), Owner.mediaPlayer.SubFontSize);
                                    }
                                    Args.Handled = true;
                                    break;
                                // Ctrl+Up lowers SubPos and Ctrl+Down raises it. Both use the same
                                // test-then-step rule inside 0 to 100, so at 0 Ctrl+Up does
                                // nothing.
                                case Key.Up:
                                    if (Owner.mediaPlayer.IsMediaLoaded && Owner.mediaPlayer.IsAddedSub && Owner.mediaPlayer.SubPos > 0)
                                    {
                                        Owner.mediaPlayer.SubPos--;
                                        Owner.NotificationMessage = string.Format(StringResolver.ResolveString(2108093308), Owner.mediaPlayer.SubPos);
                                    }
                                    Args.Handled = true;
                                    break;
                                case Key.Down:
                                    if (Owner.mediaPlayer.IsMediaLoaded && Owner.mediaPlayer.IsAddedSub && Owner.mediaPlayer.SubPos < 100)
                                    {
                                        Owner.mediaPlayer.SubPos++;
                                        Owner.NotificationMessage = string.Format(StringResolver.ResolveString(2108093308), Owner.mediaPlayer.SubPos);
                                    }
                                    Args.Handled = true;
                                    break;
                                // Ctrl+period and Ctrl+comma move the subtitle delay by 0.1 with
                                // no bound. The value is printed with the invariant culture, so it
                                // always uses a dot as the decimal separator.
                                case Key.OemPeriod:
                                    if (Owner.mediaPlayer.IsMediaLoaded && Owner.mediaPlayer.IsAddedSub)
                                    {
                                        Owner.mediaPlayer.SubDelay += 0.1;
                                        Owner.NotificationMessage = string.Format(StringResolver.ResolveString(2108093315), Owner.mediaPlayer.SubDelay.ToString(CultureInfo.InvariantCulture));
                                    }
                                    Args.Handled = true;
                                    break;
                                case Key.OemComma:
                                    if (Owner.mediaPlayer.IsMediaLoaded && Owner.mediaPlayer.IsAddedSub)
                                    {
                                        Owner.mediaPlayer.SubDelay -= 0.1;
                                        Owner.NotificationMessage = string.Format(StringResolver.ResolveString(2108093315), Owner.mediaPlayer.SubDelay.ToString(CultureInfo.InvariantCulture));
                                    }
                                    Args.Handled = true;
                                    break;
                            }
                        }
                        else
                        {
                            // Plain keys, and any modifier mix other than Ctrl alone. Keys with no
                            // case stay unhandled.
                            switch (Args.Key)
                            {
                                case Key.Space:
                                    Owner.TogglePlayPause(Sender, new RoutedEventArgs());
                                    Args.Handled = true;
                                    break;
                                // Escape only toggles when the window is not in Normal mode; in
                                // Normal mode it is swallowed and does nothing.
                                case Key.Escape:
                                    if (Owner.windowMode != MainWindow2.ConfigKey.Normal)
                                    {
                                        Owner.ToggleFullscreen();
                                    }
                                    Args.Handled = true;
                                    break;
                                // The showing-account-info flag stops a second A press from
                                // starting an overlapping lookup. It is cleared again on every
                                // completed path, either below or at the end of ShowUserInfo.
                                case Key.A:
                                    if (!Owner.GetShowingAccountInfo())
                                    {
                                        Owner.SetShowingAccountInfo(true);
                                        // With a current URL, the account info is fetched from the
                                        // stream. Without one, the page's cached user info is used
                                        // instead.
                                        if (StringExtensions.Any(Owner.mediaPlayer.CurrentUrl))
                                        {
                                            awaiter = ChannelService.GetStreamUserInfoAsync(Owner.mediaPlayer.CurrentUrl, default(CancellationToken)).GetAwaiter();
                                            // A task that has already finished is handled inline,
                                            // without suspending.
                                            if (!awaiter.IsCompleted)
                                            {
                                                // Records state 0 and the awaiter so the next
                                                // MoveNext resumes in the top branch. Handled is set
                                                // now because control goes back to WPF right after
                                                // this.
                                                State = num = 0;
                                                Awaiter = awaiter;
                                                Args.Handled = true;
                                                KeyDownState stateMachine = this;
                                                // Registers MoveNext as the continuation of the
                                                // task. The TaskAwaiter resumes it on the captured
                                                // synchronization context, which is the dispatcher
                                                // when the key came from the UI thread.
                                                Builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
                                                return;
                                            }
                                            ShowUserInfo(awaiter.GetResult());
                                        }
                                        else
                                        {
                                            // Cached info is shown only when it has an expiry
                                            // date. While reconnectButton is visible, the shorter
                                            // template with only the expiry date is used.
                                            if (Owner.GetUserInfo() != null && StringExtensions.Any(Owner.GetUserInfo().exp_date))
                                            {
                                                Owner.NotificationMessage = Owner.reconnectButton.Visibility != Visibility.Visible
                                                    ? string.Format(StringResolver.ResolveString(2108093367), Owner.GetUserInfo().status, Owner.GetUserInfo().exp_date, Owner.GetUserInfo().max_connections, Owner.GetUserInfo().active_cons)
                                                    : string.Format(StringResolver.ResolveString(2108092423), Owner.GetUserInfo().exp_date);
                                            }
                                            Owner.SetShowingAccountInfo(false);
                                        }
                                    }
                                    Args.Handled = true;
                                    break;
                                case Key.C:
                                    Owner.ToggleDigitalClock(null, new RoutedEventArgs());
                                    Args.Handled = true;
                                    break;
                                case Key.Add:
                                    // Volume moves in steps of 5. The bound is compared with the
                                    // current value before the step is applied.
                                    if (Owner.VolumePlayer <= 100d)
                                    {
                                        Owner.VolumePlayer = Owner.VolumePlayer + 5d;
                                    }
                                    Args.Handled = true;
                                    break;
                                case Key.Subtract:
                                    if (Owner.VolumePlayer >= 0d)
                                    {
                                        Owner.VolumePlayer = Owner.VolumePlayer - 5d;
                                    }
                                    Args.Handled = true;
                                    break;
                                // Leaves any non-Normal window mode before resetting playback.
                                case Key.S:
                                    if (Owner.windowMode != MainWindow2.ConfigKey.Normal)
                                    {
                                        Owner.ToggleFullscreen();
                                    }
                                    Owner.ResetPlayback(Sender, new RoutedEventArgs());
                                    Args.Handled = true;
                                    break;
                                case Key.F:
                                    Owner.ToggleFullscreen();
                                    Args.Handled = true;
                                    break;
                                case Key.M:
                                    Owner.ToggleMute(Sender, new RoutedEventArgs());
                                    Args.Handled = true;
                                    break;
                                case Key.P:
                                    Owner.TogglePictureInPicture(Sender, new RoutedEventArgs());
                                    Args.Handled = true;
                                    break;
                                case Key.L:
                                    Owner.SlidePlaylist();
                                    Args.Handled = true;
                                    break;
                                case Key.R:
                                    // Zeros contrast, brightness, saturation and hue on the player
                                    // and writes the same zeros into the settings instance, so the
                                    // stored values match the player.
                                    if (Owner.mediaPlayer != null)
                                    {
                                        Owner.mediaPlayer.Contrast = 0;
                                        MainWindow2.Settings.Instance.Contrast = 0d;
                                        Owner.mediaPlayer.Brightness = 0;
                                        MainWindow2.Settings.Instance.Brightness = 0d;
                                        Owner.mediaPlayer.Saturation = 0;
                                        MainWindow2.Settings.Instance.Saturation = 0d;
                                        Owner.mediaPlayer.Hue = 0;
                                        MainWindow2.Settings.Instance.Hue = 0d;
                                        Owner.NotificationMessage = StringResolver.ResolveString(2108092460);
                                    }
                                    Args.Handled = true;
                                    break;
                                // The digit keys work in pairs: 1/2 for contrast, 3/4 for
                                // brightness, 5/6 for saturation. Each stored setting is read back
                                // from the player after the change, so it holds whatever value the
                                // player property returns.
                                case Key.D1:
                                    if (Owner.mediaPlayer.IsMediaLoaded)
                                    {
                                        Owner.mediaPlayer.Contrast += 1;
                                        MainWindow2.Settings.Instance.Contrast = Owner.mediaPlayer.Contrast;
                                        Owner.NotificationMessage = string.Format(StringResolver.ResolveString(2108092466), MainWindow2.Settings.Instance.Contrast);
                                    }
                                    Args.Handled = true;
                                    break;
                                case Key.D2:
                                    if (Owner.mediaPlayer.IsMediaLoaded)
                                    {
                                        Owner.mediaPlayer.Contrast -= 1;
                                        MainWindow2.Settings.Instance.Contrast = Owner.mediaPlayer.Contrast;
                                        Owner.NotificationMessage = string.Format(StringResolver.ResolveString(2108092466), MainWindow2.Settings.Instance.Contrast);
                                    }
                                    Args.Handled = true;
                                    break;
                                case Key.D3:
                                    if (Owner.mediaPlayer.IsMediaLoaded)
                                    {
                                        Owner.mediaPlayer.Brightness += 1;
                                        MainWindow2.Settings.Instance.Brightness = Owner.mediaPlayer.Brightness;
                                        Owner.NotificationMessage = string.Format(StringResolver.ResolveString(2108092496), MainWindow2.Settings.Instance.Brightness);
                                    }
                                    Args.Handled = true;
                                    break;
                                case Key.D4:
                                    if (Owner.mediaPlayer.IsMediaLoaded)
                                    {
                                        Owner.mediaPlayer.Brightness -= 1;
                                        MainWindow2.Settings.Instance.Brightness = Owner.mediaPlayer.Brightness;
                                        Owner.NotificationMessage = string.Format(StringResolver.ResolveString(2108092496), MainWindow2.Settings.Instance.Brightness);
                                    }
                                    Args.Handled = true;
                                    break;
                                case Key.D5:
                                    if (Owner.mediaPlayer.IsMediaLoaded)
                                    {
                                        Owner.mediaPlayer.Saturation += 1;
                                        MainWindow2.Settings.Instance.Saturation = Owner.mediaPlayer.Saturation;
                                        Owner.NotificationMessage = string.Format(StringResolver.ResolveString(2108092528), MainWindow2.Settings.Instance.Saturation);
                                    }
                                    Args.Handled = true;
                                    break;
                                case Key.D6:
                                    if (Owner.mediaPlayer.IsMediaLoaded)
                                    {
                                        Owner.mediaPlayer.Saturation -= 1;
                                        MainWindow2.Settings.Instance.Saturation = Owner.mediaPlayer.Saturation;
                                        Owner.NotificationMessage = string.Format(StringResolver.ResolveString(2108092528), MainWindow2.Settings.Instance.Saturation);
                                    }
                                    Args.Handled = true;
                                    break;
                                case Key.I:
                                    Owner.ToggleMediaInfo(null, new RoutedEventArgs());
                                    Args.Handled = true;
                                    break;
                                case Key.Right:
                                    Owner.PlayNext(null, new RoutedEventArgs());
                                    Args.Handled = true;
                                    break;
                                case Key.Left:
                                    Owner.PlayPrevious(null, new RoutedEventArgs());
                                    Args.Handled = true;
                                    break;
                                // The taking-snapshot flag blocks re-entry while a snapshot is in
                                // progress. The finally block clears it even when the snapshot
                                // throws.
                                case Key.T:
                                    if (!Owner.GetTakingSnapshot() && Owner.mediaPlayer.IsMediaLoaded)
                                    {
                                        Owner.SetTakingSnapshot(true);
                                        try
                                        {
                                            // When no folder is set, a default is built under the
                                            // user's Personal folder from two resolved segments
                                            // and saved to settings, so later snapshots reuse it.
                                            if (StringExtensions.IsNullOrEmpty(MainWindow2.Settings.Instance.SnapshotsLocation))
                                            {
                                                MainWindow2.Settings.Instance.SnapshotsLocation = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), StringResolver.ResolveString(2108077222), StringResolver.ResolveString(2108077515));
                                            }
                                            // The file path is made from the snapshot folder and
                                            // two resolved strings by CreateTimestampedPath.
                                            Owner.mediaPlayer.TakeSnapshot(TimestampedPathExtensions.CreateTimestampedPath(MainWindow2.Settings.Instance.SnapshotsLocation, StringResolver.ResolveString(2108092560), StringResolver.ResolveString(2108092577)));
                                            Owner.NotificationMessage = StringResolver.ResolveString(2108092603);
                                        }
                                        catch (Exception ex)
                                        {
                                            // The failure is wrapped in a formatter bound to the
                                            // page and run on the UI thread, blocking until it
                                            // finishes. The exception is handled here, so the
                                            // machine still completes through SetResult.
                                            Formatter = new ErrorMessageFormatter();
                                            Formatter.owner = Owner;
                                            Formatter.error = ex;
                                            UiDispatcher.InvokeBlocking(Formatter.FormatError);
                                        }
                                        finally
                                        {
                                            Owner.SetTakingSnapshot(false);
                                        }
                                    }
                                    Args.Handled = true;
                                    break;
                                // Oem2 puts the subtitle delay back to zero, and only while a
                                // subtitle is loaded.
                                case Key.Oem2:
                                    if (Owner.mediaPlayer.IsMediaLoaded && Owner.mediaPlayer.IsAddedSub)
                                    {
                                        Owner.mediaPlayer.SubDelay = 0d;
                                        Owner.NotificationMessage = StringResolver.ResolveString(2108092619);
                                    }
                                    Args.Handled = true;
                                    break;
                                // Plain period and comma set SubSeek to +1 or -1, unlike the Ctrl
                                // versions, which shift the delay.
                                case Key.OemPeriod:
                                    if (Owner.mediaPlayer.IsMediaLoaded && Owner.mediaPlayer.IsAddedSub)
                                    {
                                        Owner.mediaPlayer.SubSeek = 1;
                                        Owner.NotificationMessage = StringResolver.ResolveString(2108092643);
                                    }
                                    Args.Handled = true;
                                    break;
                                case Key.OemComma:
                                    if (Owner.mediaPlayer.IsMediaLoaded && Owner.mediaPlayer.IsAddedSub)
                                    {
                                        Owner.mediaPlayer.SubSeek = -1;
                                        Owner.NotificationMessage = StringResolver.ResolveString(2108092677);
                                    }
                                    Args.Handled = true;
                                    break;
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    // -2 marks the machine finished. For an async-void builder, SetException
                    // raises the failure on the captured synchronization context.
                    State = -2;
                    Builder.SetException(exception);
                    return;
                }
                State = -2;
                Builder.SetResult();
            }

            /// <summary>
            /// Given fetched info, rewrites its exp_date in place: a number is treated as a Unix
            /// timestamp and turned into text, an empty value becomes a resolved placeholder, and
            /// any other text is kept. A null result falls back to the cached info, as in the
            /// no-URL path. In every case the account-info flag is cleared last, which releases the
            /// A-key guard.
            /// </summary>
            private void ShowUserInfo(MagUserInfo userInfo)
            {
                if (userInfo != null)
                {
                    if (StringExtensions.Any(userInfo.exp_date))
                    {
                        // ExpiryTimestamp is a field of the machine and serves as the out target.
                        // A value such as "unlimited" fails to parse and is shown unchanged.
                        if (long.TryParse(userInfo.exp_date, out ExpiryTimestamp))
                        {
                            userInfo.exp_date = StringExtensions.UnixTimestampToString(ExpiryTimestamp);
                        }
                    }
                    else
                    {
                        userInfo.exp_date = StringResolver.ResolveString(2108093345);
                    }
                    Owner.NotificationMessage = string.Format(StringResolver.ResolveString(2108093367), userInfo.status, userInfo.exp_date, userInfo.max_connections, userInfo.active_cons);
                }
                else if (Owner.GetUserInfo() != null && StringExtensions.Any(Owner.GetUserInfo().exp_date))
                {
                    Owner.NotificationMessage = Owner.reconnectButton.Visibility != Visibility.Visible
                        ? string.Format(StringResolver.ResolveString(2108093367), Owner.GetUserInfo().status, Owner.GetUserInfo().exp_date, Owner.GetUserInfo().max_connections, Owner.GetUserInfo().active_cons)
                        : string.Format(StringResolver.ResolveString(2108092423), Owner.GetUserInfo().exp_date);
                }
                Owner.SetShowingAccountInfo(false);
            }

            /// <summary>
            /// Left empty because the machine is a class: the builder already refers to this same
            /// instance.
            /// </summary>
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
            {
            }
        }

        /// <summary>
        /// Carries one genre and the page into a callback that adds the genre as an item of the
        /// channel group combo box.
        /// </summary>
        private sealed class GenreContext
        {
            public MagGenre genre;

            public MainPage owner;

            /// <summary>
            /// Builds an item with the genre title as content and the genre id as Tag, then wires
            /// the page's mouse-down handler to it. WPF controls have thread affinity, so this must
            /// run on the UI thread.
            /// </summary>
            internal void Apply()
            {
                ComboBoxItem comboBoxItem = new ComboBoxItem
                {
                    Content = genre.title,
                    Tag = genre.id,
                    Focusable = true
                };
                comboBoxItem.PreviewMouseDown += owner.OnChannelItemMouseDown;
                owner.channelGroupBox.Items.Add(comboBoxItem);
            }
        }

        /// <summary>
        /// Carries one series and the page into a callback that adds the series to the series combo
        /// box.
        /// </summary>
        private sealed class SeriesItemContext
        {
            public XtreamSeries series;

            public MainPage owner;

            /// <summary>
            /// The Tag holds series_id converted to text. The item's PreviewMouseDown goes to the
            /// page's series handler.
            /// </summary>
            internal void AddSeriesItem()
            {
                ComboBoxItem comboBoxItem = new ComboBoxItem
                {
                    Content = series.name,
                    Tag = series.series_id.ToString(),
                    Focusable = true
                };
                comboBoxItem.PreviewMouseDown += owner.OnSeriesItemMouseDown;
                owner.seriesGroupBox.Items.Add(comboBoxItem);
            }
        }

        /// <summary>
        /// Carries a path, an extension and an entry number into a callback.
        /// </summary>
        private sealed class OpenMediaState
        {
            public string path;

            public string extension;

            public int entryNumber;

            public MainPage owner;

            /// <summary>
            /// An exact, case-sensitive comparison: ".M3U" does not match ".m3u".
            /// </summary>
            internal bool Matches(string value)
            {
                return value == extension;
            }
        }

        /// <summary>
        /// Ties a loading page to one series-category load. The page's Cancel button is expected to
        /// call OnCancelClick, and LoadAsync does the work.
        /// </summary>
        private sealed class LoadingSession
        {
            public LoadingPage arcsPanel;

            public string groupId;

            public MainPage owner;

            /// <summary>
            /// Cancels the list token and the logo token where each exists and is not yet
            /// cancelled, then closes the loading page on the UI thread.
            /// </summary>
            internal void OnCancelClick(object sender, RoutedEventArgs e)
            {
                if (owner.listCancellation != null && !owner.listCancellation.IsCancellationRequested) owner.listCancellation.Cancel();
                if (owner.logoCancellation != null && !owner.logoCancellation.IsCancellationRequested) owner.logoCancellation.Cancel();
                UiDispatcher.RunOnUi(ResetLoading);
            }

            /// <summary>
            /// Stops the loading animation and pops the loading page off the page stack.
            /// </summary>
            internal void ResetLoading()
            {
                arcsPanel.IsArcsActive = false;
                owner.PopPage();
            }

            /// <summary>
            /// Accounts of type 'X' load through the Xtream API using the server host, port and
            /// credentials; every other account loads through ChannelService using the MAC address
            /// and portal token. listCancellation must be non-null on entry, because its Token is
            /// read before the awaits.
            /// </summary>
            internal async Task LoadAsync()
            {
                RefreshCompletion completion = new RefreshCompletion { host = this };
                if (owner.accountType == 'X')
                {
                    completion.request = await XtreamApi.LoadSeriesPlaylistAsync(owner.GetServerHost(), owner.GetServerPort(), owner.GetUsername(), owner.GetPassword(), groupId, owner.listCancellation.Token);
                }
                else
                {
                    completion.request = await ChannelService.LoadSeriesCategoryAsync(groupId, owner.GetMacAddress(), owner.GetPortalToken(), owner.listCancellation.Token);
                }
                // Send is the highest dispatcher priority, so the refresh runs ahead of other
                // queued UI work. Awaiting it makes sure the list is refreshed before the token is
                // cleared.
                await UiDispatcher.PostWithPriority(completion.Refresh, DispatcherPriority.Send);
                // The finished load cancels and clears its own token. A later Cancel click then
                // sees null and leaves the list alone.
                if (owner.listCancellation != null && !owner.listCancellation.IsCancellationRequested)
                {
                    owner.listCancellation.Cancel();
                    owner.listCancellation = null;
                }
                // When logos are shown, logoCancellation must be non-null here. Otherwise a
                // remaining logo token is cancelled and cleared.
                if (owner.GetLogoShown())
                {
                    await owner.LoadLogosAsync(ArcKind.Series, owner.logoCancellation.Token);
                }
                else if (owner.logoCancellation != null)
                {
                    owner.logoCancellation.Cancel();
                    owner.logoCancellation = null;
                }
            }
        }

        /// <summary>
        /// Carries one audio-track name and the page into menu and player callbacks.
        /// </summary>
        private sealed class AudioTrackContext
        {
            public string trackName;

            public MainPage owner;

            /// <summary>
            /// Takes object so it can be applied to each entry of a menu's Items, which can hold
            /// things other than MenuItem; those are skipped. Every item whose header equals the
            /// track name gets checked, so duplicate headers are all checked.
            /// </summary>
            internal void UpdateMenuChecked(object d)
            {
                MenuItem menuItem = d as MenuItem;
                if (menuItem != null)
                {
                    menuItem.IsChecked = (menuItem.Header as string) == trackName;
                }
            }

            /// <summary>
            /// Switches the player to the captured track by name.
            /// </summary>
            internal void ApplyAudioTrack()
            {
                owner.mediaPlayer.AudioTrack = trackName;
            }
        }

        /// <summary>
        /// Links the clipboard data to the extension found for it.
        /// </summary>
        private sealed class ClipboardTextState
        {
            public ClipboardState clipboard;

            public string extension;
        }

        /// <summary>
        /// Moves a loaded playlist into the page's source list on the UI thread.
        /// </summary>
        private sealed class ClipboardEntriesApplier
        {
            public System.Collections.IList entries;

            public ClipboardOpenState openState;

            /// <summary>
            /// entries must really be a List&lt;M3UEntry&gt;, because the cast throws for any other
            /// IList. The page's listCancellation must also be non-null when this runs. After the
            /// swap, the VOD tab is disabled and the channel group box is hidden.
            /// </summary>
            internal void ApplyEntries()
            {
                openState.parent.clipboard.owner.sourceEntries.ReplaceAll((System.Collections.Generic.List<M3UEntry>)entries, openState.parent.clipboard.owner.listCancellation.Token);
                openState.parent.clipboard.owner.vodTab.IsEnabled = false;
                openState.parent.clipboard.owner.channelGroupBox.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Ties a loading page to the loading of a playlist taken from the clipboard, along with
        /// the name and logo size for a single entry.
        /// </summary>
        private sealed class ClipboardOpenState
        {
            public LoadingPage arcsPanel;

            public string entryName;

            public double logoSize;

            public ClipboardTextState parent;

            /// <summary>
            /// Cancels only the list token, since this load uses no logo token, and then closes the
            /// loading page.
            /// </summary>
            internal void OnCancelClick(object sender, RoutedEventArgs e)
            {
                if (parent.clipboard.owner.listCancellation != null && !parent.clipboard.owner.listCancellation.IsCancellationRequested) parent.clipboard.owner.listCancellation.Cancel();
                UiDispatcher.RunOnUi(ResetLoading);
            }

            /// <summary>
            /// Stops the loading animation and pops the loading page.
            /// </summary>
            internal void ResetLoading()
            {
                arcsPanel.IsArcsActive = false;
                parent.clipboard.owner.PopPage();
            }

            /// <summary>
            /// A separatorIndex of 1 selects the file loader for the clipboard text; any other
            /// value selects the URL loader. Both use the page's list token.
            /// </summary>
            internal async Task LoadEntriesAsync()
            {
                ClipboardEntriesApplier applier = new ClipboardEntriesApplier
                {
                    openState = this
                };
                if (parent.clipboard.separatorIndex == 1)
                {
                    applier.entries = await PlaylistService.LoadFromFileAsync(parent.clipboard.text, parent.clipboard.owner.listCancellation.Token);
                }
                else
                {
                    applier.entries = await PlaylistService.LoadFromUrlAsync(parent.clipboard.text, parent.clipboard.owner.listCancellation.Token);
                }
                // A null or empty result leaves the current list untouched, but the loading page
                // is still closed below.
                if (applier.entries != null && applier.entries.Count > 0)
                {
                    await UiDispatcher.PostWithSendPriority(applier.ApplyEntries);
                }
                // Blocks until the loading page has closed on the UI thread.
                UiDispatcher.InvokeBlocking(FinishLoading);
            }

            internal void FinishLoading()
            {
                arcsPanel.IsArcsActive = false;
                parent.clipboard.owner.PopPage();
            }

            /// <summary>
            /// Appends one entry numbered Count + 1, so numbering starts at 1: an empty list gets
            /// entry 1, and a list of three gets entry 4.
            /// </summary>
            internal void AddEntry()
            {
                parent.clipboard.owner.sourceEntries.Add(new M3UEntry(parent.clipboard.owner.sourceEntries.Count + 1, entryName, parent.clipboard.text, null, logoSize));
            }
        }
    }
}
