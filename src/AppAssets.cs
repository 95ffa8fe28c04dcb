using System;
using System.Linq;
//Holds the file types the player opens and the blank cursor it shows over the video.
public static class AppAssets
{
    public static readonly string[] MediaExtensions = { ".MP4", ".MKV", ".AVI", ".MOV", ".WMV", ".FLV", ".WEBM", ".MPG", ".MPEG", ".M4V", ".TS", ".M2TS", ".VOB", ".3GP", ".OGV", ".MP3", ".AAC", ".FLAC", ".WAV", ".OGG", ".M4A", ".WMA", ".OPUS", ".SRT", ".ASS", ".SUB", ".SSA" };
    /// <summary>
    /// Image types are all media types plus the still-image ones.
    /// </summary>
    public static readonly string[] ImageExtensions = MediaExtensions.Concat(new[] { ".JPG", ".JPEG", ".PNG", ".BMP", ".GIF" }).ToArray();
    /// <summary>
    /// Each filter is a label|pattern pair with lower-case patterns, e.g. "Media
    /// files|*.mp4;*.mkv;…".
    /// </summary>
    public static readonly string FileDialogFilter = "Media files|" + string.Join(";", MediaExtensions.Select(e => "*" + e.ToLowerInvariant())) + "|Playlists|*.m3u;*.m3u8|Subtitles|*.srt;*.ass;*.sub;*.ssa|All files|*.*";
    /// <summary>
    /// Every read builds a new array, so a caller that changes its copy affects no other caller.
    /// </summary>
    public static byte[] HiddenCursor => CreateBlankCursor();
    private static byte[] CreateBlankCursor() {
        // One 32x32 1-bit cursor image: header, directory entry, bitmap header, zero colours and XOR mask, AND mask all set.
        byte[] data = new byte[326];
        data[2] = 2; data[4] = 1;
        data[6] = 32; data[7] = 32; data[8] = 2; BitConverter.GetBytes(304).CopyTo(data, 14); data[18] = 22;
        data[22] = 40; data[26] = 32; data[30] = 64; data[34] = 1; data[36] = 1;
        for (int i = 198; i < data.Length; i++) data[i] = 0xFF;
        return data;
    }
}
