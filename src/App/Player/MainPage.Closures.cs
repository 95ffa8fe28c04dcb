/*
 * Closure-style helper classes hold a MainPage reference plus the captured values that each event
 * handler or dispatcher callback needs. A channel or VOD group load fetches a playlist off the UI
 * thread, either from the Xtream API when accountType is 'X' or from ChannelService. It then
 * awaits a UI-thread step at Send priority that fills sourceEntries and closes the loading page,
 * and finally loads logos or drops the logo cancellation source. The cancel handlers and loaders
 * share MainPage's listCancellation and logoCancellation fields: cancel handlers only cancel them,
 * while the loaders cancel and then null them once a load is done. The remaining classes add track
 * menu items, group combo items, subtitles and string matches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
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
        private sealed partial class CategoryItemFactory
        {
            /// <summary>
            /// Supplies both the visible text (title) and the Tag (id) of the combo item built
            /// below.
            /// </summary>
            public MagCategory Category;

            public MainPage Owner;

            /// <summary>
            /// Appends one focusable item to vodGroupBox, so calling it once per category keeps the
            /// combo order equal to the category order.
            /// </summary>
            internal void BuildCategoryItem()
            {
                ComboBoxItem item = new ComboBoxItem { Content = Category.title, Tag = Category.id, Focusable = true };
                item.PreviewMouseDown += new MouseButtonEventHandler(Owner.OnVodItemMouseDown);
                Owner.vodGroupBox.Items.Add(item);
            }
        }

        /// <summary>
        /// Calls RemovePage on Element when the event it is attached to fires.
        /// </summary>
        private sealed class ElementClickHelper
        {
            public FrameworkElement Element;

            public MainPage Owner;

            internal void OnFadeOutCompleted(object sender, EventArgs e)
            {
                Owner.RemovePage(Element);
            }
        }

        /// <summary>
        /// Carries the playlist fetched by ChannelLoadClosure.LoadAsync; Host supplies the owner
        /// page, group id and loading page.
        /// </summary>
        private sealed class CategoryLoader
        {
            public PlaylistRequest Playlist;

            public ChannelLoadClosure Host;

            /// <summary>
            /// Runs through the dispatcher from LoadAsync. A non-empty first list is shown
            /// directly; otherwise, for non-'X' accounts, the group is fetched once more under a
            /// fresh cancellation source. Xtream accounts get no second attempt.
            /// </summary>
            internal async Task ApplyEntriesAsync()
            {
                MainPage page = Host.Owner;
                if (Playlist.GetFirstList() != null && Playlist.GetFirstList().Count > 0)
                {
                    page.channelLogoColumn.Visibility = page.GetLogoShown() ? Visibility.Visible : Visibility.Collapsed;
                    // The cast requires GetFirstList to return a List<M3UEntry>; any other IList
                    // type throws InvalidCastException here.
                    page.sourceEntries.ReplaceAll((List<M3UEntry>)Playlist.GetFirstList(), page.listCancellation.Token);
                }
                else
                {
                    // The old source is cancelled first so that work still bound to its token
                    // stops before the second fetch gets its own token.
                    if (page.listCancellation != null && !page.listCancellation.IsCancellationRequested)
                    {
                        page.listCancellation.Cancel();
                        page.listCancellation = null;
                    }
                    page.listCancellation = new CancellationTokenSource();
                    if (page.accountType != 'X')
                    {
                        // Uses the same group-id comparison as LoadAsync to choose between the
                        // all-channels request and the per-genre request.
                        if (Host.GroupId == StringResolver.ResolveString(2108067232))
                        {
                            // Passes StringExtensions.Empty where LoadAsync passes
                            // GetPortalToken(); a successful reply's session token is then stored
                            // through SetPortalToken.
                            Playlist = await ChannelService.LoadAllChannelsAsync(Host.GroupId, page.GetMacAddress(), StringExtensions.Empty, page.listCancellation.Token);
                        }
                        else
                        {
                            Playlist = await ChannelService.LoadGenreChannelsAsync(Host.GroupId, page.GetMacAddress(), StringExtensions.Empty, page.listCancellation.Token);
                        }

                        if (Playlist.GetFirstList() != null && Playlist.GetFirstList().Count > 0)
                        {
                            page.SetPortalToken(Playlist.GetSessionToken());
                            page.channelLogoColumn.Visibility = page.GetLogoShown() ? Visibility.Visible : Visibility.Collapsed;
                            page.sourceEntries.ReplaceAll((List<M3UEntry>)Playlist.GetFirstList(), page.listCancellation.Token);
                        }
                    }
                }

                // Reached whether or not any entries were found, so the loading page is always
                // stopped and popped.
                Host.LoadingPage.IsArcsActive = false;
                page.PopPage();
                // SlidePlaylist is called only while the grid is not visible.
                if (page.PlaylistGrid.Visibility != Visibility.Visible)
                {
                    page.SlidePlaylist();
                }
            }
        }

        /// <summary>
        /// State for one live-channel group load: the loading page to close, the group id to
        /// request, and the owning page.
        /// </summary>
        private sealed class ChannelLoadClosure
        {
            public LoadingPage LoadingPage;

            public string GroupId;

            public MainPage Owner;

            /// <summary>
            /// Cancels the list and logo sources if they are still live but leaves the fields set;
            /// LoadAsync is the code that nulls them afterwards.
            /// </summary>
            internal void OnCancelClick(object sender, RoutedEventArgs e)
            {
                if (Owner.listCancellation != null && !Owner.listCancellation.IsCancellationRequested)
                {
                    Owner.listCancellation.Cancel();
                }
                if (Owner.logoCancellation != null && !Owner.logoCancellation.IsCancellationRequested)
                {
                    Owner.logoCancellation.Cancel();
                }
                UiDispatcher.RunOnUi(ResetLoading);
            }

            internal void ResetLoading()
            {
                LoadingPage.IsArcsActive = false;
                Owner.PopPage();
            }

            /// <summary>
            /// Fetches the group's playlist, awaits the UI-side apply, then releases the list
            /// source and either loads live logos or releases the logo source.
            /// </summary>
            internal async Task LoadAsync()
            {
                CategoryLoader loader = new CategoryLoader();
                loader.Host = this;
                try
                {
                    // Xtream accounts authenticate with host, port, username and password; all
                    // other accounts use the MAC address and the stored portal token.
                    if (Owner.accountType == 'X')
                    {
                        loader.Playlist = await XtreamApi.LoadLivePlaylistAsync(Owner.GetServerHost(), Owner.GetServerPort(), Owner.GetUsername(), Owner.GetPassword(), GroupId, Owner.listCancellation.Token);
                    }
                    else if (GroupId == StringResolver.ResolveString(2108067232))
                    {
                        loader.Playlist = await ChannelService.LoadAllChannelsAsync(GroupId, Owner.GetMacAddress(), Owner.GetPortalToken(), Owner.listCancellation.Token);
                    }
                    else
                    {
                        loader.Playlist = await ChannelService.LoadGenreChannelsAsync(GroupId, Owner.GetMacAddress(), Owner.GetPortalToken(), Owner.listCancellation.Token);
                    }
                }
                catch (Exception)
                {
                    // the server request failed or was cancelled: no list, the loading page's Cancel closes it
                    return;
                }

                // Awaiting the returned Task makes the cleanup below wait until the UI update,
                // including any second fetch, has finished.
                await UiDispatcher.InvokeForResult<Task>(loader.ApplyEntriesAsync, DispatcherPriority.Send);
                // The list source is no longer needed once entries are applied; cancelling and
                // nulling it keeps later cancel clicks from touching it.
                if (Owner.listCancellation != null && !Owner.listCancellation.IsCancellationRequested)
                {
                    Owner.listCancellation.Cancel();
                    Owner.listCancellation = null;
                }

                // When logos are hidden, any pending logo source is cancelled and cleared instead.
                if (Owner.GetLogoShown())
                {
                    await Owner.LoadLogosAsync(ArcKind.Live, Owner.logoCancellation.Token);
                }
                else if (Owner.logoCancellation != null)
                {
                    Owner.logoCancellation.Cancel();
                    Owner.logoCancellation = null;
                }
            }
        }

        /// <summary>
        /// Selected holds the value of the current video track. AddVideoItem runs once per
        /// key/value pair, creating an item only when StringExtensions.Any holds for the key and
        /// checking it when the value equals Selected.
        /// </summary>
        private sealed class VideoTrackState
        {
            public string Selected;

            public MainPage Owner;

            internal void AddVideoItem(KeyValuePair<string, string> pair)
            {
                if (StringExtensions.Any(pair.Key))
                {
                    MenuItem item = new MenuItem { Header = pair.Key };
                    if (Selected == pair.Value) item.IsChecked = true;
                    item.Click += new RoutedEventHandler(Owner.OnVideoTrackClick);
                    Owner.videoMenuItem.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Audio counterpart of VideoTrackState, filling audioMenuItem and wiring
        /// OnAudioTrackClick.
        /// </summary>
        private sealed class AudioTrackState
        {
            public string Selected;

            public MainPage Owner;

            internal void AddLanguageItem(KeyValuePair<string, string> pair)
            {
                if (StringExtensions.Any(pair.Key))
                {
                    MenuItem item = new MenuItem { Header = pair.Key };
                    if (Selected == pair.Value) item.IsChecked = true;
                    item.Click += new RoutedEventHandler(Owner.OnAudioTrackClick);
                    Owner.audioMenuItem.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// State for loading a playlist from Info.Url while ArcsView shows progress.
        /// </summary>
        private sealed class OpenFileState
        {
            public LoadingPage ArcsView;

            public OpenFileInfo Info;

            /// <summary>
            /// Only the list source is cancelled, because opening a file starts no logo load here.
            /// </summary>
            internal void OnCancelClick(object sender, RoutedEventArgs e)
            {
                if (Info.Owner.listCancellation != null && !Info.Owner.listCancellation.IsCancellationRequested)
                {
                    Info.Owner.listCancellation.Cancel();
                }
                UiDispatcher.RunOnUi(ResetLoading);
            }

            internal void ResetLoading()
            {
                ArcsView.IsArcsActive = false;
                Info.Owner.PopPage();
            }

            /// <summary>
            /// A null or empty result skips the apply step, but FinishLoading still runs, so the
            /// loading page closes in every non-throwing case.
            /// </summary>
            internal async Task LoadEntriesAsync()
            {
                ApplyEntriesHandler handler = new ApplyEntriesHandler();
                handler.openFile = this;
                handler.entries = await PlaylistService.LoadFromFileAsync(Info.Url, Info.Owner.listCancellation.Token);
                if (handler.entries != null && handler.entries.Count > 0)
                {
                    await UiDispatcher.PostWithSendPriority(handler.ApplyEntries);
                }
                UiDispatcher.InvokeBlocking(FinishLoading);
            }

            /// <summary>
            /// Completion path; it does the same work as ResetLoading, which the cancel click uses.
            /// </summary>
            internal void FinishLoading()
            {
                ArcsView.IsArcsActive = false;
                Info.Owner.PopPage();
            }
        }

        /// <summary>
        /// SubtitlePath is set by SubtitleLoadState.ProcessSubtitle before this is invoked on the
        /// UI thread.
        /// </summary>
        private sealed class SubtitleApplier
        {
            public string SubtitlePath;

            public SubtitleLoadState Context;

            /// <summary>
            /// The existing subtitle is removed before the new file is added. The notification is a
            /// resolved prefix followed by the safe file name of the clipboard text.
            /// </summary>
            internal void ApplySubtitle()
            {
                MainPage page = Context.Source.parent.clipboard.owner;
                page.mediaPlayer.RemoveSubtitle();
                page.mediaPlayer.AddSubtitle(SubtitlePath);
                page.NotificationMessage = string.Concat(StringResolver.ResolveString(2108067307), StringExtensions.SafeFileName(Context.Source.parent.clipboard.text));
            }
        }

        /// <summary>
        /// Starts the machine synchronously. Whatever happens before the first incomplete await
        /// runs inside this call, and exceptions go through AsyncVoidMethodBuilder.
        /// </summary>
        private void OnMediaTracksChangedAsync(object sender, EventArgs e)
        {
            ReloadStateMachine stateMachine = new ReloadStateMachine { Builder = AsyncVoidMethodBuilder.Create(), Owner = this, Sender = sender, Args = e, State = -1 };
            stateMachine.Builder.Start(ref stateMachine);
        }

        /// <summary>
        /// State -1 means running or not yet started, 0 means suspended on the LoadTrackMenus post,
        /// and -2 means finished.
        /// </summary>
        private sealed class ReloadStateMachine : IAsyncStateMachine
        {
            public int State;

            public AsyncVoidMethodBuilder Builder;

            public object Sender;

            public EventArgs Args;

            public MainPage Owner;

            private TaskAwaiter Awaiter;

            void IAsyncStateMachine.MoveNext()
            {
                try
                {
                    TaskAwaiter awaiter;
                    // On first entry, PostClearTrackMenus is called before LoadTrackMenus is
                    // posted at Send priority.
                    if (State != 0)
                    {
                        Owner.PostClearTrackMenus();
                        awaiter = UiDispatcher.PostWithSendPriority(Owner.LoadTrackMenus).GetAwaiter();
                        // When the post has not completed, the awaiter is stored and the builder
                        // calls MoveNext again with State 0 once it completes.
                        if (!awaiter.IsCompleted)
                        {
                            State = 0;
                            Awaiter = awaiter;
                            ReloadStateMachine machine = this;
                            Builder.AwaitUnsafeOnCompleted(ref awaiter, ref machine);
                            return;
                        }
                    }
                    else
                    {
                        // On resume, the saved awaiter is taken and the field reset before
                        // GetResult, so the machine holds no stale awaiter.
                        awaiter = Awaiter;
                        Awaiter = default(TaskAwaiter);
                        State = -1;
                    }
                    // Rethrows any exception from LoadTrackMenus; the catch below hands it to
                    // SetException.
                    awaiter.GetResult();
                }
                catch (Exception ex)
                {
                    State = -2;
                    Builder.SetException(ex);
                    return;
                }
                State = -2;
                Builder.SetResult();
            }

            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
            {
            }
        }

        /// <summary>
        /// Adds one channel group per element of Items, typed as XtreamCategory for 'X' accounts
        /// and MagGenre otherwise, then enables the group box at Send priority. The default token
        /// means the loop cannot be cancelled.
        /// </summary>
        private sealed class ChannelLoader
        {
            public IList Items;

            public MainPage Owner;

            internal void Run()
            {
                if (Owner.accountType == 'X')
                {
                    Items.ForEachEnumerable<XtreamCategory>(Owner.AddXtreamChannelGroup, default(CancellationToken));
                }
                else
                {
                    Items.ForEachEnumerable<MagGenre>(Owner.AddMagChannelGroup, default(CancellationToken));
                }
                UiDispatcher.InvokeWithPriority(Owner.EnableChannelGroupBox, DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// VOD counterpart of ChannelLoader, reading MagCategory instead of MagGenre for non-'X'
        /// accounts.
        /// </summary>
        private sealed class ItemsHolder
        {
            public IList Items;

            public MainPage Owner;

            internal void Run()
            {
                if (Owner.accountType == 'X')
                {
                    Items.ForEachEnumerable<XtreamCategory>(Owner.AddXtreamVodGroup, default(CancellationToken));
                }
                else
                {
                    Items.ForEachEnumerable<MagCategory>(Owner.AddMagVodGroup, default(CancellationToken));
                }
                UiDispatcher.InvokeWithPriority(Owner.EnableVodGroupBox, DispatcherPriority.Send);
            }
        }

        private sealed class ComboItemMatcher
        {
            public string Expected;

            /// <summary>
            /// Returns false for a null item. Content is cast to string, so an item whose Content
            /// is some other object type throws InvalidCastException.
            /// </summary>
            internal bool MatchesItem(ComboBoxItem item) => item != null && StringExtensions.EqualsFast((string)item.Content, Expected);
        }

        private sealed class FileDropHandler
        {
            public string Extension;

            /// <summary>
            /// Uses string ==, an exact ordinal comparison: with Extension ".srt", the value ".SRT"
            /// does not match.
            /// </summary>
            internal bool Matches(string value) => value == Extension;
        }

        /// <summary>
        /// VOD counterpart of ChannelLoadClosure, with the same cancel and reset behaviour.
        /// </summary>
        private sealed class StopHandler
        {
            public LoadingPage ArcsView;

            public string GroupId;

            public MainPage Owner;

            internal void OnCancelClick(object sender, RoutedEventArgs e)
            {
                if (Owner.listCancellation != null && !Owner.listCancellation.IsCancellationRequested)
                {
                    Owner.listCancellation.Cancel();
                }
                if (Owner.logoCancellation != null && !Owner.logoCancellation.IsCancellationRequested)
                {
                    Owner.logoCancellation.Cancel();
                }
                UiDispatcher.RunOnUi(ResetLoading);
            }

            internal void ResetLoading()
            {
                ArcsView.IsArcsActive = false;
                Owner.PopPage();
            }

            /// <summary>
            /// Unlike the live loader, this has no catch and no all-group branch, so a failed
            /// request faults the returned Task before the UI step runs.
            /// </summary>
            internal async Task LoadAsync()
            {
                ReloadEntriesHandler handler = new ReloadEntriesHandler();
                handler.host = this;
                if (Owner.accountType == 'X')
                {
                    handler.request = await XtreamApi.LoadVodPlaylistAsync(Owner.GetServerHost(), Owner.GetServerPort(), Owner.GetUsername(), Owner.GetPassword(), GroupId, Owner.listCancellation.Token);
                }
                else
                {
                    handler.request = await ChannelService.LoadVodCategoryAsync(GroupId, Owner.GetMacAddress(), Owner.GetPortalToken(), Owner.listCancellation.Token);
                }

                // Waits for the UI-thread ReloadEntries to finish before releasing the list
                // source.
                await UiDispatcher.InvokeForResult<Task>(handler.ReloadEntries, DispatcherPriority.Send);
                if (Owner.listCancellation != null && !Owner.listCancellation.IsCancellationRequested)
                {
                    Owner.listCancellation.Cancel();
                    Owner.listCancellation = null;
                }

                if (Owner.GetLogoShown())
                {
                    // Logos are loaded with ArcKind.Vod here, where the live loader uses
                    // ArcKind.Live.
                    await Owner.LoadLogosAsync(ArcKind.Vod, Owner.logoCancellation.Token);
                }
                else if (Owner.logoCancellation != null)
                {
                    Owner.logoCancellation.Cancel();
                    Owner.logoCancellation = null;
                }
            }
        }

        private sealed class SubtitleTrackState
        {
            public string Selected;

            public MainPage Owner;

            internal void AddTrackItem(KeyValuePair<string, string> pair)
            {
                if (StringExtensions.Any(pair.Key))
                {
                    MenuItem item = new MenuItem { Header = pair.Key };
                    if (Selected == pair.Value) item.IsChecked = true;
                    item.Click += new RoutedEventHandler(Owner.OnSubtitleTrackClick);
                    Owner.subtitlesMenuItem.Items.Add(item);
                }
            }
        }

        private sealed class OpenFileInfo
        {
            public string Url;

            public string Extension;

            public MainPage Owner;

            /// <summary>
            /// Same exact, case-sensitive comparison as FileDropHandler.Matches.
            /// </summary>
            internal bool Matches(string value) => value == Extension;
        }

        /// <summary>
        /// Reaches the clipboard text, its kind and the owner page through Source.parent.
        /// </summary>
        private sealed class SubtitleLoadState
        {
            public LoadingPage ArcsView;

            public ClipboardOpenState Source;

            internal void ProcessSubtitle()
            {
                // With separatorIndex 1, the clipboard text itself is used as a local path.
                // Otherwise it is treated as something to download, and the downloaded content
                // becomes the subtitle text.
                string text = Source.parent.clipboard.separatorIndex == 1 ? Source.parent.clipboard.text : UpdateChecker.DownloadText(Source.parent.clipboard.text);
                if (StringExtensions.Any(text))
                {
                    SubtitleApplier applier = new SubtitleApplier();
                    applier.Context = this;
                    applier.SubtitlePath = null;
                    if (Source.parent.clipboard.separatorIndex != 1)
                    {
                        // Downloaded text is written into the application base directory under a
                        // resolved name plus the source extension, replacing any earlier file of
                        // that name.
                        applier.SubtitlePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, StringResolver.ResolveString(2108067322) + Source.parent.extension);
                        File.WriteAllText(applier.SubtitlePath, text);
                    }
                    else if (File.Exists(text))
                    {
                        applier.SubtitlePath = text;
                    }

                    if (StringExtensions.Any(applier.SubtitlePath))
                    {
                        UiDispatcher.InvokeBlocking(applier.ApplySubtitle);
                    }
                }
                // Runs on every path that does not throw, so the loading view is stopped and
                // popped even when no subtitle was applied.
                UiDispatcher.InvokeBlocking(FinishProcessing);
            }

            internal void FinishProcessing()
            {
                ArcsView.IsArcsActive = false;
                Source.parent.clipboard.owner.PopPage();
            }
        }

        private sealed partial class KeyDownState : IAsyncStateMachine
        {
            /// <summary>
            /// State and Builder follow the same convention as ReloadStateMachine, and Sender, Args
            /// and Owner come from the key event.
            /// </summary>
            public int State;

            public AsyncVoidMethodBuilder Builder;

            public object Sender;

            public KeyEventArgs Args;

            public MainPage Owner;

            private bool IsControlDown;

            private long ExpiryTimestamp;

            private ErrorMessageFormatter Formatter;

            /// <summary>
            /// Holds the pending TaskAwaiter&lt;MagUserInfo&gt; between MoveNext calls while the
            /// user-info task is outstanding.
            /// </summary>
            private TaskAwaiter<MagUserInfo> Awaiter;
        }
    }
}
