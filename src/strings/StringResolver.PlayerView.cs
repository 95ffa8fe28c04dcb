using System.Collections.Generic;

public static partial class StringResolver
{
    private static readonly Dictionary<int, string> PlayerView = new Dictionary<int, string>
    {
        [2108078819] = "EpgSource",
        [2108079258] = "recordData",
        [2108093127] = "repeat_none",
        [2108093164] = "repeat_all",
        [2108093173] = "repeat_one",
        [2108094424] = "HidePanel",
        [2108094451] = "ShowPanel",
        [2108095106] = "ShowFlyout",
        [2108095176] = "ShowPlaylist",
        [2108095304] = "ShowLongNotification",
        [2108095315] = "ShowNotification",
        [2108095352] = "NotificationMessage",
        [2108095362] = "ShowEpgNotification",
        [2108095396] = "EpgNotification",
        [2108095410] = "ShowPanelBorder",
    };
}
