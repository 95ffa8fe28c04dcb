using System.Collections.Generic;

public static partial class StringResolver
{
    private static readonly Dictionary<int, string> Accounts = new Dictionary<int, string>
    {
        [2108065980] = "This account already exists.",
        [2108065986] = "ListGeometry",
        [2108066028] = "TileGeometry",
        [2108066040] = "SortState",
        [2108066056] = "/belreren;component/f/AccountListView.xaml",
        [2108079345] = "Edit playlist",
        [2108079398] = "Playlists (*.m3u;*.m3u8)|*.m3u;*.m3u8|All files (*.*)|*.*",
        [2108079485] = "Please enter a playlist URL or choose a file.",
        [2108080003] = "Select a poster image",
        [2108080015] = "Warning",
        [2108080041] = "Images (*.jpg;*.png)|*.jpg;*.png",
        [2108080106] = "Please enter a name.",
    };
}
