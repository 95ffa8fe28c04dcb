/*
 * Holds the asynchronous handlers and small capture objects behind MainPage's player UI. Three
 * IAsyncStateMachine classes drive event handlers step by step. Each MoveNext reads its saved
 * state, then either resumes after a pending awaiter or runs from the start, and it parks itself
 * on the builder when an awaiter has not yet completed. ChannelPlayer may ask for a PIN, then
 * clears the source list and loads a channel list in the background; AsyncHandlerState re-runs the
 * portal handshake; ControlClickHandler sets up the mpv player, timers and input wiring once the
 * video view loads. The remaining classes carry captured values into delegates that fill combo
 * boxes, replace entry lists, check menu items or set tracks, mostly through the owner's
 * listCancellation token and its PushPage/PopPage stack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using libmpv.Extensions;
using libmpv.Player;
using libmpv.Player.Keepopen;
using belreren.M3U.Models;
using belreren.M3U.Xtream.Entities;

namespace App.Player
{
	public sealed partial class MainPage : Page, INotifyPropertyChanged, IComponentConnector
	{
		private sealed partial class ChannelPlayer : IAsyncStateMachine
		{
			/// <summary>
			/// State 1 resumes after the background load, state 0 resumes after the PIN prompt, and
			/// any other value starts from the top. On resume, the saved awaiter field is cleared
			/// and state is reset to -1 before GetResult, so a faulted await still lands in the
			/// catch below.
			/// </summary>
			void IAsyncStateMachine.MoveNext()
			{
				int num = state;
				try
				{
					if (num == 1)
					{
						TaskAwaiter loadAwaiter = voidAwaiter;
						voidAwaiter = default(TaskAwaiter);
						state = num = -1;
						loadAwaiter.GetResult();
					}
					else
					{
						// checkUnlock marks that a PIN result is waiting to be read. That happens
						// both when the prompt finished synchronously and when this call resumed
						// in state 0.
						bool checkUnlock = num == 0;
						TaskAwaiter<LoginResult> unlockAwaiter = default(TaskAwaiter<LoginResult>);
						if (checkUnlock)
						{
							unlockAwaiter = infoAwaiter;
							infoAwaiter = default(TaskAwaiter<LoginResult>);
							state = num = -1;
						}
						else
						{
							closure = new ChannelLoadClosure();
							closure.Owner = owner;
							closure.GroupId = groupId;
							// Any running logo load is cancelled and dropped first; a fresh logo
							// source is created further down only if the page does not stay
							// locked.
							if (owner.logoCancellation != null && !owner.logoCancellation.IsCancellationRequested)
							{
								owner.logoCancellation.Cancel();
								owner.logoCancellation = null;
							}
							// A null or empty group id falls back to index.m3u8, which also counts
							// as a PIN-protected request in the next check.
							if (closure.GroupId.IsNullOrEmpty())
							{
								closure.GroupId = "index.m3u8";
							}
							pin = MainWindow2.Settings.Instance.Pin;
							// The PIN prompt appears only when a PIN is set and either the group
							// id is index.m3u8 or groupName contains /live/ or /hls/ in any letter
							// case. For example, a groupName containing /HLS/ together with a
							// non-empty PIN triggers it.
							if (pin.Any() && (closure.GroupId == "index.m3u8" || groupName.IndexOfAnyArray(new string[2] { "/live/", "/hls/" }, StringComparison.OrdinalIgnoreCase) != -1))
							{
								unlockAwaiter = UnlockPage.UnlockAsync(pin, owner).GetAwaiter();
								if (!unlockAwaiter.IsCompleted)
								{
									// State 0 plus the saved awaiter let the next MoveNext read
									// the unlock result; the builder calls MoveNext again when the
									// prompt completes.
									state = num = 0;
									infoAwaiter = unlockAwaiter;
									ChannelPlayer stateMachine = this;
									builder.AwaitUnsafeOnCompleted(ref unlockAwaiter, ref stateMachine);
									return;
								}
								checkUnlock = true;
							}
						}
						bool locked = false;
						if (checkUnlock)
						{
							// Any result other than LoginResult.Ok clears the group box text and
							// skips loading, so the handler completes normally without touching
							// the lists.
							if (unlockAwaiter.GetResult() != LoginResult.Ok)
							{
								owner.channelGroupBox.Text = StringExtensions.Empty;
								locked = true;
							}
						}
						if (!locked)
						{
							if (!groupName.IsNullOrEmpty())
							{
								owner.NotificationMessage = "URI File: " + groupName;
							}
							// The previous list load is cancelled before listCancellation is
							// replaced, so LoadAsync and the later list updates observe only the
							// new token.
							if (owner.listCancellation != null && !owner.listCancellation.IsCancellationRequested)
							{
								owner.listCancellation.Cancel();
								owner.listCancellation = null;
							}
							owner.listCancellation = new CancellationTokenSource();
							owner.logoCancellation = new CancellationTokenSource();
							// The loading page's cancel button is routed to the closure, so the
							// user can abort this load.
							closure.LoadingPage = new LoadingPage();
							closure.LoadingPage.CancelClick += closure.OnCancelClick;
							owner.PushPage(closure.LoadingPage);
							owner.channelLogoColumn.Visibility = Visibility.Hidden;
							// The source list is emptied before the load runs, so entries from an
							// earlier list never mix with the new ones.
							owner.sourceEntries.Clear();
							// Task.Run also receives the token. If it is already cancelled before
							// the work starts, the task is cancelled and GetResult throws into the
							// catch.
							TaskAwaiter loadAwaiter = Task.Run(closure.LoadAsync, owner.listCancellation.Token).GetAwaiter();
							if (!loadAwaiter.IsCompleted)
							{
								state = num = 1;
								voidAwaiter = loadAwaiter;
								ChannelPlayer stateMachine = this;
								builder.AwaitUnsafeOnCompleted(ref loadAwaiter, ref stateMachine);
								return;
							}
							loadAwaiter.GetResult();
						}
					}
				}
				catch (Exception exception)
				{
					// -2 marks the machine as finished; exceptions, including cancellation, are
					// handed to the builder rather than thrown here.
					state = -2;
					builder.SetException(exception);
					return;
				}
				state = -2;
				builder.SetResult();
			}

			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
			}
		}

		/// <summary>
		/// Runs the reconnect flow as a fire-and-forget async handler; it executes synchronously
		/// until its first incomplete await.
		/// </summary>
		private void OnReconnectClick(object sender, RoutedEventArgs e)
		{
			AsyncHandlerState stateMachine = new AsyncHandlerState { builder = AsyncVoidMethodBuilder.Create(), owner = this, sender = sender, args = e, state = -1 };
			stateMachine.builder.Start(ref stateMachine);
		}

		/// <summary>
		/// Reconnect flow: shows a loading page without a cancel button, blinks the reconnect icon,
		/// performs the portal handshake with the MAC address, stores the returned token and closes
		/// the loading page.
		/// </summary>
		private sealed class AsyncHandlerState : IAsyncStateMachine
		{
			public int state;

			public AsyncVoidMethodBuilder builder;

			public object sender;

			public RoutedEventArgs args;
			public MainPage owner;

			private LoadingPage loadingPage;

			private TaskAwaiter<string> addressAwaiter;

			void IAsyncStateMachine.MoveNext()
			{
				int num = state;
				try
				{
					TaskAwaiter<string> awaiter;
					if (num != 0)
					{
						loadingPage = new LoadingPage();
						// With cancel hidden, the handshake, which gets a default token, runs
						// until it finishes or fails.
						loadingPage.CancelButton.Visibility = Visibility.Hidden;
						owner.PushPage(loadingPage);
						// The storyboard is cloned so this run does not share its instance with
						// the resource lookup.
						owner.FindStoryboard("blinkAnim").Clone().Begin(owner.reconnectIcon);
						awaiter = ChannelService.HandshakeAsync(owner.GetMacAddress(), default(CancellationToken)).GetAwaiter();
						if (!awaiter.IsCompleted)
						{
							state = num = 0;
							addressAwaiter = awaiter;
							AsyncHandlerState stateMachine = this;
							builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
							return;
						}
					}
					else
					{
						awaiter = addressAwaiter;
						addressAwaiter = default(TaskAwaiter<string>);
						state = num = -1;
					}
					// A failed handshake jumps to the catch, which skips both the token update and
					// the PopPage below.
					owner.SetPortalToken(awaiter.GetResult());
					loadingPage.IsArcsActive = false;
					owner.PopPage();
				}
				catch (Exception exception)
				{
					state = -2;
					builder.SetException(exception);
					return;
				}
				state = -2;
				builder.SetResult();
			}

			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
			}
		}

		/// <summary>
		/// Captures one Xtream category for a delegate that appends it to the channel group box.
		/// The item's Tag holds the category id, and a mouse-down on it goes to the page's channel
		/// item handler.
		/// </summary>
		private sealed class CategoryLoadState
		{
			public XtreamCategory Category;
			public MainPage Page;

			internal void Apply()
			{
				ComboBoxItem item = new ComboBoxItem
				{
					Content = Category.category_name,
					Tag = Category.category_id,
					Focusable = true
				};
				item.PreviewMouseDown += Page.OnChannelItemMouseDown;
				Page.channelGroupBox.Items.Add(item);
			}
		}

		/// <summary>
		/// Same shape as CategoryLoadState, but it targets the VOD group box and its mouse handler.
		/// </summary>
		private sealed class XtreamCategoryState
		{
			public XtreamCategory Category;
			public MainPage Owner;

			internal void Apply()
			{
				ComboBoxItem item = new ComboBoxItem
				{
					Content = Category.category_name,
					Tag = Category.category_id,
					Focusable = true
				};
				item.PreviewMouseDown += Owner.OnVodItemMouseDown;
				Owner.vodGroupBox.Items.Add(item);
			}
		}

		private sealed class SeriesListFiller
		{
			public IList items;
			public MainPage owner;

			internal void FillSeriesList()
			{
				// Series groups are read as XtreamSeries for account type 'X' and as MagCategory
				// for any other type. The group box is enabled afterwards at Send priority.
				if (owner.accountType == 'X')
				{
					items.ForEachEnumerable<XtreamSeries>(owner.AddXtreamSeriesGroup, default(CancellationToken));
				}
				else
				{
					items.ForEachEnumerable<MagCategory>(owner.AddMagSeriesGroup, default(CancellationToken));
				}
				UiDispatcher.InvokeWithPriority(owner.EnableSeriesGroupBox, DispatcherPriority.Send);
			}
		}

		/// <summary>
		/// Used by the open-media flow: it owns the loading page shown while a playlist file is
		/// read, and it reaches the page through media.owner.
		/// </summary>
		private sealed class CancelPlaybackHandler
		{
			public LoadingPage loadingPage;

			public OpenMediaState media;

			internal void OnCancelClick(object sender, RoutedEventArgs e)
			{
				// Cancels the current list load without replacing the source; the loading page is
				// popped on the UI thread straight away.
				if (media.owner.listCancellation != null && !media.owner.listCancellation.IsCancellationRequested)
				{
					media.owner.listCancellation.Cancel();
				}
				UiDispatcher.RunOnUi(ResetLoading);
			}

			internal void ResetLoading()
			{
				loadingPage.IsArcsActive = false;
				media.owner.PopPage();
			}

			/// <summary>
			/// Reads the file at media.path with the current list token. The source list is
			/// replaced on the UI thread only when at least one entry came back; a null or empty
			/// result leaves the list as it was.
			/// </summary>
			internal async Task LoadEntriesAsync()
			{
				EntryApplier applier = new EntryApplier();
				applier.handler = this;
				applier.entries = await PlaylistService.LoadFromFileAsync(media.path, media.owner.listCancellation.Token);
				if (applier.entries != null && applier.entries.Count > 0)
				{
					await UiDispatcher.PostWithSendPriority(applier.ApplyEntriesToList);
				}
				// FinishLoading runs whether or not entries were applied, so the loading page is
				// always closed on success paths.
				UiDispatcher.InvokeBlocking(FinishLoading);
			}

			internal void FinishLoading()
			{
				loadingPage.IsArcsActive = false;
				media.owner.PopPage();
			}
		}

		/// <summary>
		/// Loads VOD entries for host.GroupId. It reuses request's first list when that list
		/// already has entries; otherwise it fetches from the Xtream API for 'X' accounts or from
		/// the channel service for any other type.
		/// </summary>
		private sealed class ReloadEntriesHandler
		{
			public PlaylistRequest request;

			public StopHandler host;

			internal async Task ReloadEntries()
			{
				if (request?.GetFirstList() != null && request.GetFirstList().Count > 0)
				{
					// When logos are off, the column is Collapsed rather than Hidden, so it takes
					// no width.
					host.Owner.vodLogoColumn.Visibility = ((!host.Owner.GetLogoShown()) ? Visibility.Collapsed : Visibility.Visible);
					host.Owner.vodEntries.ReplaceAll((List<M3UEntry>)request.GetFirstList(), host.Owner.listCancellation.Token);
				}
				else
				{
					// Cancels any still-running list load before a new source is made for this
					// fetch.
					if (host.Owner.listCancellation != null && !host.Owner.listCancellation.IsCancellationRequested)
					{
						host.Owner.listCancellation.Cancel();
						host.Owner.listCancellation = null;
					}
					host.Owner.listCancellation = new CancellationTokenSource();
					if (host.Owner.accountType == 'X')
					{
						request = await XtreamApi.LoadVodPlaylistAsync(host.Owner.GetServerHost(), host.Owner.GetServerPort(), host.Owner.GetUsername(), host.Owner.GetPassword(), host.GroupId, host.Owner.listCancellation.Token);
					}
					else
					{
						request = await ChannelService.LoadVodCategoryAsync(host.GroupId, host.Owner.GetMacAddress(), StringExtensions.Empty, host.Owner.listCancellation.Token);
					}
					// The session token and the list are updated only when the fetch produced
					// entries; an empty or null result leaves both untouched.
					if (request?.GetFirstList() != null && request.GetFirstList().Count > 0)
					{
						host.Owner.SetPortalToken(request.GetSessionToken());
						host.Owner.vodLogoColumn.Visibility = ((!host.Owner.GetLogoShown()) ? Visibility.Collapsed : Visibility.Visible);
						host.Owner.vodEntries.ReplaceAll((List<M3UEntry>)request.GetFirstList(), host.Owner.listCancellation.Token);
					}
				}
				// Runs on every non-throwing path: it closes the loading view and slides the
				// playlist in if it is not already visible.
				host.ArcsView.IsArcsActive = false;
				host.Owner.PopPage();
				if (host.Owner.PlaylistGrid.Visibility != Visibility.Visible)
				{
					host.Owner.SlidePlaylist();
				}
			}
		}

		private sealed class AudioMenuState
		{
			public string track;
			public MainPage owner;

			/// <summary>
			/// Menu entries that are not MenuItem are skipped; a header counts as a match only when
			/// it equals track exactly.
			/// </summary>
			internal void CheckVideoTrackItem(object item)
			{
				if (item is MenuItem menuItem)
				{
					menuItem.IsChecked = (string)menuItem.Header == track;
				}
			}

			internal void ApplyVideoTrack()
			{
				owner.mediaPlayer.VideoTrack = track;
			}
		}

		private sealed class ApplyEntriesHandler
		{
			public IList entries;
			public OpenFileState openFile;

			/// <summary>
			/// entries must be a List&lt;M3UEntry&gt; for the cast. After the list is replaced, the
			/// VOD tab is disabled and the channel group box is hidden.
			/// </summary>
			internal void ApplyEntries()
			{
				openFile.Info.Owner.sourceEntries.ReplaceAll((List<M3UEntry>)entries, openFile.Info.Owner.listCancellation.Token);
				openFile.Info.Owner.vodTab.IsEnabled = false;
				openFile.Info.Owner.channelGroupBox.Visibility = Visibility.Hidden;
			}
		}

		private sealed class ErrorMessageFormatter
		{
			public Exception error;
			public MainPage owner;

			internal void FormatError()
			{
				// For example, an IOException with the message x is shown as
				// [System.IO.IOException]-x.
				owner.NotificationMessage = $"[{error.GetType()}]-{error.Message}";
			}
		}

		/// <summary>
		/// Shows the missing-library message; the body text comes from StringResolver.
		/// </summary>
		private async Task ShowLibmpvMissingAsync()
		{
			await DetailPage.ShowMessageAsync(this, "libmpv-2.dll file not found...", StringResolver.ResolveString(2108077222));
		}

		/// <summary>
		/// Starts the video-view setup handler, which runs synchronously until its first incomplete
		/// await.
		/// </summary>
		private void OnVideoViewLoadedAsync(object sender, RoutedEventArgs e)
		{
			ControlClickHandler stateMachine = new ControlClickHandler { builder = AsyncVoidMethodBuilder.Create(), owner = this, sender = sender, args = e, state = -1 };
			stateMachine.builder.Start(ref stateMachine);
		}

		private sealed class ControlClickClosure
		{
			public object Sender;
			public MainPage Owner;

			internal void OnVideoMouseUp(object sender, MouseStateEventArgs e)
			{
				// A right-button release opens the context menu, a left-button release ends window
				// dragging, and other buttons are ignored.
				if (e.Button == MouseInput.Right)
				{
					Owner.OpenContextMenu();
				}
				else if (e.Button == MouseInput.Left)
				{
					Owner.isDraggingWindow = false;
				}
			}
		}

		/// <summary>
		/// Setup run when the video view loads. If the libmpv file is missing it only shows a
		/// message; otherwise it creates or reuses the player and wires layout, timers, events and
		/// saved settings onto the page.
		/// </summary>
		private sealed class ControlClickHandler : IAsyncStateMachine
		{
			public int state;

			public AsyncVoidMethodBuilder builder;

			public object sender;

			public RoutedEventArgs args;
			public MainPage owner;

			private ControlClickClosure closure;

			private double playlistWidth;

			private double rightMargin;

			private string configPath;

			private string scriptsPath;

			private DateTime now;

			private TaskAwaiter loadAwaiter;

			void IAsyncStateMachine.MoveNext()
			{
				int num = state;
				try
				{
					if (num == 0)
					{
						TaskAwaiter awaiter = loadAwaiter;
						loadAwaiter = default(TaskAwaiter);
						state = num = -1;
						awaiter.GetResult();
					}
					else
					{
						closure = new ControlClickClosure();
						closure.Owner = owner;
						closure.Sender = sender;
						// When the library path is missing, setup stops after the message, so no
						// player, timers or handlers are created.
						if (!File.Exists(owner.libmpvPath))
						{
							TaskAwaiter awaiter = UiDispatcher.InvokeForResult<Task>(owner.ShowLibmpvMissingAsync, DispatcherPriority.Send).GetAwaiter();
							if (!awaiter.IsCompleted)
							{
								state = num = 0;
								loadAwaiter = awaiter;
								ControlClickHandler stateMachine = this;
								builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
								return;
							}
							awaiter.GetResult();
						}
						else
						{
							UiDispatcher.RunOnUi(owner.HideVideoView);
							// The player is created only once, with loop off, autoplay on,
							// keep-open and the saved volume; a later load reuses the existing
							// instance.
							if (owner.mediaPlayer == null)
							{
								MpvPlayer mpvPlayer = new MpvPlayer(owner.libmpvPath);
								mpvPlayer.Loop = false;
								mpvPlayer.Volume = (int)MainWindow2.Settings.Instance.Volume;
								mpvPlayer.AutoPlay = true;
								mpvPlayer.KeepOpen = KeepOpen.Yes;
								owner.mediaPlayer = mpvPlayer;
							}
							if (owner.mediaPlayer != null)
							{
								// The config and the scripts load from mpv folders under the
								// application's base directory. The path fields are cleared once
								// they have been passed to the player.
								configPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mpv\\mpv.conf");
								owner.mediaPlayer.LoadConfig(configPath);
								scriptsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mpv\\settings\\scripts");
								owner.mediaPlayer.LoadScripts(scriptsPath);
								owner.videoView.Player = owner.mediaPlayer;
								configPath = null;
								scriptsPath = null;
							}
							MainWindow2.PreventSleep();
							MainWindow2.HideLoadingOverlay();
							owner.pageRoot.Focus();
							playlistWidth = MainWindow2.Settings.Instance.PlaylistWidth;
							owner.PlaylistGrid.Width = playlistWidth;
							// rightMargin is the negative of the width: a width of 300 gives 300 -
							// 600 = -300.
							rightMargin = playlistWidth - playlistWidth * 2.0;
							owner.PlaylistGrid.Margin = new Thickness(0.0, 0.0, rightMargin, 0.0);
							// Saved repeat values other than None and All, including unknown ones,
							// fall back to One.
							switch (MainWindow2.Settings.Instance.RepeatMode)
							{
							case (int)RepeatMode.None:
								owner.SetRepeatMode(RepeatMode.None);
								owner.RepeatIcon.Data = (Geometry)owner.FindResource("repeat_none");
								break;
							case (int)RepeatMode.All:
								owner.SetRepeatMode(RepeatMode.All);
								owner.RepeatIcon.Data = (Geometry)owner.FindResource("repeat_all");
								break;
							default:
								owner.SetRepeatMode(RepeatMode.One);
								owner.RepeatIcon.Data = (Geometry)owner.FindResource("repeat_one");
								break;
							}
							owner.hostWindow = Application.Current.MainWindow;
							owner.videoView.VideoMouseDown += owner.OnVideoMouseDown;
							owner.videoView.VideoMouseUp += closure.OnVideoMouseUp;
							owner.lastActivityTime = DateTime.UtcNow;
							owner.videoView.VideoMouseMove += owner.OnVideoMouseMove;
							owner.videoView.VideoMouseLeave += owner.OnVideoMouseLeave;
							owner.videoView.VideoMouseWheel += owner.OnMouseWheelVolume;
							// Ticks every 500 ms into OnHideControlsTimerTick; lastActivityTime
							// was set just before this, so the timing counts from setup.
							owner.hideControlsTimer = new DispatcherTimer(DispatcherPriority.Background)
							{
								Interval = TimeSpan.FromMilliseconds(500.0),
								IsEnabled = true
							};
							owner.hideControlsTimer.Tick += owner.OnHideControlsTimerTick;
							owner.hideControlsTimer.Start();
							owner.clockTimer = new DispatcherTimer(DispatcherPriority.Background)
							{
								Interval = TimeSpan.FromSeconds(1.0),
								IsEnabled = false
							};
							owner.clockTimer.Tick += owner.UpdateClock;
							// The clock is seeded with the current local time before its timer
							// starts, so it shows the right time without waiting for the first
							// tick.
							if (MainWindow2.Settings.Instance.IsDigitalClock)
							{
								now = DateTime.Now;
								owner.DigitalClock.Hours = now.Hour;
								owner.DigitalClock.Minutes = now.Minute;
								owner.DigitalClock.Seconds = now.Second;
								owner.clockTimer.Start();
								owner.DigitalClock.Visibility = Visibility.Visible;
							}
							owner.videoView.Visibility = Visibility.Visible;
							// PlaylistGrid is set to Hidden before SlidePlaylist; elsewhere in
							// this code, SlidePlaylist is called only when the grid is not
							// Visible.
							owner.PlaylistGrid.Visibility = Visibility.Hidden;
							owner.SlidePlaylist();
							owner.notificationPanel.Visibility = Visibility.Visible;
							owner.channelGrid.MouseDoubleClick += owner.OnGridDoubleClick;
							owner.vodGrid.MouseDoubleClick += owner.OnGridDoubleClick;
							owner.seriesGrid.MouseDoubleClick += owner.OnGridDoubleClick;
							owner.Drop += owner.OnFileDrop;
							owner.DragEnter += owner.OnFileDragEnter;
							owner.PreviewDragOver += owner.OnFileDragOver;
							owner.DragLeave += owner.OnFileDragLeave;
							// Drag-and-drop handlers are attached to both the page and
							// channelGrid, but AllowDrop is set here only on the grid.
							owner.channelGrid.AllowDrop = true;
							owner.channelGrid.Drop += owner.OnFileDrop;
							owner.channelGrid.DragEnter += owner.OnFileDragEnter;
							owner.channelGrid.PreviewDragOver += owner.OnFileDragOver;
							owner.channelGrid.DragLeave += owner.OnFileDragLeave;
							owner.ContrastSlider.Value = MainWindow2.Settings.Instance.Contrast;
							owner.BrightnessSlider.Value = MainWindow2.Settings.Instance.Brightness;
							owner.SaturationSlider.Value = MainWindow2.Settings.Instance.Saturation;
							owner.HueSlider.Value = MainWindow2.Settings.Instance.Hue;
							// The schedule and media-info timers are created disabled and only
							// wired to their handlers; this setup never starts them.
							owner.scheduleTimer = new DispatcherTimer(DispatcherPriority.Background)
							{
								Interval = TimeSpan.FromSeconds(2.0),
								IsEnabled = false
							};
							owner.scheduleTimer.Tick += owner.OnScheduleTimerTick;
							owner.mediaInfoTimer = new DispatcherTimer(DispatcherPriority.Background)
							{
								Interval = TimeSpan.FromSeconds(1.0),
								IsEnabled = false
							};
							owner.mediaInfoTimer.Tick += owner.OnMediaInfoTimerTick;
							FocusManager.SetIsFocusScope(owner, value: true);
							FocusManager.SetFocusedElement(owner, owner);
						}
					}
				}
				catch (Exception exception)
				{
					state = -2;
					builder.SetException(exception);
					return;
				}
				state = -2;
				builder.SetResult();
			}

			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
			}
		}

		private sealed class ChannelGroupKeyHandler
		{
			public string text;
		}

		private sealed class MagCategoryItemBuilder
		{
			public MagCategory category;
			public MainPage owner;

			/// <summary>
			/// Appends a MAG category to the series group box, with its title as the text and its
			/// id as the Tag.
			/// </summary>
			internal void BuildCategoryItem()
			{
				ComboBoxItem item = new ComboBoxItem
				{
					Content = category.title,
					Tag = category.id,
					Focusable = true
				};
				item.PreviewMouseDown += owner.OnSeriesItemMouseDown;
				owner.seriesGroupBox.Items.Add(item);
			}
		}

		private sealed class EntryApplier
		{
			public IList entries;
			public CancelPlaybackHandler handler;

			internal void ApplyEntriesToList()
			{
				// Same updates as ApplyEntriesHandler, reached through the CancelPlaybackHandler's
				// media state; entries must be a List<M3UEntry> for the cast.
				handler.media.owner.sourceEntries.ReplaceAll((List<M3UEntry>)entries, handler.media.owner.listCancellation.Token);
				handler.media.owner.vodTab.IsEnabled = false;
				handler.media.owner.channelGroupBox.Visibility = Visibility.Hidden;
			}
		}

		private sealed class EntryAdder
		{
			public string fileName;
			public double logoSize;
			public CancelPlaybackHandler handler;

			internal void AddEntry()
			{
				// Adds one entry numbered by media.entryNumber that points at media.path, passing
				// null as the fourth argument and the captured logo size.
				handler.media.owner.sourceEntries.Add(new M3UEntry(handler.media.entryNumber, fileName, handler.media.path, null, logoSize));
			}
		}

		private sealed class RefreshCompletion
		{
			public PlaylistRequest request;
			public LoadingSession host;

			internal void Refresh()
			{
				// Applies a series fetch result only when it has entries. It then always closes
				// the loading view and slides the playlist in if it is not visible.
				if (request?.GetFirstList() != null && request.GetFirstList().Count > 0)
				{
					host.owner.seriesLogoColumn.Visibility = ((!host.owner.GetLogoShown()) ? Visibility.Collapsed : Visibility.Visible);
					host.owner.seriesEntries.ReplaceAll((List<M3UEntry>)request.GetFirstList(), host.owner.listCancellation.Token);
				}
				host.arcsPanel.IsArcsActive = false;
				host.owner.PopPage();
				if (host.owner.PlaylistGrid.Visibility != Visibility.Visible)
				{
					host.owner.SlidePlaylist();
				}
			}
		}

		private sealed class SubtitleTrackSelector
		{
			public string track;
			public MainPage owner;

			internal void CheckSubtitleItem(object item)
			{
				// Uses the same exact header match as the video track menu, here against the
				// subtitle track.
				if (item is MenuItem menuItem)
				{
					menuItem.IsChecked = (string)menuItem.Header == track;
				}
			}

			internal void ApplySubtitleTrack()
			{
				owner.mediaPlayer.SubtitleTrack = track;
			}
		}

		private sealed class ClipboardState
		{
			public int separatorIndex;
			public string text;
			public MainPage owner;
		}
	}
}
