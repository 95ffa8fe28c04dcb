using System.Collections.Generic;

public static partial class StringResolver
{
    private static readonly Dictionary<int, string> Playlists = new Dictionary<int, string>
    {
        // PlaylistService
        [2108067886] = "http://{0}:{1}/",
        // ImageExtensions
        [2108075563] = "pack://application:,,,/belreren;component/Images/blank.png",
        // XtreamApi: {0} host, {1} port, {2} user, {3} password, {4} id
        [2108071041] = "series",
        [2108071060] = "{0}://{1}:{2}/live/{3}/{4}/{5}.ts",
        [2108071092] = "{0}://{1}:{2}/{3}/{4}/{5}/{6}.{7}",
        [2108071148] = "{0}://{1}:{2}/{3}/{4}/{5}/{6}",
        [2108071176] = "http://{0}:{1}/player_api.php?username={2}&password={3}",
        [2108071246] = "http://{0}:{1}/player_api.php?username={2}&password={3}&action=get_vod_categories",
        [2108071313] = "http://{0}:{1}/player_api.php?username={2}&password={3}&action=get_vod_streams",
        [2108071423] = "http://{0}:{1}/player_api.php?username={2}&password={3}&action=get_vod_streams&category_id={4}",
        [2108064341] = "http://{0}:{1}/panel_api.php?username={2}&password={3}",
        [2108064408] = "http://{0}:{1}/player_api.php?username={2}&password={3}&action=get_live_categories",
        [2108064480] = "http://{0}:{1}/player_api.php?username={2}&password={3}&action=get_live_streams",
        [2108064591] = "http://{0}:{1}/player_api.php?username={2}&password={3}&action=get_live_streams&category_id={4}",
        [2108064682] = "http://{0}:{1}/player_api.php?username={2}&password={3}&action=get_series_categories",
        [2108063759] = "http://{0}:{1}/player_api.php?username={2}&password={3}&action=get_series",
        [2108063839] = "http://{0}:{1}/player_api.php?username={2}&password={3}&action=get_series&category_id={4}",
        [2108063935] = "http://{0}:{1}/player_api.php?username={2}&password={3}&action=get_series_info&series_id={4}",
        [2108064024] = "http://{0}:{1}/player_api.php?username={2}&password={3}&action=get_simple_data_table&stream_id={4}",
        [2108064123] = "http://{0}:{1}/player_api.php?username={2}&password={3}&action=get_short_epg&stream_id={4}",
        [2108064210] = "http://{0}:{1}/player_api.php?username={2}&password={3}",
    };
}
