/*
 * Checks for a newer release and, if the user agrees, starts an updater and shuts the application
 * down. CheckForUpdateAsync downloads a manifest with DownloadText on a pool thread and compares
 * its date with the one from GetReleaseDate. Only then does it switch to the UI dispatcher to log
 * and show the prompt. Failures along the way end the check silently.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Threading.Tasks;
using System.Windows.Threading;
using App.Player;
using libmpv.Extensions;
using libmpv.Json;
using Application = System.Windows.Application;

public sealed class UpdateChecker
{
    public static async Task CheckForUpdateAsync()
    {
        await Task.Run(async () =>
        {
            try
            {
                // DownloadText returns null on failure; whatever parsing or a missing dictionary
                // key then throws is swallowed by the empty catch below.
                var manifestJson = DownloadText(StringResolver.ResolveString(2108077860));
                var data = JsonParser.FromJson<Dictionary<string, string>>(manifestJson);
                var releaseDate = DateTime.Parse(data[StringResolver.ResolveString(2108077941)]);
                // Only a strictly later manifest date prompts; an equal date does nothing.
                if (GetReleaseDate() < releaseDate)
                {
                    // InvokeForResult runs the async lambda at Send priority and hands back its
                    // Task once the lambda reaches its first await, and awaiting that Task keeps
                    // the outer try covering the dialog as well.
                    await UiDispatcher.InvokeForResult<Task>(async () =>
                    {
                        var version = data[StringResolver.ResolveString(2108077958)];
                        MainWindow2.Log.WriteLog(StringResolver.ResolveString(2108077975) + version);
                        var result = await DetailPage.ShowMessageAsync(null,
                            StringResolver.ResolveString(2108078014) + version + StringResolver.ResolveString(2108078016),
                            StringResolver.ResolveString(2108078070), PanelMode.Fixed);
                        if (result == LoginResult.Ok)
                        {
                            // Settings are saved before the updater starts and the application
                            // shuts down.
                            MainWindow2.Settings.SaveConfig();
                            var updaterPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, StringResolver.ResolveString(2108077061));
                            System.Diagnostics.Process.Start(updaterPath);
                            Application.Current.Shutdown();
                        }
                    }, DispatcherPriority.Send);
                }
            }
            catch
            {
                // ignored
            }
        });
    }


    public static string DownloadText(string url)
    {
        // Failures, including the 5000 ms timeouts and a missing response or stream, yield null
        // rather than an exception.
        try
        {
            var httpRequest = (HttpWebRequest) WebRequest.Create(new Uri(url));
            httpRequest.Method = StringResolver.ResolveString(2108077079);
            httpRequest.Timeout = 5000;
            httpRequest.UserAgent = StringResolver.ResolveString(2108077097);
            httpRequest.AllowAutoRedirect = true;
            httpRequest.ReadWriteTimeout = 5000;
            // Accepts the server certificate only when the policy check reports no errors.
            httpRequest.ServerCertificateValidationCallback =
                (sender, certificate, chain, errors) => errors == SslPolicyErrors.None;

            using (var httpResponse = httpRequest.GetResponse() as HttpWebResponse)
            {
                if (httpResponse == null) return null;
                using (var stream = httpResponse.GetResponseStream())
                {
                    if (stream == null) return null;
                    using (var reader = new StreamReader(stream, StringExtensions.UTF8, true, 4096, false))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
        }
        catch
        {
            return null;
        }
    }

    private static DateTime GetReleaseDate()
    {
        return DateTime.Parse(StringResolver.ResolveString(2108077172));
    }
}
