using System;
using System.Collections.Generic;

/// <summary>
/// The program's string table: every text the code looks up by id
/// </summary>
public static partial class StringResolver
{
    private static readonly Lazy<Dictionary<int, string>> Table = new Lazy<Dictionary<int, string>>(Build);

    public static string ResolveString(int id) => Table.Value[id];

    private static Dictionary<int, string> Build()
    {
        var table = new Dictionary<int, string>();
        foreach (var part in new[] { Common, Window, Accounts, Playlists, Player, PlayerView, Subtitles })
        {
            foreach (var pair in part)
            {
                table.Add(pair.Key, pair.Value);
            }
        }
        return table;
    }

    private static readonly Dictionary<int, string> Common = new Dictionary<int, string>
    {
        [2108065401] = "FadeIn",
        [2108065432] = "FadeOut",
        [2108077079] = "GET",
        [2108077222] = "torvizo player",
        [2108077515] = "Snapshots",
        [2108079381] = "Open a file",
    };
}
