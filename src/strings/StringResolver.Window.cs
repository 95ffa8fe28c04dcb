using System.Collections.Generic;

public static partial class StringResolver
{
    private static readonly Dictionary<int, string> Window = new Dictionary<int, string>
    {
        // MainWindow2
        [2108064774] = "https://torvizo.com",
        [2108064806] = "/belreren;component/epg_player/zzz/o--torvizo-player-1_2_0_80-lll--/app/player/mainwindow2.xaml",
        [2108065417] = "HideSearchOverlay",
        [2108065450] = "CollapseSearchBox",
        [2108065519] = "{0}.{1}.{2}.{3}",
        [2108065525] = "Application closed",
        [2108065566] = "ShowSidePanel",
        [2108065579] = "HideSidePanel",
        [2108065588] = "ShowSearchOverlay",
        [2108065607] = "ExpandSearchBox",
        [2108065618] = "HideSearchPanel",
        [2108065659] = "ShowSearchFlyout",
        [2108065664] = "Entries: ",
        [2108065705] = "{0} entries",
        [2108065734] = "No entries",
        [2108065746] = "BlurIn",
        [2108065785] = "BlurOut",
        [2108065813] = "www.google.com",
        [2108065819] = "No internet connection. Check your network connection and try again.",
        [2108065846] = "Connection error",
        // Themes
        [2108077277] = "Dark",
        [2108065456] = "Black",
        [2108065479] = "Blue",
        [2108065499] = "Gray",
        // Settings page
        [2108067006] = "Settings",
        [2108067035] = "Select a folder",
        [2108067365] = "MAG200",
        [2108067384] = "MAG245",
        [2108067407] = "MAG250",
        [2108067421] = "MAG254",
        [2108077282] = "MAG256",
        [2108067408] = "MAG270",
        [2108067431] = "MAG275",
        [2108067450] = "MAG322",
        [2108067465] = "MAG324",
        [2108067484] = "MAG349",
        [2108067475] = "MAG351",
        [2108067494] = "MAG352",
        [2108067509] = "MAG410",
        [2108067528] = "MAG420",
        [2108067551] = "MAG424",
        [2108067538] = "MAG520",
        [2108067553] = "MAG522",
        [2108067572] = "MAG524",
        [2108067595] = "AuraHD",
        [2108077477] = "Records",
        [2108077491] = @"\torvizo player",
        // FileLogger
        [2108075462] = "_",
        [2108075483] = "yyyy-MM-dd",
        [2108075498] = ".log",
        [2108075519] = "Log started: ",
        [2108068362] = "yyyy-MM-dd HH:mm:ss",
        [2108068373] = "========================================",
        [2108068429] = "[{0}]",
        [2108068419] = "HH:mm:ss.fff",
        [2108068432] = "----------------------------------------",
        // UiDispatcher
        [2108075052] = "The UI dispatcher is not running: call UiDispatcher.EnsureDispatcherRunning() first.",
        // RegistryStore
        [2108075683] = @"Software\torvizo player",
        // UpdateChecker
        [2108077860] = "http://127.0.0.1:8090/update.json",
        [2108077941] = "date",
        [2108077958] = "version",
        [2108077975] = "Update available: ",
        [2108078014] = "Version ",
        [2108078016] = " is available. Do you want to install it now?",
        [2108078070] = "Update",
        [2108077061] = "updater.exe",
        [2108077097] = "torvizo player",
        [2108077172] = "2021-01-01",
        // BulkObservableCollection
        [2108077853] = "Count",
        [2108077841] = "Item[]",
        // StaticTextExtension (LoadingIndicator states)
        [2108078901] = "value",
        [2108078926] = "Active",
        [2108078939] = "Inactive",
        // Strings, StyleExtensions
        [2108094894] = "belreren.Properties.Strings",
        [2108094963] = "style",
        [2108096004] = "other",
        // SessionRecord
        [2108095091] = "Recording starts at {0}",
        [2108094918] = "Recording stops at {0}",
        [2108094928] = "No recording scheduled",
    };
}
