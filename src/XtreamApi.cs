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
    /// <param name="port">Server port</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Server playlist</returns>
    public static async Task<PlaylistRequest> LoadXtreamPlaylistAsync(
        string host,
        string port,
        string username,
        string password,
        CancellationToken token)
    {
        if (host.IsNullOrEmpty())
        {
            // An empty host never reaches the network. The '0' kind is what callers test to detect
            // a failed load.
            return new PlaylistRequest(null, null, null, null, '0', null, null, null, null); // 错误但返回非空对象
        }

        return await Task.Run(async () =>
        {
            // This returns the player api response, or the panel response when the first request
            // gives null. A null here means both requests failed or both returned empty bodies.
            var playerApi = await GetAuthenticatedPlayerApiAsync(host, port, username, password, token);

            // Success is judged by server_info alone. A response without it gets the same '0'
            // result as an empty host.
            if (playerApi?.server_info is null)
            {
                return new PlaylistRequest(null, null, null, null, '0', null, null, null, null);
            }

            // Only these six fields are copied from the account data into the result.
            var userInfo = new MagUserInfo
            {
                status = playerApi.user_info.status,
                active_cons = playerApi.user_info.active_cons,
                max_connections = playerApi.user_info.max_connections,
                exp_date = playerApi.user_info.exp_date,
                username = playerApi.user_info.username,
                password = playerApi.user_info.password
            };

            // These three requests run one after another and reuse the caller's credentials. Any
            // of them can come back null without failing the load.
            var vod = await GetVodCategoriesAsync(host, port, username, password, token);
            var live = await GetLiveCategoriesAsync(host, port, username, password, token);
            var series = await GetSeriesAsync(host, port, username, password, token);

            // The result takes the url and port the server reports about itself, not the host and
            // port passed in.
            return new PlaylistRequest(null, live, vod, series, 'X', null,
                playerApi.server_info.url, playerApi.server_info.port, userInfo);
        }, token).ConfigureAwait(false);
    }

    /// <summary>
    /// Load the live playlist
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="port">Server port</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="categoryId">Selected category</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Live playlist</returns>
    public static async Task<PlaylistRequest> LoadLivePlaylistAsync(
        string host,
        string port,
        string username,
        string password,
        string categoryId,
        CancellationToken token)
    {
        // An empty host returns the '0' result without a request.
        if (host.IsNullOrEmpty())
        {
            return new PlaylistRequest(null, null, null, null, '0', null, null, null, null); // 错误但返回非空对象
        }

        return await Task.Run(async () =>
        {
            List<M3UEntry> entries = null;
            List<XtreamChannels> channels;

            // A non-empty category id loads only that category. An empty string loads every live
            // stream.
            if (categoryId.Any())
            {
                channels = await GetLiveStreamsByCategoryAsync(host, port, username, password, categoryId, token);
            }
            else
            {
                channels = await GetLiveStreamsAsync(host, port, username, password, token);
            }

            // With no channels, entries stays null. The result still has kind 'L', so callers must
            // handle a null list under a successful kind.
            if (channels != null && channels.Count > 0)
            {
                // The logo size is read once per load and shared by every entry.
                var logoSize = MainWindow2.Settings.Instance.LogoSize;
                entries = new List<M3UEntry>(channels.Count);
                // The index supplied by the enumeration becomes the channel number of each entry.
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
    /// <param name="port">Server port</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="categoryId">Selected category</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>VOD playlist</returns>
    public static async Task<PlaylistRequest> LoadVodPlaylistAsync(
        string host,
        string port,
        string username,
        string password,
        string categoryId,
        CancellationToken token)
    {
        // An empty host returns the '0' result without a request.
        if (host.IsNullOrEmpty())
        {
            return new PlaylistRequest(null, null, null, null, '0', null, null, null, null); // 错误但返回非空对象
        }

        return await Task.Run(async () =>
        {
            List<M3UEntry> entries = null;
            List<XtreamChannels> channels;

            // A non-empty category id loads only that category. An empty string loads every VOD
            // stream.
            if (categoryId.Any())
            {
                channels = await GetVodStreamsByCategoryAsync(host, port, username, password, categoryId, token);
            }
            else
            {
                channels = await GetVodStreamsAsync(host, port, username, password, token);
            }

            // With no streams, entries stays null, but the result still has kind 'V'.
            if (channels != null && channels.Count > 0)
            {
                var logoSize = MainWindow2.Settings.Instance.LogoSize;
                entries = new List<M3UEntry>(channels.Count);
                // VOD entries pass the container extension in the slot where live entries pass the
                // stream id.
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
    /// <param name="port">Server port</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="seriesId">Series id</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Series playlist</returns>
    public static async Task<PlaylistRequest> LoadSeriesPlaylistAsync(
        string host,
        string port,
        string username,
        string password,
        string seriesId,
        CancellationToken token)
    {
        // A series load also needs a series id, because the request is built from it.
        if (host.IsNullOrEmpty() || seriesId.IsNullOrEmpty())
        {
            return new PlaylistRequest(null, null, null, null, '0', null, null, null, null); // 错误但返回非空对象
        }

        return await Task.Run(async () =>
        {
            List<M3UEntry> entries = null;
            var seriesInfo = await GetSeriesInfoAsync(host, port, username, password, seriesId, token);

            // The info object and its episodes may both be missing. Either case yields kind 'S'
            // with null entries.
            if (seriesInfo?.episodes != null && seriesInfo.episodes.Count > 0)
            {
                // The counter runs across all seasons, so numbering does not restart per season.
                // With ten episodes in the first season, the second season starts at 11.
                var counter = 1;
                var logoSize = MainWindow2.Settings.Instance.LogoSize;
                // The capacity is the number of seasons, not episodes, so the list grows as
                // episodes are added.
                entries = new List<M3UEntry>(seriesInfo.episodes.Count);
                // Seasons are visited in the order the episodes collection enumerates them, and
                // that order decides the numbering.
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
        // A live entry passes its stream id both as the id and in the slot VOD entries use for the
        // container extension.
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
        /// <summary>
        /// Every member needs a matching case in BuildRequestUrl. A member without one produces an
        /// empty url, and building the Uri then throws.
        /// </summary>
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
    /// <param name="port">Server port</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Player api</returns>
    public static async Task<XtreamPlayerApi> GetAuthenticatedPlayerApiAsync(
        string host,
        string port,
        string username,
        string password,
        CancellationToken token)
    {
        // Unlike the playlist loaders, this returns null for an empty host rather than a '0'
        // result.
        if (host.IsNullOrEmpty())
        {
            return null;
        }

        return await Task.Run(async () =>
        {
            var playerApi = await AuthenticateAsync(host, port, username, password, token);

            // The panel request is tried only when the first response is null. That covers a
            // non-success status or an empty body.
            if (playerApi == null)
            {
                playerApi = await AuthenticateFallbackAsync(host, port, username, password, token);
            }

            return playerApi;
        }, token).ConfigureAwait(false);
    }

    /// <summary>
    /// Get the EPG listings of a channel
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="port">Server port</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="streamId">Channel id</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>EPG listings</returns>
    public static async Task<List<XtreamEpgListings>> GetEpgListingsAsync(
        string host,
        string port,
        string username,
        string password,
        string streamId,
        CancellationToken token)
    {
        // An empty host returns null without a request. A null result also comes back when the
        // server answers with an error status.
        if (host.IsNullOrEmpty())
        {
            return null;
        }

        return await Task.Run(async () =>
            await GetEpgByStreamAsync(host, port, username, password, streamId, token), token)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Stream url
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="port">Server port</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="streamId">Stream id</param>
    /// <param name="kind">Stream kind</param>
    /// <param name="streamType">Stream type</param>
    /// <param name="extension">File extension</param>
    /// <param name="scheme">Scheme</param>
    /// <returns>stream url</returns>
    public static string BuildStreamUrl(
        string host,
        string port,
        string username,
        string password,
        string streamId,
        ArcKind kind,
        string streamType,
        string extension,
        string scheme)
    {
        // An empty host yields an empty string rather than a url.
        if (host.IsNullOrEmpty())
            return StringExtensions.Empty;

        // Live streams without an extension use a format that leaves out the stream type. The
        // arguments are scheme, host, port, username, password, stream id.
        if (kind == ArcKind.Live)
        {
            if (extension.IsNullOrEmpty())
                return string.Format(StringResolver.ResolveString(2108071060),
                    scheme, host, port, username, password, streamId);

            // A live stream with an extension shares its format with other kinds. The arguments
            // are scheme, host, port, stream type, username, password, stream id, extension.
            return string.Format(StringResolver.ResolveString(2108071092),
                scheme, host, port, streamType, username, password, streamId, extension);
        }

        // Non-live streams without an extension keep the stream type but leave out the extension.
        if (extension.IsNullOrEmpty())
            return string.Format(StringResolver.ResolveString(2108071148),
                scheme, host, port, streamType, username, password, streamId);

        // Unlike BuildRequestUrl, this method inserts the username and password as given, without
        // escaping.
        return string.Format(StringResolver.ResolveString(2108071092),
            scheme, host, port, streamType, username, password, streamId, extension);
    }

    /// <summary>
    /// Authenticate with the player api
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="port">Server port</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Player api</returns>
    public static async Task<XtreamPlayerApi> AuthenticateAsync(
        string host,
        string port,
        string username,
        string password,
        CancellationToken token)
    {
        // A null result means the server returned an error status or an empty body.
        return await GetJsonAsync<XtreamPlayerApi>(host, port, username, password, null,
            RequestKind.Authenticate, token);
    }

    /// <summary>
    /// Authenticate with the panel request
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="port">Server port</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Player api</returns>
    public static async Task<XtreamPlayerApi> AuthenticateFallbackAsync(
        string host,
        string port,
        string username,
        string password,
        CancellationToken token)
    {
        // This sends the same panel request as GetPanelInfoAsync but parses the body as a player
        // api response.
        return await GetJsonAsync<XtreamPlayerApi>(host, port, username, password, null,
            RequestKind.Panel, token);
    }

    /// <summary>
    /// Get panel info
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="port">Server port</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Panel info</returns>
    public static async Task<XtreamPanel> GetPanelInfoAsync(
        string host,
        string port,
        string username,
        string password,
        CancellationToken token)
    {
        // This is the panel request that AuthenticateFallbackAsync also sends, parsed here into
        // the panel type.
        return await GetJsonAsync<XtreamPanel>(host, port, username, password, null,
            RequestKind.Panel, token);
    }

    #endregion

    #region VOD categories channels series

    /// <summary>
    /// Get live categories
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="port">Server port</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Live categories</returns>
    public static async Task<List<XtreamCategory>> GetLiveCategoriesAsync(
        string host,
        string port,
        string username,
        string password,
        CancellationToken token)
    {
        return await GetJsonAsync<List<XtreamCategory>>(host, port, username, password, null,
            RequestKind.LiveCategories, token);
    }

    /// <summary>
    /// Get all live streams
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="port">Server port</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>All live streams</returns>
    public static async Task<List<XtreamChannels>> GetLiveStreamsAsync(
        string host,
        string port,
        string username,
        string password,
        CancellationToken token)
    {
        return await GetJsonAsync<List<XtreamChannels>>(host, port, username, password, null,
            RequestKind.LiveStreams, token);
    }

    /// <summary>
    /// Get live streams of a category
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="port">Server port</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="categoryId">Selected category</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Live streams</returns>
    public static async Task<List<XtreamChannels>> GetLiveStreamsByCategoryAsync(
        string host,
        string port,
        string username,
        string password,
        string categoryId,
        CancellationToken token)
    {
        return await GetJsonAsync<List<XtreamChannels>>(host, port, username, password, categoryId,
            RequestKind.LiveStreamsByCategory, token);
    }

    /// <summary>
    /// Get series categories
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="port">Server port</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Series categories</returns>
    public static async Task<List<XtreamCategory>> GetSeriesCategoriesAsync(
        string host,
        string port,
        string username,
        string password,
        CancellationToken token)
    {
        return await GetJsonAsync<List<XtreamCategory>>(host, port, username, password, null,
            RequestKind.SeriesCategories, token);
    }

    /// <summary>
    /// Get all series
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="port">Server port</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>All series</returns>
    public static async Task<List<XtreamSeries>> GetSeriesAsync(
        string host,
        string port,
        string username,
        string password,
        CancellationToken token)
    {
        return await GetJsonAsync<List<XtreamSeries>>(host, port, username, password, null,
            RequestKind.Series, token);
    }

    /// <summary>
    /// Get series category
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="port">Server port</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="categoryId">Selected category</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Series category</returns>
    public static async Task<List<XtreamSeries>> GetSeriesByCategoryAsync(
        string host,
        string port,
        string username,
        string password,
        string categoryId,
        CancellationToken token)
    {
        return await GetJsonAsync<List<XtreamSeries>>(host, port, username, password, categoryId,
            RequestKind.SeriesByCategory, token);
    }

    /// <summary>
    /// Get series info
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="port">Server port</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="seriesId">Series id</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Series info</returns>
    public static async Task<XtreamSeriesInfo> GetSeriesInfoAsync(
        string host,
        string port,
        string username,
        string password,
        string seriesId,
        CancellationToken token)
    {
        return await GetJsonAsync<XtreamSeriesInfo>(host, port, username, password, seriesId,
            RequestKind.SeriesInfo, token);
    }

    /// <summary>
    /// Get all VOD
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="port">Server port</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>All VOD</returns>
    public static async Task<List<XtreamChannels>> GetVodStreamsAsync(
        string host,
        string port,
        string username,
        string password,
        CancellationToken token)
    {
        return await GetJsonAsync<List<XtreamChannels>>(host, port, username, password, null,
            RequestKind.VodStreams, token);
    }

    /// <summary>
    /// Get VOD category
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="port">Server port</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="categoryId">Selected category</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>VOD category</returns>
    public static async Task<List<XtreamChannels>> GetVodStreamsByCategoryAsync(
        string host,
        string port,
        string username,
        string password,
        string categoryId,
        CancellationToken token)
    {
        return await GetJsonAsync<List<XtreamChannels>>(host, port, username, password, categoryId,
            RequestKind.VodStreamsByCategory, token);
    }

    /// <summary>
    /// Get VOD categories
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="port">Server port</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>VOD categories</returns>
    public static async Task<List<XtreamCategory>> GetVodCategoriesAsync(
        string host,
        string port,
        string username,
        string password,
        CancellationToken token)
    {
        return await GetJsonAsync<List<XtreamCategory>>(host, port, username, password, null,
            RequestKind.VodCategories, token);
    }

    /// <summary>
    /// Get the short epg
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="port">Server port</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="streamId">Channel id</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>The short EPG</returns>
    public static async Task<List<XtreamEpgListings>> GetShortEpgAsync(
        string host,
        string port,
        string username,
        string password,
        string streamId,
        CancellationToken token)
    {
        return await GetJsonAsync<List<XtreamEpgListings>>(host, port, username, password, streamId,
            RequestKind.ShortEpg, token);
    }

    /// <summary>
    /// Get play channel epg
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="port">Server port</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="streamId">Channel id</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>The full EPG</returns>
    public static async Task<List<XtreamEpgListings>> GetEpgByStreamAsync(
        string host,
        string port,
        string username,
        string password,
        string streamId,
        CancellationToken token)
    {
        return await GetJsonAsync<List<XtreamEpgListings>>(host, port, username, password, streamId,
            RequestKind.EpgByStream, token);
    }

    /// <summary>
    /// Get portal info
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="port">Server port</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Portal info</returns>
    public static async Task<XtreamPlayerApi> GetPortalInfoAsync(
        string host,
        string port,
        string username,
        string password,
        CancellationToken token)
    {
        // The portal info response is parsed with the same type as the authentication response.
        return await GetJsonAsync<XtreamPlayerApi>(host, port, username, password, null,
            RequestKind.PortalInfo, token);
    }

    #endregion

    #region http tasks

    /// <summary>
    /// request player api
    /// </summary>
    /// <param name="host">Server url</param>
    /// <param name="port">Server port</param>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="id">Category, series or stream id</param>
    /// <param name="kind">Request kind</param>
    /// <param name="token">Cancellation token</param>
    /// <typeparam name="T">Result type</typeparam>
    /// <returns>Parsed json, or default when the response is empty</returns>
    private static async Task<T> GetJsonAsync<T>(
        string host,
        string port,
        string username,
        string password,
        string id,
        RequestKind kind,
        CancellationToken token)
    {
        // Network failures and cancellation are not caught here, so they reach the caller. An
        // empty url from BuildRequestUrl, or a malformed host, makes the Uri constructor throw.
        var json = await DownloadStringAsync(new Uri(BuildRequestUrl(host, port, username, password, id, kind)), token);

        // A non-success status arrives as an empty string. That gives default(T), which is null
        // for the list and class types used here, instead of a parse error.
        return json.Any() ? JsonParser.FromJson<T>(json) : default(T);
    }

    private static string BuildRequestUrl(
        string host,
        string port,
        string username,
        string password,
        string id,
        RequestKind kind)
    {
        // Only the credentials are escaped, and null ones become empty. Host, port and id go into
        // the url as given.
        username = Uri.EscapeDataString(username ?? StringExtensions.Empty);
        password = Uri.EscapeDataString(password ?? StringExtensions.Empty);

        // Kinds that name a category, series or stream use formats with a fifth argument for the
        // id. The others ignore the id.
        switch (kind)
        {
            case RequestKind.Authenticate:
                return string.Format(StringResolver.ResolveString(2108071176), host, port, username, password);
            case RequestKind.VodCategories:
                return string.Format(StringResolver.ResolveString(2108071246), host, port, username, password);
            case RequestKind.VodStreams:
                return string.Format(StringResolver.ResolveString(2108071313), host, port, username, password);
            case RequestKind.VodStreamsByCategory:
                return string.Format(StringResolver.ResolveString(2108071423), host, port, username, password,
                    id);
            case RequestKind.Panel:
                return string.Format(StringResolver.ResolveString(2108064341), host, port, username, password);
            case RequestKind.LiveCategories:
                return string.Format(StringResolver.ResolveString(2108064408), host, port, username, password);
            case RequestKind.LiveStreams:
                return string.Format(StringResolver.ResolveString(2108064480), host, port, username, password);
            case RequestKind.LiveStreamsByCategory:
                return string.Format(StringResolver.ResolveString(2108064591), host, port, username, password,
                    id);
            case RequestKind.SeriesCategories:
                return string.Format(StringResolver.ResolveString(2108064682), host, port, username, password);
            case RequestKind.Series:
                return string.Format(StringResolver.ResolveString(2108063759), host, port, username, password);
            case RequestKind.SeriesByCategory:
                return string.Format(StringResolver.ResolveString(2108063839), host, port, username, password,
                    id);
            case RequestKind.SeriesInfo:
                return string.Format(StringResolver.ResolveString(2108063935), host, port, username, password,
                    id);
            case RequestKind.EpgByStream:
                return string.Format(StringResolver.ResolveString(2108064024), host, port, username, password,
                    id);
            case RequestKind.ShortEpg:
                return string.Format(StringResolver.ResolveString(2108064123), host, port, username, password,
                    id);
            case RequestKind.PortalInfo:
                return string.Format(StringResolver.ResolveString(2108064210), host, port, username, password);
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
        return await Task.Run(async () =>
        {
            // Each request gets its own client, and it is disposed with the response once the body
            // has been read.
            using (var client = new HttpClient())
            using (var response = await client.GetAsync(requestUri, cancellationToken))
            using (var stream = await response.Content.ReadAsStreamAsync())
            using (var reader = new StreamReader(stream))
            {
                // The body is read only for a success status. Any other status returns an empty
                // string, which GetJsonAsync turns into a default result.
                return response.IsSuccessStatusCode ? reader.ReadToEnd() : StringExtensions.Empty;
            }
        }, cancellationToken).ConfigureAwait(false);
    }

    #endregion
}
