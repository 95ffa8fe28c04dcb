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

        private async void PlayEntryAsync(M3UEntry me)
        {
            if (GetOpeningEntry()) return;
            SetOpeningEntry(true);
            downloadSubtitlesMenuItem.IsEnabled = false;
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
            SetRepeatMode(RepeatMode.Off);
            SetCurrentEntry(null);
            mediaPlayer.LoopTimeOut = 50;
            HandleStopRecording(null, new RoutedEventArgs());
            progressTimer.Stop();
            if (mediaPlayer.IsPlaying)
            {
                mediaPlayer.Stop();
                UnloadMedia();
                await Task.Delay(500);
            }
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
                if (me == null || !me.Url.Any())
                    return;
                SetCurrentEntry(me);

                if (streamCancellation != null)
                {
                    streamCancellation.Dispose();
                    streamCancellation = null;
                }
                streamCancellation = new CancellationTokenSource();
                PlayEntry epgEntry = null;
                string lnk = null;
                if (string.IsNullOrEmpty(GetMacAddress()) || System.IO.File.Exists(me.Url))
                {
                    if (accountType == 'X' && !me.Url.IsHttp() && !System.IO.File.Exists(me.Url))
                    {
                        lnk = XtreamApi.BuildStreamUrl(GetServerHost(), GetServerPort(), GetUsername(), GetPassword(), me.Url, me.UrlType, me.StreamType, me.UrlType == ArcKind.Live ? StringResolver.ResolveString(2108093048) : me.Id, StringResolver.ResolveString(2108093043));
                    }
                    else
                    {
                        lnk = me.Url.SafeTrim();
                    }
                }
                else if (me.UrlType == ArcKind.Live)
                {
                    if (GetPortalToken() == null)
                        SetPortalToken(string.Empty);
                    var selectHttpStreamTmpVisible = me.UseHttpTmpLink != 0;
                    if (!selectHttpStreamTmpVisible)
                        selectHttpStreamTmpVisible = me.Url.IndexOfAnyArray(new[] { StringResolver.ResolveString(2108093060), StringResolver.ResolveString(2108093076), StringResolver.ResolveString(2108093092) }, StringComparison.CurrentCulture) != -1;
                    if (selectHttpStreamTmpVisible)
                    {
                        epgEntry = await ChannelService.GetPlayEntryAsync(ArcKind.Live, GetMacAddress(), me.Url, me.Id, GetPortalToken(), streamCancellation.Token);
                        if (epgEntry != null)
                        {
                            lnk = epgEntry.Link;
                            SetPortalToken(epgEntry.Token);
                        }
                        else
                        {
                            if (streamCancellation != null)
                            {
                                streamCancellation.Dispose();
                                streamCancellation = null;
                            }
                            streamCancellation = new CancellationTokenSource();
                            epgEntry = await ChannelService.GetPlayEntryAsync(ArcKind.Live, GetMacAddress(), me.Url, me.Id, null, streamCancellation.Token);
                            if (epgEntry != null)
                            {
                                lnk = epgEntry.Link;
                                SetPortalToken(epgEntry.Token);
                            }
                            else
                                lnk = StripLeadingToken(me.Url);
                        }
                    }
                    else
                        lnk = StripLeadingToken(me.Url);
                }
                else if (me.UrlType == ArcKind.Vod && !me.Url.IsHttp())
                {
                    epgEntry = await ChannelService.GetPlayEntryAsync(ArcKind.Vod, GetMacAddress(), me.Url, me.Id, GetPortalToken(), streamCancellation.Token);
                    if (epgEntry != null)
                    {
                        lnk = epgEntry.Link;
                        SetPortalToken(epgEntry.Token);
                    }
                    else
                    {
                        epgEntry = await ChannelService.GetPlayEntryAsync(ArcKind.Vod, GetMacAddress(), me.Url, me.Id, null, streamCancellation.Token);
                        if (epgEntry != null)
                        {
                            lnk = epgEntry.Link;
                            SetPortalToken(epgEntry.Token);
                        }
                    }
                }
                else
                    lnk = StripLeadingToken(me.Url);


                currentEpg = null;
                EpgListItems?.Clear();
                if (!lnk.IsNullOrEmpty())
                {
                    string hf = MainWindow2.Settings.Instance.HeaderFields.SafeTrim(',', ' ');
                    if (hf.Any())
                        mediaPlayer.HeaderFields = hf;
                    string r = MainWindow2.Settings.Instance.Referrer.SafeTrim();
                    if (r.Any())
                        mediaPlayer.Referrer = r;
                    string ua = MainWindow2.Settings.Instance.PlayerUserAgent.SafeTrim();
                    if (ua.IsNullOrEmpty())
                    {
                        ua = StringResolver.ResolveString(2108093113);
                        MainWindow2.Settings.Instance.PlayerUserAgent = ua;
                    }
                    mediaPlayer.SetUserAgent(ua);
                    mediaPlayer.NetworkTimeout = (long)MainWindow2.Settings.Instance.NetworkTimeout;
                    mediaPlayer.Volume = (int)VolumePlayer;
                    mediaPlayer.Contrast = (long)ContrastSlider.Value;
                    mediaPlayer.Brightness = (long)BrightnessSlider.Value;
                    mediaPlayer.Saturation = (long)SaturationSlider.Value;
                    mediaPlayer.Hue = (long)HueSlider.Value;
                    switch (MainWindow2.Settings.Instance.RepeatMode)
                    {
                        case 0:
                            SetRepeatMode(RepeatMode.Off);
                            RepeatIcon.Data = (Geometry)FindResource(StringResolver.ResolveString(2108093127));
                            break;
                        case 1:
                            SetRepeatMode(RepeatMode.All);
                            RepeatIcon.Data = (Geometry)FindResource(StringResolver.ResolveString(2108093164));
                            break;
                        default:
                            SetRepeatMode(RepeatMode.One);
                            RepeatIcon.Data = (Geometry)FindResource(StringResolver.ResolveString(2108093173));
                            break;
                    }
                    mediaPlayer.Load(lnk, me.Title, true);
                    mediaPlayer.Resume();
                    mediaPlayer.SetAspectRatio(StringResolver.ResolveString(2108093186));
                    if (GetLogoShown())
                    {
                        logoImage.Visibility = Visibility.Visible;
                        logoImage.Source = await ImageExtensions.LoadImageAsync(me.LogoUrl, streamCancellation.Token);
                        epgNotificationPanel.ChannelLogo.Source = logoImage.Source;
                        epgNotificationPanel.ChannelLogo.Visibility = Visibility.Visible;
                        epgGuidePanel.ChannelLogo.Source = logoImage.Source;
                        epgGuidePanel.ChannelLogo.Visibility = Visibility.Visible;
                    }
                    titleBlock.Text = me.Title;
                    NotificationMessage = StringResolver.ResolveString(2108093200) + me.Title;
                    MediaLoadedVisibility = Visibility.Visible;
                    if (me.UrlType == ArcKind.Live)
                    {
                        if (epgEntry?.Epg != null && epgEntry.Epg.Count > 0)
                        {
                            var ct = libmpv.Extensions.StringExtensions.CurrentUnixTimestamp();
                            currentEpg = epgEntry.EpgFirstOrDefault((MagEpgItem e) => e.start_timestamp <= ct && e.stop_timestamp > ct);
                            if (currentEpg == null)
                                currentEpg = epgEntry.Epg[0];
                            EpgListItems = new ObservableCollection<MagEpgItem>(epgEntry.Epg);
                        }
                        else if (accountType == 'X')
                        {
                            var ln = await XtreamApi.GetEpgListingsAsync(GetServerHost(), GetServerPort(), GetUsername(), GetPassword(), me.Id, streamCancellation.Token);
                            if (ln != null)
                            {
                                EpgListItems = new ObservableCollection<MagEpgItem>();
                                ln.ForEachEnumerable(OnEpgListingLoaded, streamCancellation.Token);
                                if (EpgListItems != null && EpgListItems.Count > 0)
                                    currentEpg = EpgListItems[0];
                            }
                        }
                    }
                    else if (me.Id.Any())
                    {
                        currentEpg = new MagEpgItem() { name = me.Title, descr = me.Description };
                        EpgListItems = new ObservableCollection<MagEpgItem>(new[] { currentEpg });
                    }
                }

                if (streamCancellation != null)
                {
                    streamCancellation.Dispose();
                    streamCancellation = null;
                }
                epgEntry = null;
                lnk = null;
            }
            catch (Exception ex)
            {
                mediaPlayer.Stop();
                string sv = ex.Message.SafeTrim();
                MainWindow2.Log.WriteLog(StringResolver.ResolveString(2108093217) + sv);
                if (sv.Length > 70)
                {
                    string oData = sv.UnsafeSubstring(0, 70);
                    var io = oData.LastIndexOf(' ');
                    if (io != -1)
                        sv = sv.UnsafeSubstring(0, io) + StringResolver.ResolveString(2108066772) + sv.UnsafeSubstring(io + 1, sv.Length - (io + 1));
                }
                NotificationMessage = sv;
            }
            finally
            {
                SetOpeningEntry(false);
            }
        }


        private async void PostClearTrackMenus()
        {
            await UiDispatcher.PostWithSendPriority(new Action(ClearTrackMenus));
        }


        private async Task LoadLogosAsync(ArcKind kind, CancellationToken cp)
        {
            switch (kind)
            {
                case ArcKind.Live:
                    await LoadChannelLogosAsync(cp);
                    break;
                case ArcKind.Vod:
                    await LoadVodLogosAsync(cp);
                    break;
                default:
                    await LoadSeriesLogosAsync(cp);
                    break;
            }
        }

        private Func<M3UEntry, Task> CreateLogoLoader()
        {
            CancellationToken token = logoCancellation.Token;
            return async (M3UEntry entry) => entry.Logo = await ImageExtensions.LoadImageAsync(entry.LogoUrl, token);
        }

        private async Task LoadChannelLogosAsync(CancellationToken cp)
        {
            await Task.Run(async () =>
            {
                if (sourceEntries != null && sourceEntries.Count > 0)
                {
                    await sourceEntries.ParallelForEachAsync(CreateLogoLoader(), 4, cp).ConfigureAwait(false);
                }
            });
        }

        private async Task LoadVodLogosAsync(CancellationToken cp)
        {
            await Task.Run(async () =>
            {
                if (vodEntries != null && vodEntries.Count > 0)
                {
                    await vodEntries.ParallelForEachAsync(CreateLogoLoader(), 4, cp).ConfigureAwait(false);
                }
            });
        }

        private async Task LoadSeriesLogosAsync(CancellationToken cp)
        {
            await Task.Run(async () =>
            {
                if (seriesEntries != null && seriesEntries.Count > 0)
                {
                    await seriesEntries.ParallelForEachAsync(CreateLogoLoader(), 4, cp).ConfigureAwait(false);
                }
            });
        }
    }
}
