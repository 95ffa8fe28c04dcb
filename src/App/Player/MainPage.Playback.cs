/*
 * Starts playback of a playlist entry on the page's media player, and loads logo images for the
 * live, VOD and series entry lists. PlayEntryAsync blocks re-entry with the opening flag, hooks
 * player events once, and clears the logos and the current entry. It then resolves a stream URL by
 * one of three routes: the entry's own URL or a local file, a URL built by XtreamApi, or a portal
 * link from ChannelService that is retried without a token. After that it applies network and
 * picture settings, loads the stream and fills the EPG list. streamCancellation is shared by every
 * await in one play attempt and is disposed when the attempt ends normally. LoadLogosAsync chooses
 * the list by kind and runs the loader from CreateLogoLoader over it on the thread pool.
 */
#pragma warning disable IDE1006 // Naming Styles
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member 'Type_or_Member'
#pragma warning disable CA1707 // Identifiers should not contain underscores
#pragma warning disable CS8632 // The annotation for nullable reference types should only be used in code within a '#nullable' annotations context.

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Windows.Media.Animation;

using libmpv.Extensions;

using belreren.M3U;
using belreren.M3U.Models;
using belreren.M3U.Xtream.Entities;

namespace App.Player
{
    public sealed partial class MainPage : Page, System.ComponentModel.INotifyPropertyChanged, System.Windows.Markup.IComponentConnector
    {

        /// <summary>
        /// async void, so exceptions that escape the try block are not observed by any caller; a
        /// call made while another entry is still opening returns at once and is dropped.
        /// </summary>
        private async void PlayEntryAsync(M3UEntry entry)
        {
            if (GetOpeningEntry()) return;
            SetOpeningEntry(true);
            downloadSubtitlesMenuItem.IsEnabled = false;
            // The timer and the player event handlers are set up only on the first call, and the
            // flag stops later calls from adding the same handlers again. The timer ticks every
            // 500 ms at Background priority and starts disabled.
            if (!GetMediaEventsHooked())
            {
                progressTimer = new DispatcherTimer(DispatcherPriority.Background) { Interval = new System.TimeSpan(0, 0, 0, 0, 500), IsEnabled = false };
                progressTimer.Tick += OnProgressTimerTick;
                mediaPlayer.MediaPaused += OnMediaPaused;
                mediaPlayer.MediaResumed += OnMediaResumed;
                mediaPlayer.MediaLoaded += OnMediaLoaded;
                mediaPlayer.MediaError += OnMediaErrorAsync;
                mediaPlayer.MediaFinished += OnMediaFinished;
                mediaPlayer.MediaUnloaded += OnMediaUnloaded;
                mediaPlayer.MediaTracksChanged += OnMediaTracksChangedAsync;
                SetMediaEventsHooked(true);
            }
            logoImage.Visibility = Visibility.Hidden;
            epgNotificationPanel.ChannelLogo.Visibility = Visibility.Hidden;
            logoImage.Source = null;
            epgNotificationPanel.ChannelLogo.Source = null;
            epgGuidePanel.ChannelLogo.Source = null;
            epgGuidePanel.ChannelLogo.Visibility = Visibility.Hidden;
            // Resets the repeat mode and the current entry before anything is loaded, so an early
            // return below leaves no current entry.
            SetRepeatMode(RepeatMode.None);
            SetCurrentEntry(null);
            mediaPlayer.LoopTimeOut = 50;
            // Stops any recording that is running, passing a null sender.
            HandleStopRecording(null, new RoutedEventArgs());
            progressTimer.Stop();
            // Only a player that is playing is stopped and unloaded; the half-second delay runs
            // before the property writes below.
            if (mediaPlayer.IsPlaying)
            {
                mediaPlayer.Stop();
                UnloadMedia();
                await Task.Delay(500);
            }
            // Failures while setting these two player properties are swallowed, so playback still
            // goes ahead.
            try
            {
                mediaPlayer.Api.SetPropertyString(StringResolver.ResolveString(2108093019), StringResolver.ResolveString(2108093037));
                mediaPlayer.Api.SetPropertyString(StringResolver.ResolveString(2108093030), StringResolver.ResolveString(2108093037));
            }
            catch
            {

            }
            mediaPlayer.LoopTimeOut = 100;
            try
            {
                // A null entry or an empty URL ends the attempt here; the finally block still
                // clears the opening flag.
                if (entry == null || !entry.Url.Any())
                    return;
                SetCurrentEntry(entry);

                // Replaces any token source left from an earlier attempt, so the awaits below can
                // be cancelled on their own.
                if (streamCancellation != null)
                {
                    streamCancellation.Dispose();
                    streamCancellation = null;
                }
                streamCancellation = new CancellationTokenSource();
                PlayEntry playEntry = null;
                string streamUrl = null;
                // With no MAC address, or a URL that names an existing file, the URL is used
                // directly. For account type 'X' with a non-HTTP, non-file URL, XtreamApi builds a
                // stream URL from the server credentials instead.
                if (string.IsNullOrEmpty(GetMacAddress()) || System.IO.File.Exists(entry.Url))
                {
                    if (accountType == 'X' && !entry.Url.IsHttp() && !System.IO.File.Exists(entry.Url))
                    {
                        streamUrl = XtreamApi.BuildStreamUrl(GetServerHost(), GetServerPort(), GetUsername(), GetPassword(), entry.Url, entry.UrlType, entry.StreamType, entry.UrlType == ArcKind.Live ? StringResolver.ResolveString(2108093048) : entry.Id, StringResolver.ResolveString(2108093043));
                    }
                    else
                    {
                        streamUrl = entry.Url.SafeTrim();
                    }
                }
                else if (entry.UrlType == ArcKind.Live)
                {
                    if (GetPortalToken() == null)
                        SetPortalToken(string.Empty);
                    // A temporary link is requested when the entry flags it, or when the URL
                    // contains any of three markers.
                    var useTemporaryLink = entry.UseHttpTmpLink != 0;
                    if (!useTemporaryLink)
                        useTemporaryLink = entry.Url.IndexOfAnyArray(new[] { StringResolver.ResolveString(2108093060), StringResolver.ResolveString(2108093076), StringResolver.ResolveString(2108093092) }, StringComparison.CurrentCulture) != -1;
                    if (useTemporaryLink)
                    {
                        playEntry = await ChannelService.GetPlayEntryAsync(ArcKind.Live, GetMacAddress(), entry.Url, entry.Id, GetPortalToken(), streamCancellation.Token);
                        if (playEntry != null)
                        {
                            streamUrl = playEntry.Link;
                            SetPortalToken(playEntry.Token);
                        }
                        else
                        {
                            if (streamCancellation != null)
                            {
                                streamCancellation.Dispose();
                                streamCancellation = null;
                            }
                            streamCancellation = new CancellationTokenSource();
                            playEntry = await ChannelService.GetPlayEntryAsync(ArcKind.Live, GetMacAddress(), entry.Url, entry.Id, null, streamCancellation.Token);
                            if (playEntry != null)
                            {
                                streamUrl = playEntry.Link;
                                SetPortalToken(playEntry.Token);
                            }
                            else
                                streamUrl = StripLeadingToken(entry.Url);
                        }
                    }
                    else
                        streamUrl = StripLeadingToken(entry.Url);
                }
                else if (entry.UrlType == ArcKind.Vod && !entry.Url.IsHttp())
                {
                    playEntry = await ChannelService.GetPlayEntryAsync(ArcKind.Vod, GetMacAddress(), entry.Url, entry.Id, GetPortalToken(), streamCancellation.Token);
                    if (playEntry != null)
                    {
                        streamUrl = playEntry.Link;
                        SetPortalToken(playEntry.Token);
                    }
                    else
                    {
                        playEntry = await ChannelService.GetPlayEntryAsync(ArcKind.Vod, GetMacAddress(), entry.Url, entry.Id, null, streamCancellation.Token);
                        if (playEntry != null)
                        {
                            streamUrl = playEntry.Link;
                            SetPortalToken(playEntry.Token);
                        }
                    }
                }
                else
                    streamUrl = StripLeadingToken(entry.Url);


                // The EPG is cleared even when no stream URL was found.
                currentEpg = null;
                EpgListItems?.Clear();
                if (!streamUrl.IsNullOrEmpty())
                {
                    // Header fields, referrer and user agent are trimmed first. Header fields and
                    // referrer are assigned only when non-empty, so an empty setting keeps
                    // whatever the player already had.
                    string headerFields = MainWindow2.Settings.Instance.HeaderFields.SafeTrim(',', ' ');
                    if (headerFields.Any())
                        mediaPlayer.HeaderFields = headerFields;
                    string referrer = MainWindow2.Settings.Instance.Referrer.SafeTrim();
                    if (referrer.Any())
                        mediaPlayer.Referrer = referrer;
                    string userAgent = MainWindow2.Settings.Instance.PlayerUserAgent.SafeTrim();
                    // An empty user agent gets a default, which is also written back to the
                    // settings.
                    if (userAgent.IsNullOrEmpty())
                    {
                        userAgent = StringResolver.ResolveString(2108093113);
                        MainWindow2.Settings.Instance.PlayerUserAgent = userAgent;
                    }
                    mediaPlayer.SetUserAgent(userAgent);
                    mediaPlayer.NetworkTimeout = MainWindow2.Settings.Instance.NetworkTimeout;
                    mediaPlayer.Volume = (int)VolumePlayer;
                    mediaPlayer.Contrast = (long)ContrastSlider.Value;
                    mediaPlayer.Brightness = (long)BrightnessSlider.Value;
                    mediaPlayer.Saturation = (long)SaturationSlider.Value;
                    mediaPlayer.Hue = (long)HueSlider.Value;
                    // The stored setting is an int: None and All map to themselves, and any other
                    // value selects One.
                    switch (MainWindow2.Settings.Instance.RepeatMode)
                    {
                        case (int)RepeatMode.None:
                            SetRepeatMode(RepeatMode.None);
                            RepeatIcon.Data = (Geometry)FindResource(StringResolver.ResolveString(2108093127));
                            break;
                        case (int)RepeatMode.All:
                            SetRepeatMode(RepeatMode.All);
                            RepeatIcon.Data = (Geometry)FindResource(StringResolver.ResolveString(2108093164));
                            break;
                        default:
                            SetRepeatMode(RepeatMode.One);
                            RepeatIcon.Data = (Geometry)FindResource(StringResolver.ResolveString(2108093173));
                            break;
                    }
                    // The entry title is passed to Load, and Resume follows so the stream starts
                    // playing.
                    mediaPlayer.Load(streamUrl, entry.Title, true);
                    mediaPlayer.Resume();
                    mediaPlayer.SetAspectRatio(StringResolver.ResolveString(2108093186));
                    // The logo fetch is awaited with the stream token, and the one image is then
                    // shared by the notification and guide panels.
                    if (GetLogoShown())
                    {
                        logoImage.Visibility = Visibility.Visible;
                        logoImage.Source = await ImageExtensions.LoadImageAsync(entry.LogoUrl, streamCancellation.Token);
                        epgNotificationPanel.ChannelLogo.Source = logoImage.Source;
                        epgNotificationPanel.ChannelLogo.Visibility = Visibility.Visible;
                        epgGuidePanel.ChannelLogo.Source = logoImage.Source;
                        epgGuidePanel.ChannelLogo.Visibility = Visibility.Visible;
                    }
                    titleBlock.Text = entry.Title;
                    NotificationMessage = StringResolver.ResolveString(2108093200) + entry.Title;
                    MediaLoadedVisibility = Visibility.Visible;
                    if (entry.UrlType == ArcKind.Live)
                    {
                        // Picks the programme running now, where start <= now < stop. For example,
                        // with now = 1000, an item from 900 to 1100 is chosen. If no item matches,
                        // the first item is used.
                        if (playEntry?.Epg != null && playEntry.Epg.Count > 0)
                        {
                            var now = libmpv.Extensions.StringExtensions.CurrentUnixTimestamp();
                            currentEpg = playEntry.EpgFirstOrDefault(item => item.start_timestamp <= now && item.stop_timestamp > now);
                            if (currentEpg == null)
                                currentEpg = playEntry.Epg[0];
                            EpgListItems = new ObservableCollection<MagEpgItem>(playEntry.Epg);
                        }
                        else if (accountType == 'X')
                        {
                            var listings = await XtreamApi.GetEpgListingsAsync(GetServerHost(), GetServerPort(), GetUsername(), GetPassword(), entry.Id, streamCancellation.Token);
                            if (listings != null)
                            {
                                EpgListItems = new ObservableCollection<MagEpgItem>();
                                listings.ForEachEnumerable(OnEpgListingLoaded, streamCancellation.Token);
                                if (EpgListItems != null && EpgListItems.Count > 0)
                                    currentEpg = EpgListItems[0];
                            }
                        }
                    }
                    else if (entry.Id.Any())
                    {
                        currentEpg = new MagEpgItem() { name = entry.Title, descr = entry.Description };
                        EpgListItems = new ObservableCollection<MagEpgItem>(new[] { currentEpg });
                    }
                }

                // The token source is disposed only on this normal path; the catch block leaves it
                // in place.
                if (streamCancellation != null)
                {
                    streamCancellation.Dispose();
                    streamCancellation = null;
                }
            }
            catch (Exception ex)
            {
                // Any failure stops the player, logs the trimmed message and shows it as the
                // notification.
                mediaPlayer.Stop();
                string message = ex.Message.SafeTrim();
                MainWindow2.Log.WriteLog(StringResolver.ResolveString(2108093217) + message);
                // A message longer than 70 characters is split at the last space within its first
                // 70 characters, and that space is replaced with a separator. For example, a
                // 90-character message with that space at index 62 becomes characters 0–61, then
                // the separator, then characters 63–89. A message with no such space is left
                // whole.
                if (message.Length > 70)
                {
                    var breakIndex = message.UnsafeSubstring(0, 70).LastIndexOf(' ');
                    if (breakIndex != -1)
                        message = message.UnsafeSubstring(0, breakIndex) + StringResolver.ResolveString(2108066772) + message.UnsafeSubstring(breakIndex + 1, message.Length - (breakIndex + 1));
                }
                NotificationMessage = message;
            }
            finally
            {
                // Runs on every path, including the early return, so the next call is never
                // blocked.
                SetOpeningEntry(false);
            }
        }


        /// <summary>
        /// async void wrapper that queues ClearTrackMenus through UiDispatcher at send priority
        /// without the caller waiting.
        /// </summary>
        private async void PostClearTrackMenus()
        {
            await UiDispatcher.PostWithSendPriority(ClearTrackMenus);
        }


        /// <summary>
        /// Live and Vod have their own lists; every other kind loads the series list.
        /// </summary>
        private async Task LoadLogosAsync(ArcKind kind, CancellationToken cancellationToken)
        {
            switch (kind)
            {
                case ArcKind.Live:
                    await LoadChannelLogosAsync(cancellationToken);
                    break;
                case ArcKind.Vod:
                    await LoadVodLogosAsync(cancellationToken);
                    break;
                default:
                    await LoadSeriesLogosAsync(cancellationToken);
                    break;
            }
        }

        /// <summary>
        /// The logoCancellation token is captured when the loader is created, so replacing
        /// logoCancellation later does not affect a loader already built. Each entry's Logo is set
        /// to the loaded image.
        /// </summary>
        private Func<M3UEntry, Task> CreateLogoLoader()
        {
            CancellationToken token = logoCancellation.Token;
            return async (M3UEntry entry) => entry.Logo = await ImageExtensions.LoadImageAsync(entry.LogoUrl, token);
        }

        /// <summary>
        /// Runs on the thread pool, and an empty or null list does nothing. The loop uses the
        /// caller's token with an argument of 4, while each image load uses the captured logo
        /// token.
        /// </summary>
        private async Task LoadChannelLogosAsync(CancellationToken cancellationToken)
        {
            await Task.Run(async () =>
            {
                if (sourceEntries != null && sourceEntries.Count > 0)
                {
                    await sourceEntries.ParallelForEachAsync(CreateLogoLoader(), 4, cancellationToken).ConfigureAwait(false);
                }
            });
        }

        /// <summary>
        /// Same pattern as the channel loader, applied to vodEntries.
        /// </summary>
        private async Task LoadVodLogosAsync(CancellationToken cancellationToken)
        {
            await Task.Run(async () =>
            {
                if (vodEntries != null && vodEntries.Count > 0)
                {
                    await vodEntries.ParallelForEachAsync(CreateLogoLoader(), 4, cancellationToken).ConfigureAwait(false);
                }
            });
        }

        /// <summary>
        /// Same pattern again, applied to seriesEntries; this is also the branch LoadLogosAsync
        /// takes for any kind other than Live or Vod.
        /// </summary>
        private async Task LoadSeriesLogosAsync(CancellationToken cancellationToken)
        {
            await Task.Run(async () =>
            {
                if (seriesEntries != null && seriesEntries.Count > 0)
                {
                    await seriesEntries.ParallelForEachAsync(CreateLogoLoader(), 4, cancellationToken).ConfigureAwait(false);
                }
            });
        }
    }
}
