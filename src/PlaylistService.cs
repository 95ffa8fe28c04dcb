/*
 * Loads M3U playlists from files or URLs and fetches account details as JSON. Network requests are
 * built by CreateRequest. Playlist streams go through ParseStreamAsync, which runs
 * StreamSource.Parse on the thread pool to build lists of M3UEntry. The URL and account methods
 * return null on errors instead of throwing.
 */
using libmpv.Extensions;
using libmpv.Json;
using belreren.M3U.Models;
using belreren.M3U.Xtream.Entities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

public sealed partial class PlaylistService
{
  public static async Task<IList> LoadFromFileAsync(string path, CancellationToken token)
  {
    // FileShare.Read lets other readers open the file. Because the await is inside the using, the
    // stream stays open until parsing finishes.
    using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.Asynchronous))
      return await PlaylistService.ParseStreamAsync(stream, token);
  }

  public static async Task<IList> LoadFromUrlAsync(string url, CancellationToken token)
  {
    try
    {
      HttpWebRequest request = PlaylistService.CreateRequest(url);
      // Cancelling the token aborts the request in flight. That surfaces as an exception, and so
      // as a null result.
      using (token.Register(request.Abort))
      using (HttpWebResponse response = await request.GetResponseAsync().ConfigureAwait(false) as HttpWebResponse)
      {
        // A status other than 200 OK, or a missing body stream, falls through to null.
        if (response != null && response.StatusCode == HttpStatusCode.OK)
        {
          using (Stream stream = response.GetResponseStream())
          {
            if (stream != null)
              return await PlaylistService.ParseStreamAsync(stream, token).ConfigureAwait(false);
          }
        }
      }
    }
    catch
    {
      return null;
    }
    return null;
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static async Task<IList> ParseStreamAsync(Stream stream, CancellationToken token)
  {
    StreamSource source = new StreamSource();
    source.Stream = stream;
    return await Task.Run(source.Parse, token).ConfigureAwait(false);
  }

  public static async Task<MagUserInfo> GetUserInfoAsync(string url, CancellationToken token)
  {
    try
    {
      // ReadTextAsync gives null on any download failure, and the emptiness check turns that into
      // a null result.
      string json = await PlaylistService.ReadTextAsync(url, token);
      if (!json.IsNullOrEmpty())
      {
        MagPlayerApi api = JsonParser.FromJson<MagPlayerApi>(json);
        if (api?.user_info != null)
          return api.user_info;
      }
      return null;
    }
    catch
    {
      return null;
    }
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  private static async Task<string> ReadTextAsync(string url, CancellationToken token)
  {
    TextSource source = new TextSource();
    source.Url = url;
    return await Task.Run(source.Download, token).ConfigureAwait(false);
  }

  private static HttpWebRequest CreateRequest(string url)
  {
    // A relative or malformed address throws here, and both callers catch it and return null.
    Uri uri = new Uri(url);
    HttpWebRequest httpWebRequest = (HttpWebRequest) WebRequest.Create(uri);
    httpWebRequest.Method = StringResolver.ResolveString(2108077079);
    // Timeout limits getting the response to 5 s, and ReadWriteTimeout limits each read of the
    // body to 10 s.
    httpWebRequest.Timeout = 5000;
    httpWebRequest.Referer = string.Format(StringResolver.ResolveString(2108067886), uri.Host, uri.Port);
    httpWebRequest.UserAgent = App.Player.MainWindow2.Settings.Instance.StbUserAgent;
    httpWebRequest.ReadWriteTimeout = 10000;
    httpWebRequest.KeepAlive = true;
    httpWebRequest.AllowAutoRedirect = true;
    return httpWebRequest;
  }

  [Serializable]
  private sealed partial class CertificateValidationCache
  {
    public static RemoteCertificateValidationCallback ValidationCallback;
    public static readonly CertificateValidationCache Instance = new CertificateValidationCache();
  }

  private sealed partial class StreamSource
  {
    public Stream Stream;

    public List<M3UEntry> Parse()
    {
      // Entry numbers are 1-based positions in this list.
      List<M3UEntry> entries = new List<M3UEntry>();
      using (StreamReader reader = new StreamReader(this.Stream, StringExtensions.UTF8))
      {
        string info = null;
        string line;
        while ((line = reader.ReadLine()) != null)
        {
          line = line.Trim();
          // An #EXTINF line is held until a URL line follows. A later #EXTINF replaces an
          // unmatched one, other '#' lines leave it pending, and URL lines with no pending #EXTINF
          // are skipped.
          if (line.StartsWith("#EXTINF", StringComparison.OrdinalIgnoreCase))
            info = line;
          else if (info != null && line.Length > 0 && line[0] != '#')
          {
            // the logo size is 0: M3U lists are shown without logos (MainPage turns them off for 'P')
            entries.Add(new M3UEntry(entries.Count + 1, StreamSource.Read(info, "^[^,\"]*(?:\"[^\"]*\"[^,\"]*)*,(.*)$")?.Trim() ?? line, line, StreamSource.Read(info, "tvg-logo=\"([^\"]*)\""), 0, StreamSource.Read(info, "tvg-id=\"([^\"]*)\""), null, null, 0, ArcKind.Live));
            info = null;
          }
        }
      }
      return entries;
    }

    /// <summary>
    /// Returns the first capture group, or null if nothing matches. The name pattern captures the
    /// text after the first comma outside double quotes, so '#EXTINF:-1 tvg-name="A,B",News' gives
    /// 'News'. Without such a comma, the URL becomes the name.
    /// </summary>
    private static string Read(string info, string pattern)
    {
      Match match = Regex.Match(info, pattern, RegexOptions.IgnoreCase);
      return match.Success ? match.Groups[1].Value : null;
    }
  }

  private sealed partial class TextSource
  {
    public string Url;

    public string Download()
    {
      try
      {
        // This blocking call takes no cancellation token, and any exception while requesting or
        // reading gives null.
        using (HttpWebResponse response = PlaylistService.CreateRequest(this.Url).GetResponse() as HttpWebResponse)
        using (StreamReader reader = new StreamReader(response.GetResponseStream(), StringExtensions.UTF8))
        {
          return reader.ReadToEnd();
        }
      }
      catch
      {
        return null;
      }
    }
  }
}
