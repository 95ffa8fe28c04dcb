using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using App.Player;
using libmpv.Extensions;
using libmpv.Json;
using belreren.M3U.Models;
using belreren.M3U.Xtream.Entities;

/// <summary>
/// Xtream API lib
/// </summary>
public sealed partial class XtreamApi
{
    #region playlist constructors

    /// <summary>
    /// Load the account, categories and series of an xtream server
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="categoryId">Category id</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Server playlist</returns>
    public static async Task<PlaylistRequest> LoadXtreamPlaylistAsync(
        string host,
        string username,
        string password,
        string categoryId,
        CancellationToken token)
    {
        if (host.IsNullOrEmpty())
        {
            return new PlaylistRequest(null, null, null, null, '0', null, null, null, null); // 错误但返回非空对象
        }

        return await Task.Run(async () =>
        {
            var portal = await GetAuthenticatedPlayerApiAsync(host, username, password, categoryId, token);

            if (portal?.server_info is null)
            {
                return new PlaylistRequest(null, null, null, null, '0', null, null, null, null);
            }

            var userInfo = new MagUserInfo
            {
                status = portal.user_info.status,
                active_cons = portal.user_info.active_cons,
                max_connections = portal.user_info.max_connections,
                exp_date = portal.user_info.exp_date,
                username = portal.user_info.username,
                password = portal.user_info.password
            };

            var vod = await GetVodCategoriesAsync(host, username, password, categoryId, token);
            var live = await GetLiveCategoriesAsync(host, username, password, categoryId, token);
            var series = await GetSeriesAsync(host, username, password, categoryId, token);

            return new PlaylistRequest(null, live, vod, series, 'X', null,
                portal.server_info.url, portal.server_info.port, userInfo);
        }, token).ConfigureAwait(false);
    }

    /// <summary>
    /// Load the live playlist
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="categoryId">Category id</param>
    /// <param name="streamId">Selected category</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Live playlist</returns>
    public static async Task<PlaylistRequest> LoadLivePlaylistAsync(
        string host,
        string username,
        string password,
        string categoryId,
        string streamId,
        CancellationToken token)
    {
        if (host.IsNullOrEmpty())
        {
            return new PlaylistRequest(null, null, null, null, '0', null, null, null, null); // 错误但返回非空对象
        }

        return await Task.Run(async () =>
        {
            List<M3UEntry> entries = null;
            List<XtreamChannels> channels;

            if (streamId.Any())
            {
                channels = await GetLiveStreamsByCategoryAsync(host, username, password, categoryId, streamId, token);
            }
            else
            {
                channels = await GetLiveStreamsAsync(host, username, password, categoryId, token);
            }

            if (channels != null && channels.Count > 0)
            {
                var logoSize = MainWindow2.Settings.Instance.LogoSize;
                entries = new List<M3UEntry>(channels.Count);
                AsyncEnumerableExtensions.ForEachEnumerable(channels,
                    (channel, index) => entries.Add(CreateLiveEntry(channel, index, logoSize)), 1, token);
            }

            return new PlaylistRequest(null, entries, null, null, 'L', null, null, null, null);
        }, token).ConfigureAwait(false);
    }

    /// <summary>
    /// Load the VOD playlist
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="categoryId">Category id</param>
    /// <param name="streamId">Selected category</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>VOD playlist</returns>
    public static async Task<PlaylistRequest> LoadVodPlaylistAsync(
        string host,
        string username,
        string password,
        string categoryId,
        string streamId,
        CancellationToken token)
    {
        if (host.IsNullOrEmpty())
        {
            return new PlaylistRequest(null, null, null, null, '0', null, null, null, null); // 错误但返回非空对象
        }

        return await Task.Run(async () =>
        {
            List<M3UEntry> entries = null;
            List<XtreamChannels> channels;

            if (streamId.Any())
            {
                channels = await GetVodStreamsByCategoryAsync(host, username, password, categoryId, streamId, token);
            }
            else
            {
                channels = await GetVodStreamsAsync(host, username, password, categoryId, token);
            }

            if (channels != null && channels.Count > 0)
            {
                var logoSize = MainWindow2.Settings.Instance.LogoSize;
                entries = new List<M3UEntry>(channels.Count);
                AsyncEnumerableExtensions.ForEachEnumerable(channels,
                    (channel, index) => entries.Add(new M3UEntry(index, channel.name, channel.stream_id.ToString(),
                        channel.stream_icon, logoSize, channel.container_extension, channel.MediaType, null, 0,
                        ArcKind.Vod)), 1, token);
            }

            return new PlaylistRequest(null, entries, null, null, 'V', null, null, null, null);
        }, token).ConfigureAwait(false);
    }

    /// <summary>
    /// Load the episodes of a series
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="categoryId">Category id</param>
    /// <param name="streamId">Series id</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Series playlist</returns>
    public static async Task<PlaylistRequest> LoadSeriesPlaylistAsync(
        string host,
        string username,
        string password,
        string categoryId,
        string streamId,
        CancellationToken token)
    {
        if (host.IsNullOrEmpty() || streamId.IsNullOrEmpty())
        {
            return new PlaylistRequest(null, null, null, null, '0', null, null, null, null); // 错误但返回非空对象
        }

        return await Task.Run(async () =>
        {
            List<M3UEntry> entries = null;
            var seriesInfo = await GetSeriesInfoAsync(host, username, password, categoryId, streamId, token);

            if (seriesInfo?.episodes != null && seriesInfo.episodes.Count > 0)
            {
                var counter = 1;
                var logoSize = MainWindow2.Settings.Instance.LogoSize;
                entries = new List<M3UEntry>(seriesInfo.episodes.Count);
                AsyncEnumerableExtensions.ForEachEnumerable(seriesInfo.episodes,
                    season => AsyncEnumerableExtensions.ForEachEnumerable(season.Value,
                        episode => entries.Add(new M3UEntry(counter++, episode.title, episode.id.ToString(),
                            episode.info?.movie_image, logoSize, episode.container_extension,
                            StringResolver.ResolveString(2108071041), episode.info?.plot, 0, ArcKind.Series)),
                        token),
                    token);
            }

            return new PlaylistRequest(null, entries, null, null, 'S', null, null, null, null);
        }, token).ConfigureAwait(false);
    }

    /// <summary>
    /// Create a live entry
    /// </summary>
    /// <param name="channel">Channel</param>
    /// <param name="index">Channel number</param>
    /// <param name="logoSize">Logo size</param>
    /// <returns>Live entry</returns>
    private static M3UEntry CreateLiveEntry(XtreamChannels channel, int index, double logoSize)
    {
        return new M3UEntry(index, channel.name, channel.stream_id.ToString(), channel.stream_icon, logoSize,
            channel.stream_id.ToString(), channel.MediaType, null, 0, ArcKind.Live);
    }

    #endregion

    #region streaming source

    /// <summary>
    /// Request kinds of the player api
    /// </summary>
    private enum RequestKind : byte
    {
        Authenticate,
        Panel,
        LiveStreams,
        LiveStreamsByCategory,
        LiveCategories,
        Series,
        SeriesByCategory,
        SeriesCategories,
        SeriesInfo,
        VodStreams,
        VodStreamsByCategory,
        VodCategories,
        ShortEpg,
        EpgByStream,
        PortalInfo,
    }

    /// <summary>
    /// Get the authenticated player api, falling back to the panel request
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="categoryId">Category id</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Player api</returns>
    public static async Task<XtreamPlayerApi> GetAuthenticatedPlayerApiAsync(
        string host,
        string username,
        string password,
        string categoryId,
        CancellationToken token)
    {
        if (host.IsNullOrEmpty())
        {
            return null;
        }

        return await Task.Run(async () =>
        {
            var playerApi = await AuthenticateAsync(host, username, password, categoryId, token);

            if (playerApi == null)
            {
                playerApi = await AuthenticateFallbackAsync(host, username, password, categoryId, token);
            }

            return playerApi;
        }, token).ConfigureAwait(false);
    }

    /// <summary>
    /// Get the EPG listings of a channel
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="categoryId">Category id</param>
    /// <param name="streamId">Channel id</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>EPG listings</returns>
    public static async Task<List<XtreamEpgListings>> GetEpgListingsAsync(
        string host,
        string username,
        string password,
        string categoryId,
        string streamId,
        CancellationToken token)
    {
        if (host.IsNullOrEmpty())
        {
            return null;
        }

        return await Task.Run(async () =>
            await GetEpgByStreamAsync(host, username, password, categoryId, streamId, token), token)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Stream url
    /// </summary>
    /// <param name="url">Server url</param>
    /// <param name="port">Server port</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="token">Token</param>
    /// <param name="kind">Stream kind</param>
    /// <param name="streamId">Stream id</param>
    /// <param name="action">Action</param>
    /// <param name="streamType">Stream type</param>
    /// <returns>stream url</returns>
    public static string BuildStreamUrl(
        string url,
        string port,
        string username,
        string password,
        string token,
        ArcKind kind,
        string streamId,
        string action,
        string streamType)
    {
        if (url.IsNullOrEmpty())
            return StringExtensions.Empty;

        if (kind == ArcKind.Live)
        {
            if (action.IsNullOrEmpty())
                return string.Format(StringResolver.ResolveString(2108071060),
                    streamType, url, port, username, password, token);

            return string.Format(StringResolver.ResolveString(2108071092),
                streamType, url, port, streamId, username, password, token, action);
        }

        if (action.IsNullOrEmpty())
            return string.Format(StringResolver.ResolveString(2108071148),
                streamType, url, port, streamId, username, password, token);

        return string.Format(StringResolver.ResolveString(2108071092),
            streamType, url, port, streamId, username, password, token, action);
    }

    /// <summary>
    /// Authenticate with the player api
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="categoryId">Category id</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Player api</returns>
    public static async Task<XtreamPlayerApi> AuthenticateAsync(
        string host,
        string username,
        string password,
        string categoryId,
        CancellationToken token)
    {
        return await GetJsonAsync<XtreamPlayerApi>(host, username, password, categoryId, null,
            RequestKind.Authenticate, token);
    }

    /// <summary>
    /// Authenticate with the panel request
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="categoryId">Category id</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Player api</returns>
    public static async Task<XtreamPlayerApi> AuthenticateFallbackAsync(
        string host,
        string username,
        string password,
        string categoryId,
        CancellationToken token)
    {
        return await GetJsonAsync<XtreamPlayerApi>(host, username, password, categoryId, null,
            RequestKind.Panel, token);
    }

    /// <summary>
    /// Get panel info
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="categoryId">Category id</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Panel info</returns>
    public static async Task<XtreamPanel> GetPanelInfoAsync(
        string host,
        string username,
        string password,
        string categoryId,
        CancellationToken token)
    {
        return await GetJsonAsync<XtreamPanel>(host, username, password, categoryId, null,
            RequestKind.Panel, token);
    }

    #endregion

    #region VOD categories channels series

    /// <summary>
    /// Get live categories
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="categoryId">Category id</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Live categories</returns>
    public static async Task<List<XtreamCategory>> GetLiveCategoriesAsync(
        string host,
        string username,
        string password,
        string categoryId,
        CancellationToken token)
    {
        return await GetJsonAsync<List<XtreamCategory>>(host, username, password, categoryId, null,
            RequestKind.LiveCategories, token);
    }

    /// <summary>
    /// Get all live streams
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="categoryId">Category id</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>All live streams</returns>
    public static async Task<List<XtreamChannels>> GetLiveStreamsAsync(
        string host,
        string username,
        string password,
        string categoryId,
        CancellationToken token)
    {
        return await GetJsonAsync<List<XtreamChannels>>(host, username, password, categoryId, null,
            RequestKind.LiveStreams, token);
    }

    /// <summary>
    /// Get live streams of a category
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="categoryId">Category id</param>
    /// <param name="streamId">Selected category</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Live streams</returns>
    public static async Task<List<XtreamChannels>> GetLiveStreamsByCategoryAsync(
        string host,
        string username,
        string password,
        string categoryId,
        string streamId,
        CancellationToken token)
    {
        return await GetJsonAsync<List<XtreamChannels>>(host, username, password, categoryId, streamId,
            RequestKind.LiveStreamsByCategory, token);
    }

    /// <summary>
    /// Get series categories
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="categoryId">Category id</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Series categories</returns>
    public static async Task<List<XtreamCategory>> GetSeriesCategoriesAsync(
        string host,
        string username,
        string password,
        string categoryId,
        CancellationToken token)
    {
        return await GetJsonAsync<List<XtreamCategory>>(host, username, password, categoryId, null,
            RequestKind.SeriesCategories, token);
    }

    /// <summary>
    /// Get all series
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="categoryId">Category id</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>All series</returns>
    public static async Task<List<XtreamSeries>> GetSeriesAsync(
        string host,
        string username,
        string password,
        string categoryId,
        CancellationToken token)
    {
        return await GetJsonAsync<List<XtreamSeries>>(host, username, password, categoryId, null,
            RequestKind.Series, token);
    }

    /// <summary>
    /// Get series category
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="categoryId">Category id</param>
    /// <param name="streamId">Selected category</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Series category</returns>
    public static async Task<List<XtreamSeries>> GetSeriesByCategoryAsync(
        string host,
        string username,
        string password,
        string categoryId,
        string streamId,
        CancellationToken token)
    {
        return await GetJsonAsync<List<XtreamSeries>>(host, username, password, categoryId, streamId,
            RequestKind.SeriesByCategory, token);
    }

    /// <summary>
    /// Get series info
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="categoryId">Category id</param>
    /// <param name="streamId">Series id</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Series info</returns>
    public static async Task<XtreamSeriesInfo> GetSeriesInfoAsync(
        string host,
        string username,
        string password,
        string categoryId,
        string streamId,
        CancellationToken token)
    {
        return await GetJsonAsync<XtreamSeriesInfo>(host, username, password, categoryId, streamId,
            RequestKind.SeriesInfo, token);
    }

    /// <summary>
    /// Get all VOD
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="categoryId">Category id</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>All VOD</returns>
    public static async Task<List<XtreamChannels>> GetVodStreamsAsync(
        string host,
        string username,
        string password,
        string categoryId,
        CancellationToken token)
    {
        return await GetJsonAsync<List<XtreamChannels>>(host, username, password, categoryId, null,
            RequestKind.VodStreams, token);
    }

    /// <summary>
    /// Get VOD category
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="categoryId">Category id</param>
    /// <param name="streamId">Selected category</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>VOD category</returns>
    public static async Task<List<XtreamChannels>> GetVodStreamsByCategoryAsync(
        string host,
        string username,
        string password,
        string categoryId,
        string streamId,
        CancellationToken token)
    {
        return await GetJsonAsync<List<XtreamChannels>>(host, username, password, categoryId, streamId,
            RequestKind.VodStreamsByCategory, token);
    }

    /// <summary>
    /// Get VOD categories
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="categoryId">Category id</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>VOD categories</returns>
    public static async Task<List<XtreamCategory>> GetVodCategoriesAsync(
        string host,
        string username,
        string password,
        string categoryId,
        CancellationToken token)
    {
        return await GetJsonAsync<List<XtreamCategory>>(host, username, password, categoryId, null,
            RequestKind.VodCategories, token);
    }

    /// <summary>
    /// Get the short epg
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="categoryId">Category id</param>
    /// <param name="streamId">Channel id</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>The short EPG</returns>
    public static async Task<List<XtreamEpgListings>> GetShortEpgAsync(
        string host,
        string username,
        string password,
        string categoryId,
        string streamId,
        CancellationToken token)
    {
        return await GetJsonAsync<List<XtreamEpgListings>>(host, username, password, categoryId, streamId,
            RequestKind.ShortEpg, token);
    }

    /// <summary>
    /// Get play channel epg
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="categoryId">Category id</param>
    /// <param name="streamId">Channel id</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>The full EPG</returns>
    public static async Task<List<XtreamEpgListings>> GetEpgByStreamAsync(
        string host,
        string username,
        string password,
        string categoryId,
        string streamId,
        CancellationToken token)
    {
        return await GetJsonAsync<List<XtreamEpgListings>>(host, username, password, categoryId, streamId,
            RequestKind.EpgByStream, token);
    }

    /// <summary>
    /// Get portal info
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="categoryId">Category id</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Portal info</returns>
    public static async Task<XtreamPlayerApi> GetPortalInfoAsync(
        string host,
        string username,
        string password,
        string categoryId,
        CancellationToken token)
    {
        return await GetJsonAsync<XtreamPlayerApi>(host, username, password, categoryId, null,
            RequestKind.PortalInfo, token);
    }

    #endregion

    #region http tasks

    /// <summary>
    /// request player api
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="categoryId">Category id</param>
    /// <param name="streamId">Stream id</param>
    /// <param name="kind">Request kind</param>
    /// <param name="token">Cancellation token</param>
    /// <typeparam name="T">Result type</typeparam>
    /// <returns>Parsed json, or default when the response is empty</returns>
    private static async Task<T> GetJsonAsync<T>(
        string host,
        string username,
        string password,
        string categoryId,
        string streamId,
        RequestKind kind,
        CancellationToken token)
    {
        var request = new Uri(BuildRequestUrl(host, username, password, categoryId, streamId, kind));

        var json = await DownloadStringAsync(request, token);

        return json.Any() ? JsonParser.FromJson<T>(json) : default(T);
    }

    private static string BuildRequestUrl(
        string host,
        string username,
        string password,
        string categoryId,
        string streamId,
        RequestKind kind)
    {
        // the callers pass host, port, user and password: user and password go into the query escaped
        password = Uri.EscapeDataString(password ?? StringExtensions.Empty);
        categoryId = Uri.EscapeDataString(categoryId ?? StringExtensions.Empty);

        switch (kind)
        {
            case RequestKind.Authenticate:
                return string.Format(StringResolver.ResolveString(2108071176), host, username, password, categoryId);
            case RequestKind.VodCategories:
                return string.Format(StringResolver.ResolveString(2108071246), host, username, password, categoryId);
            case RequestKind.VodStreams:
                return string.Format(StringResolver.ResolveString(2108071313), host, username, password, categoryId);
            case RequestKind.VodStreamsByCategory:
                return string.Format(StringResolver.ResolveString(2108071423), host, username, password, categoryId,
                    streamId);
            case RequestKind.Panel:
                return string.Format(StringResolver.ResolveString(2108064341), host, username, password, categoryId);
            case RequestKind.LiveCategories:
                return string.Format(StringResolver.ResolveString(2108064408), host, username, password, categoryId);
            case RequestKind.LiveStreams:
                return string.Format(StringResolver.ResolveString(2108064480), host, username, password, categoryId);
            case RequestKind.LiveStreamsByCategory:
                return string.Format(StringResolver.ResolveString(2108064591), host, username, password, categoryId,
                    streamId);
            case RequestKind.SeriesCategories:
                return string.Format(StringResolver.ResolveString(2108064682), host, username, password, categoryId);
            case RequestKind.Series:
                return string.Format(StringResolver.ResolveString(2108063759), host, username, password, categoryId);
            case RequestKind.SeriesByCategory:
                return string.Format(StringResolver.ResolveString(2108063839), host, username, password, categoryId,
                    streamId);
            case RequestKind.SeriesInfo:
                return string.Format(StringResolver.ResolveString(2108063935), host, username, password, categoryId,
                    streamId);
            case RequestKind.EpgByStream:
                return string.Format(StringResolver.ResolveString(2108064024), host, username, password, categoryId,
                    streamId);
            case RequestKind.ShortEpg:
                return string.Format(StringResolver.ResolveString(2108064123), host, username, password, categoryId,
                    streamId);
            case RequestKind.PortalInfo:
                return string.Format(StringResolver.ResolveString(2108064210), host, username, password, categoryId);
            default:
                return StringExtensions.Empty;
        }
    }

    /// <summary>
    /// Download the response of a request
    /// </summary>
    /// <param name="requestUri">Request address</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>Json string</returns>
    private static async Task<string> DownloadStringAsync(Uri requestUri, CancellationToken cancellationToken)
    {
        var content = await Task.Run(async () =>
        {
            using (var client = new HttpClient())
            using (var response = await client.GetAsync(requestUri, cancellationToken))
            using (var stream = await response.Content.ReadAsStreamAsync())
            using (var reader = new StreamReader(stream))
            {
                var ss = response.IsSuccessStatusCode ? reader.ReadToEnd() : StringExtensions.Empty;

                return ss;
            }
        }, cancellationToken).ConfigureAwait(false);

        return content;
    }

    #endregion
}
