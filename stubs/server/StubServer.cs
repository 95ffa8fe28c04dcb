// Stand-in for the hosts the program talks to (Xtream player_api.php / panel_api.php, Stalker portal.php, playlist, logo and subtitle files, update.json): answers on loopback from the files of a data folder.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace belreren.Stubs
{
    public sealed class StubServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        // session token -> MAC, issued by the portal handshake
        private readonly ConcurrentDictionary<string, string> tokens = new ConcurrentDictionary<string, string>();

        private readonly string dataFolder;

        /// <summary>Starts listening on 127.0.0.1 (port 0 = a free port), answering from dataFolder (default: data/ beside the program).</summary>
        public StubServer(int port = 0, string dataFolder = null)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            this.dataFolder = Path.GetFullPath(dataFolder ?? Path.Combine(AppContext.BaseDirectory, "data"));
            listener.Prefixes.Add(Address + "/");
            listener.Start();
            Task.Run(ListenAsync);
        }

        public int Port { get; }

        public string Address => "http://127.0.0.1:" + Port;

        public static void Main(string[] args)
        {
            using (var server = new StubServer(args.Length > 0 ? int.Parse(args[0]) : 8090, args.Length > 1 ? args[1] : null))
            {
                Console.WriteLine("Stub server on " + server.Address + " answering from " + server.dataFolder + " (Ctrl+C stops)");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose() => listener.Close();

        private async Task ListenAsync()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch
                {
                    return;
                }
                _ = Task.Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            (int Status, byte[] Body) reply;
            try
            {
                reply = request.Url.AbsolutePath switch
                {
                    "/player_api.php" => Xtream(request, false),
                    "/panel_api.php" => Xtream(request, true),
                    "/portal.php" => Portal(request),
                    "/subtitles/search" => Search(request),
                    _ => StaticFile(request),
                };
            }
            catch (Exception exception)
            {
                reply = (500, Encoding.UTF8.GetBytes(exception.Message));
            }
            context.Response.StatusCode = reply.Status;
            context.Response.OutputStream.Write(reply.Body);
            context.Response.Close();
        }

        // data file, with {host} replaced by the host:port the request was sent to
        private string Text(string name, HttpListenerRequest request) =>
            File.ReadAllText(Path.Combine(dataFolder, name)).Replace("{host}", request.Url.Authority);

        private static (int, byte[]) Json(JsonNode node) => (200, Encoding.UTF8.GetBytes(node?.ToJsonString() ?? ""));

        private static JsonArray Select(JsonNode items, Func<JsonNode, bool> match) =>
            new JsonArray(items.AsArray().Where(match).Select(item => item.DeepClone()).ToArray());

        // Xtream Codes: credentials from xtream.json; action get_X[&category_id=] answers the list X, filtered
        private (int, byte[]) Xtream(HttpListenerRequest request, bool panel)
        {
            var query = request.QueryString;
            if (string.IsNullOrEmpty(query["username"]))
            {
                return (401, Encoding.UTF8.GetBytes("<html><body>401 Unauthorized</body></html>"));
            }
            var xtream = JsonNode.Parse(Text("xtream.json", request));
            var user = xtream["users"].AsArray().FirstOrDefault(u => (string)u["username"] == query["username"] && (string)u["password"] == query["password"]);
            if (user == null)
            {
                return Json(new JsonObject { ["user_info"] = new JsonObject { ["auth"] = 0 } });
            }
            var action = query["action"];
            if (panel || action == null)
            {
                var info = user.DeepClone();
                info["auth"] = 1;
                // server_info holds only url and port here; a real Xtream panel also sends fields
                // such as server_protocol and timezone.
                return Json(new JsonObject { ["user_info"] = info, ["server_info"] = new JsonObject { ["url"] = request.Url.Host, ["port"] = request.Url.Port.ToString() } });
            }
            switch (action)
            {
                case "get_series_info":
                    var series = xtream["series_info"][query["series_id"] ?? ""];
                    return series == null ? (404, Array.Empty<byte>()) : Json(series);
                case "get_simple_data_table":
                case "get_short_epg":
                    return Json(xtream["epg"][query["stream_id"] ?? ""] ?? new JsonArray());
            }
            var list = action.StartsWith("get_") ? xtream[action.Substring(4)] as JsonArray : null;
            if (list == null)
            {
                return (400, Encoding.UTF8.GetBytes("unknown action"));
            }
            var category = query["category_id"];
            return Json(Select(list, item => category == null || (string)item["category_id"] == category));
        }

        // Stalker portal: MAC cookie checked against portal.json, Bearer token from the handshake checked, answers wrapped in {"js": ...}
        private (int, byte[]) Portal(HttpListenerRequest request)
        {
            var query = request.QueryString;
            var portal = JsonNode.Parse(Text("portal.json", request));
            var mac = Uri.UnescapeDataString(request.Cookies["mac"]?.Value ?? "");
            var account = portal["accounts"].AsArray().FirstOrDefault(a => string.Equals((string)a["mac"], mac, StringComparison.OrdinalIgnoreCase));
            var failed = (401, Encoding.UTF8.GetBytes("Authorization failed."));
            if (account == null)
            {
                return failed;
            }
            string type = query["type"], action = query["action"];
            if (type == "stb" && action == "handshake")
            {
                var token = Guid.NewGuid().ToString("N");
                tokens[token] = mac;
                return Js(new JsonObject { ["token"] = token });
            }
            var bearer = request.Headers["Authorization"] ?? "";
            if (!bearer.StartsWith("Bearer ") || !tokens.TryGetValue(bearer.Substring(7), out var owner) || owner != mac)
            {
                return failed;
            }
            var items = portal[type == "itv" ? "channels" : type];
            var filter = type == "itv" ? "tv_genre_id" : "category_id";
            switch (action)
            {
                case "get_profile":
                    return Js(new JsonObject { ["status"] = account["status"]?.DeepClone() });
                case "get_main_info":
                    return Js(new JsonObject { ["phone"] = account["phone"]?.DeepClone() });
                case "get_genres":
                    return Js(portal["genres"].DeepClone());
                case "get_categories":
                    return Js(portal[type + "_categories"].DeepClone());
                case "get_all_channels":
                    return Page(Select(items, item => true), 1, 0);
                case "get_ordered_list":
                    var id = query["genre"] ?? query["category"];
                    return Page(Select(items, item => (string)item[filter] == id), int.Parse(query["p"] ?? "1"), (int)portal["page_size"]);
                case "create_link":
                    var entry = items.AsArray().FirstOrDefault(item => (string)item["cmd"] == query["cmd"]);
                    return entry == null ? (404, Array.Empty<byte>()) : Js(new JsonObject { ["cmd"] = "ffmpeg " + (string)entry["link"] + "?play_token=" + Guid.NewGuid().ToString("N") });
                case "get_short_epg":
                    return Js(portal["epg"][query["ch_id"] ?? ""]?.DeepClone() ?? new JsonArray());
            }
            return (400, Encoding.UTF8.GetBytes("unknown action"));
        }

        private static (int, byte[]) Js(JsonNode js) => Json(new JsonObject { ["js"] = js });

        // one page of a list (size 0: everything)
        private static (int, byte[]) Page(JsonArray found, int page, int size)
        {
            var count = found.Count;
            size = size == 0 ? Math.Max(count, 1) : size;
            return Js(new JsonObject
            {
                ["total_items"] = count,
                ["max_page_items"] = size,
                ["data"] = new JsonArray(found.Skip((page - 1) * size).Take(size).Select(item => item.DeepClone()).ToArray()),
            });
        }

        // subtitles/<release>.<lang>.srt whose release contains the phrase
        private (int, byte[]) Search(HttpListenerRequest request)
        {
            var phrase = (request.QueryString["query"] ?? "").Trim().Replace(' ', '.'); // release names separate words with dots
            var results = new JsonArray();
            foreach (var file in Directory.GetFiles(Path.Combine(dataFolder, "subtitles"), "*.srt").OrderBy(file => file))
            {
                var name = Path.GetFileName(file);
                var stem = Path.GetFileNameWithoutExtension(name);
                var release = stem.Substring(0, Math.Max(stem.LastIndexOf('.'), 0));
                if (release.Contains(phrase, StringComparison.OrdinalIgnoreCase))
                {
                    results.Add(new JsonObject
                    {
                        ["SubLanguageID"] = stem.Substring(stem.LastIndexOf('.') + 1),
                        ["MovieReleaseName"] = release,
                        ["SubFileName"] = name,
                        ["SubDownloadLink"] = "http://" + request.Url.Authority + "/subtitles/" + Uri.EscapeDataString(name),
                    });
                }
            }
            return Json(results);
        }

        // playlists, logos, subtitles, update.json: files under data/ ({host} replaced in playlists)
        private (int, byte[]) StaticFile(HttpListenerRequest request)
        {
            var name = Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/');
            var path = Path.GetFullPath(Path.Combine(dataFolder, name));
            if (!path.StartsWith(dataFolder + Path.DirectorySeparatorChar) || !File.Exists(path))
            {
                return (404, Array.Empty<byte>());
            }
            return Path.GetExtension(path) == ".m3u" ? (200, Encoding.UTF8.GetBytes(Text(name, request))) : (200, File.ReadAllBytes(path));
        }
    }
}
