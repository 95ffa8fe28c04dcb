using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using App.Player;
using belreren.Config;
using libmpv.Extensions;
using libmpv.Json;
using belreren.M3U.Models;
using belreren.M3U.Xtream.Entities;

/// <summary>
/// MAG / Stalker portal lib (portal.php)
/// </summary>
public static class ChannelService
{
    /// <summary>
    /// Cookies are off, so the Cookie header each request sets is sent as written and nothing
    /// carries over between MACs or portals. One client is shared by every call.
    /// </summary>
    private static readonly HttpClient Client = new HttpClient(new HttpClientHandler { UseCookies = false });

    /// <summary>
    /// The portal.php address of the last LoadPortalAsync. Every request goes there, so only one
    /// portal is in use at a time.
    /// </summary>
    private static string portal;

    /// <summary>
    /// When set, this overrides Settings.Timezone in the cookie.
    /// </summary>
    private static string timezone;

    private static SettingsItem settings;

    /// <summary>
    /// STB model, serial number, user agent and logo size sent with the requests: the program's settings unless set
    /// </summary>
    public static SettingsItem Settings
    {
        // While no settings are assigned, each read goes back to the program's settings, so
        // changes there are picked up.
        get => settings ?? ReadSettings();
        set => settings = value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static SettingsItem ReadSettings()
    {
        return MainWindow2.Settings.Instance;
    }

    /// <summary>
    /// Set the timezone sent in the cookie
    /// </summary>
    /// <param name="value">Timezone</param>
    public static void SetTimezone(string value)
    {
        timezone = value;
    }

    #region playlist constructors

    /// <summary>
    /// Open a portal: handshake, profile, account, live genres, VOD and series categories
    /// </summary>
    /// <param name="portalUrl">Portal url</param>
    /// <param name="mac">MAC address</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>Portal playlist, kind code '0' when the MAC is refused</returns>
    public static async Task<PlaylistRequest> LoadPortalAsync(string portalUrl, string mac, CancellationToken cancellationToken)
    {
        portal = new Uri(new Uri(portalUrl.SafeTrim()), "../portal.php").ToString();
        // The handshake must come first, because its token authorizes every request that follows.
        var token = await HandshakeAsync(mac, cancellationToken);
        var profile = await GetJsAsync<PortalData>("type=stb&action=get_profile&hd=1&sn=" + Settings.SerialNumber
            + "&stb_type=" + Settings.StbModel, mac, token, cancellationToken);

        // A failed request or a refused MAC ends here, before any list is loaded. Callers detect
        // this by kind code '0'.
        if (profile is null)
        {
            return new PlaylistRequest(null, null, null, null, '0', null, null, null, null);
        }

        // Each of these may be null when its request fails. The playlist is still returned with
        // whatever did load.
        var account = await GetJsAsync<PortalData>("type=account_info&action=get_main_info", mac, token, cancellationToken);
        var genres = await GetJsAsync<List<MagGenre>>("type=itv&action=get_genres", mac, token, cancellationToken);
        var vod = await GetJsAsync<List<MagCategory>>("type=vod&action=get_categories", mac, token, cancellationToken);
        var series = await GetJsAsync<List<MagCategory>>("type=series&action=get_categories", mac, token, cancellationToken);

        // The MAC doubles as the user name, and the expiry shown comes from the account's phone
        // field.
        return new PlaylistRequest(null, genres, vod, series, 'M', token, null, null,
            new MagUserInfo { username = mac, status = profile.status, exp_date = account?.phone });
    }

    /// <summary>
    /// New handshake
    /// </summary>
    /// <param name="mac">MAC address</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>Session token</returns>
    public static async Task<string> HandshakeAsync(string mac, CancellationToken cancellationToken)
    {
        // Returns null when the handshake fails or is cancelled.
        var handshake = await GetJsAsync<PortalData>("type=stb&action=handshake&token=", mac, null, cancellationToken);

        return handshake?.token;
    }

    /// <summary>
    /// All live channels
    /// </summary>
    public static Task<PlaylistRequest> LoadAllChannelsAsync(string genreId, string mac, string token, CancellationToken cancellationToken)
    {
        return LoadEntriesAsync("type=itv&action=get_all_channels", ArcKind.Live, 'L', mac, token, cancellationToken);
    }

    /// <summary>
    /// Live channels of a genre
    /// </summary>
    public static Task<PlaylistRequest> LoadGenreChannelsAsync(string genreId, string mac, string token, CancellationToken cancellationToken)
    {
        return LoadEntriesAsync("type=itv&action=get_ordered_list&genre=" + genreId, ArcKind.Live, 'L', mac, token,
            cancellationToken);
    }

    /// <summary>
    /// VOD items of a category
    /// </summary>
    public static Task<PlaylistRequest> LoadVodCategoryAsync(string categoryId, string mac, string token,
        CancellationToken cancellationToken)
    {
        return LoadEntriesAsync("type=vod&action=get_ordered_list&category=" + categoryId, ArcKind.Vod, 'V', mac, token,
            cancellationToken);
    }

    /// <summary>
    /// Series of a category
    /// </summary>
    public static Task<PlaylistRequest> LoadSeriesCategoryAsync(string categoryId, string mac, string token, CancellationToken cancellationToken)
    {
        return LoadEntriesAsync("type=series&action=get_ordered_list&category=" + categoryId, ArcKind.Series, 'S', mac, token,
            cancellationToken);
    }

    /// <summary>
    /// Playable link of an entry (create_link), with the short EPG of a channel
    /// </summary>
    /// <param name="kind">Entry kind</param>
    /// <param name="mac">MAC address</param>
    /// <param name="cmd">Entry command</param>
    /// <param name="id">Entry id</param>
    /// <param name="token">Session token, empty for a new handshake</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>Link and token, or null</returns>
    public static async Task<PlayEntry> GetPlayEntryAsync(ArcKind kind, string mac, string cmd, string id, string token,
        CancellationToken cancellationToken)
    {
        // The token used, new or given, goes back in the PlayEntry so the caller can reuse it.
        if (token.IsNullOrEmpty())
        {
            token = await HandshakeAsync(mac, cancellationToken);
        }

        // Live entries use itv, while VOD and series both use vod. cmd is escaped because it may
        // hold spaces, colons and slashes.
        var link = await GetJsAsync<PortalData>((kind == ArcKind.Live ? "type=itv" : "type=vod")
            + "&action=create_link&cmd=" + Uri.EscapeDataString(cmd), mac, token, cancellationToken);

        if (link is null || link.cmd.IsNullOrEmpty())
        {
            return null;
        }

        return new PlayEntry
        {
            Link = link.cmd.Substring(link.cmd.IndexOf(' ') + 1),
            Token = token,
            Epg = kind == ArcKind.Live
                ? await GetJsAsync<List<MagEpgItem>>("type=itv&action=get_short_epg&ch_id=" + id, mac, token, cancellationToken)
                : null
        };
    }

    /// <summary>
    /// User info of the playing stream (http://host:port/live/user/pass/id.ts or http://host:port/user/pass/id)
    /// </summary>
    /// <param name="streamUrl">Stream url</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>User info, or null</returns>
    public static async Task<MagUserInfo> GetStreamUserInfoAsync(string streamUrl, CancellationToken cancellationToken)
    {
        if (!Uri.TryCreate(streamUrl, UriKind.Absolute, out var uri))
        {
            return null;
        }

        // The user and password are the two segments before the last. Both "/live/u/p/1.ts" and
        // "/u/p/1" give u and p.
        var parts = uri.AbsolutePath.Trim('/').Split('/');
        if (parts.Length < 3)
        {
            return null;
        }

        // Asks player_api.php on the stream's own scheme and host:port.
        return await PlaylistService.GetUserInfoAsync(string.Format("{0}://{1}/player_api.php?username={2}&password={3}",
            uri.Scheme, uri.Authority, parts[parts.Length - 3], parts[parts.Length - 2]), cancellationToken);
    }

    #endregion

    #region http tasks

    /// <summary>
    /// Load every page of a list
    /// </summary>
    private static async Task<PlaylistRequest> LoadEntriesAsync(string query, ArcKind kind, char kindCode, string mac,
        string token, CancellationToken cancellationToken)
    {
        if (token.IsNullOrEmpty())
        {
            token = await HandshakeAsync(mac, cancellationToken);
        }

        var entries = new List<M3UEntry>();
        var logoSize = Settings.LogoSize;

        // Pages start at 1. The loop stops on an empty page or once the entries reach total_items.
        // When total_items is missing it reads as 0, so only page 1 is loaded.
        for (var page = 1; ; page++)
        {
            var items = await GetJsAsync<PortalData>(query + "&p=" + page, mac, token, cancellationToken);
            if (items is null)
            {
                // the request failed or was cancelled: no partial list
                return new PlaylistRequest(null, null, null, null, '0', null, null, null, null);
            }

            if (items.data is null || items.data.Count == 0)
            {
                break;
            }

            foreach (var item in items.data)
            {
                // Numbered from 1 across all pages. The logo falls back to screenshot_uri.
                entries.Add(new M3UEntry(entries.Count + 1, item.name, item.cmd, item.logo ?? item.screenshot_uri,
                    logoSize, item.id, null, item.description, item.use_http_tmp_link, kind));
            }

            if (entries.Count >= items.total_items)
            {
                break;
            }
        }

        // The token goes back to the caller so a handshake made here is not repeated.
        return new PlaylistRequest(null, entries, null, null, kindCode, token, null, null, null);
    }

    /// <summary>
    /// Request portal.php and read its "js" member
    /// </summary>
    /// <returns>The "js" member, or default when the request fails</returns>
    private static async Task<T> GetJsAsync<T>(string query, string mac, string token,
        CancellationToken cancellationToken)
    {
        try
        {
            using (var request = new HttpRequestMessage(HttpMethod.Get, portal + "?" + query + "&JsHttpRequest=1-xml"))
            {
                request.Headers.TryAddWithoutValidation("User-Agent", Settings.StbUserAgent);
                request.Headers.TryAddWithoutValidation("X-User-Agent", "Model: " + Settings.StbModel + "; Link: Ethernet");
                // The MAC is escaped, e.g. "00:1A:79:00:00:01" becomes
                // "00%3A1A%3A79%3A00%3A00%3A01". The timezone is the one set through SetTimezone,
                // else the one in the settings.
                request.Headers.TryAddWithoutValidation("Cookie", "mac=" + Uri.EscapeDataString(mac ?? StringExtensions.Empty)
                    + "; stb_lang=en; timezone=" + (timezone ?? Settings.Timezone));
                if (token.Any())
                {
                    request.Headers.TryAddWithoutValidation("Authorization", "Bearer " + token);
                }

                // Cancellation throws here and is caught below, so a cancelled request looks the
                // same as a failed one.
                using (var response = await Client.SendAsync(request, cancellationToken))
                {
                    var json = await response.Content.ReadAsStringAsync(cancellationToken);

                    // A non-success status gives default even though the body was read.
                    return response.IsSuccessStatusCode ? JsonParser.FromJson<PortalAnswer<T>>(json).js : default(T);
                }
            }
        }
        catch
        {
            // Any network, parse or cancellation error gives default(T), which is null for every
            // type requested here.
            return default(T);
        }
    }

    /// <summary>
    /// The portal wraps every answer as {"js": …}.
    /// </summary>
    private sealed class PortalAnswer<T>
    {
        public T js { get; set; }
    }

    /// <summary>
    /// The "js" member of handshake, get_profile, get_main_info, create_link and of a list page and its items
    /// </summary>
    private sealed class PortalData
    {
        public string token { get; set; }

        public string status { get; set; }

        public string phone { get; set; }

        public string id { get; set; }

        public string name { get; set; }

        public string cmd { get; set; }

        public string logo { get; set; }

        public string screenshot_uri { get; set; }

        public string description { get; set; }

        public int use_http_tmp_link { get; set; }

        public int total_items { get; set; }

        /// <summary>
        /// The items of a list page reuse this same shape.
        /// </summary>
        public List<PortalData> data { get; set; }
    }

    #endregion
}
