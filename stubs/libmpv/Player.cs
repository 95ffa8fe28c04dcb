// Stand-in for the outside library libmpv (libmpv.Player): the mpv player and its video surface.
// mpv is a renderer and is not rebuilt here: this plain stand-in keeps the state the player page sets and reads
// and raises the player's events at the matching calls. It plays no video and loads no native library.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using libmpv.Player.Keepopen;

namespace libmpv.Player.Keepopen
{
    public enum KeepOpen
    {
        No,
        Yes,
        Always
    }
}

namespace libmpv.Player
{
    public sealed class MpvPlayerException : Exception
    {
        public MpvPlayerException(string message) : base(message)
        {
        }
    }

    /// <summary>mpv's property interface.</summary>
    public sealed class MpvApi
    {
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.Ordinal);

        public void SetPropertyString(string name, string value) => properties[name] = value ?? string.Empty;

        internal string GetPropertyString(string name) => properties.TryGetValue(name, out string value) ? value : string.Empty;
    }

    public abstract class MpvPlayerBase
    {
        private const string RecordProperty = "stream-record";
        private readonly List<string> subtitles = new List<string>();

        public event EventHandler MediaPaused;
        public event EventHandler MediaResumed;
        public event EventHandler MediaLoaded;
        public event EventHandler MediaError;
        public event EventHandler MediaFinished;
        public event EventHandler MediaUnloaded;
        public event EventHandler MediaTracksChanged;

        public MpvApi Api { get; } = new MpvApi();

        public bool IsMediaLoaded { get; private set; }
        public bool IsPlaying { get; private set; }
        public bool IsRecording => Api.GetPropertyString(RecordProperty).Length > 0;
        public bool IsAddedSub => subtitles.Count > 0;
        public bool IsMuted { get; set; }
        public string MediaTitle { get; private set; }
        public string CurrentUrl { get; private set; }
        public double Duration { get; private set; }
        public int Volume { get; set; }
        public int LoopTimeOut { get; set; }
        private string videoTrack, audioTrack, subtitleTrack;

        // The track menus hand over a track's title; the player keeps its id from TrackList (an id stays an id).
        public string VideoTrack { get => videoTrack; set => videoTrack = TrackId("video", value); }
        public string AudioTrack { get => audioTrack; set => audioTrack = TrackId("audio", value); }
        public string SubtitleTrack { get => subtitleTrack; set => subtitleTrack = TrackId("sub", value); }
        public long Contrast { get; set; }
        public long Brightness { get; set; }
        public long Saturation { get; set; }
        public long Hue { get; set; }
        public int SubFontSize { get; set; } = 55;
        public int SubPos { get; set; } = 100;
        public double SubDelay { get; set; }
        public int SubSeek { get; set; }
        public string HeaderFields { get; set; }
        public string Referrer { get; set; }
        public long NetworkTimeout { get; set; }

        private double position;

        public double Position
        {
            get => position;
            set
            {
                position = Math.Max(0, value);
                if (IsMediaLoaded && Duration > 0 && position >= Duration)
                {
                    IsPlaying = false;
                    MediaFinished?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>Tracks by kind ("video", "audio", "sub"), each a map of title to track id.</summary>
        public Dictionary<string, Dictionary<string, string>> TrackList
        {
            get
            {
                var tracks = new Dictionary<string, Dictionary<string, string>>();
                if (!IsMediaLoaded) return tracks;
                // Every loaded file reports one video and one audio track here, whatever the file
                // holds, while mpv lists the tracks the file really has.
                tracks["video"] = new Dictionary<string, string> { ["Off"] = "no", ["Video 1"] = "1" };
                tracks["audio"] = new Dictionary<string, string> { ["Off"] = "no", ["Audio 1"] = "1" };
                var sub = new Dictionary<string, string> { ["Off"] = "no" };
                for (int i = 0; i < subtitles.Count; i++) sub[Path.GetFileName(subtitles[i])] = (i + 1).ToString();
                tracks["sub"] = sub;
                return tracks;
            }
        }

        private string TrackId(string kind, string track) =>
            track != null && TrackList.TryGetValue(kind, out var tracks) && tracks.TryGetValue(track, out string id) ? id : track;

        public void Load(string url, string title, bool replace)
        {
            bool isLocal = Uri.TryCreate(url, UriKind.Absolute, out Uri uri) ? uri.IsFile : true;
            if (string.IsNullOrWhiteSpace(url) || (isLocal && !File.Exists(url)))
            {
                MediaError?.Invoke(this, EventArgs.Empty);
                return;
            }
            if (IsMediaLoaded && replace) Stop();
            CurrentUrl = url;
            MediaTitle = string.IsNullOrEmpty(title) ? Path.GetFileName(url) : title;
            position = 0;
            // Duration is never set above 0 here, so the end check in Position never raises
            // MediaFinished; mpv reports the file's length and ends the file itself.
            Duration = 0;
            IsMediaLoaded = true;
            VideoTrack = AudioTrack = "1";
            SubtitleTrack = "no";
            // mpv opens a file in the background and reports it loaded later, but this stub raises
            // MediaLoaded and MediaTracksChanged before Load returns.
            MediaLoaded?.Invoke(this, EventArgs.Empty);
            MediaTracksChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Resume()
        {
            if (!IsMediaLoaded || IsPlaying) return;
            IsPlaying = true;
            MediaResumed?.Invoke(this, EventArgs.Empty);
        }

        public void Pause()
        {
            if (!IsPlaying) return;
            IsPlaying = false;
            MediaPaused?.Invoke(this, EventArgs.Empty);
        }

        public void Stop()
        {
            if (!IsMediaLoaded) return;
            StopRecording();
            subtitles.Clear();
            IsPlaying = false;
            IsMediaLoaded = false;
            CurrentUrl = null;
            MediaTitle = null;
            position = 0;
            MediaUnloaded?.Invoke(this, EventArgs.Empty);
        }

        // No video is shown, so there is no picture, request or on-screen text to change.
        public void SetAspectRatio(string ratio)
        {
        }

        /// <summary>
        /// The user agent is dropped here, while mpv sends it with its HTTP requests.
        /// </summary>
        public void SetUserAgent(string userAgent)
        {
        }

        public void AddSubtitle(string path)
        {
            if (!IsMediaLoaded || string.IsNullOrEmpty(path)) return;
            subtitles.Add(path);
            SubtitleTrack = subtitles.Count.ToString();
            MediaTracksChanged?.Invoke(this, EventArgs.Empty);
        }

        public void RemoveSubtitle()
        {
            if (subtitles.Count == 0) return;
            subtitles.Clear();
            SubtitleTrack = "no";
            MediaTracksChanged?.Invoke(this, EventArgs.Empty);
        }

        public void ShowInfo()
        {
        }

        public void ShowText(string text, string duration)
        {
        }

        public void TakeSnapshot(string path)
        {
            // No video is rendered, so there is no frame to write.
        }

        public void StopRecording() => Api.SetPropertyString(RecordProperty, string.Empty);

        public void LoadConfig(string path)
        {
        }

        public void LoadScripts(string folder)
        {
        }
    }

    public sealed class MpvPlayer : MpvPlayerBase
    {
        public MpvPlayer(string dllPath)
        {
            // the stand-in loads no native library
        }

        public bool Loop { get; set; }

        public bool AutoPlay { get; set; }

        public KeepOpen KeepOpen { get; set; }
    }

    public enum MouseInput
    {
        None,
        Left,
        Right
    }

    public sealed class MouseStateEventArgs : EventArgs
    {
        public MouseStateEventArgs(MouseInput button, int clickCount, Point location)
        {
            Button = button;
            ClickCount = clickCount;
            Location = location;
        }

        public MouseInput Button { get; }
        public int ClickCount { get; }
        public Point Location { get; }
    }

    public sealed class MouseWheelDeltaEventArgs : EventArgs
    {
        public MouseWheelDeltaEventArgs(int delta)
        {
            Delta = delta;
        }

        public int Delta { get; }
    }

    /// <summary>The video surface: a black area that forwards the mouse to the page.</summary>
    public sealed class VideoView : FrameworkElement
    {
        private System.Windows.Forms.Cursor videoCursor;

        public event EventHandler<MouseStateEventArgs> VideoMouseDown;
        public event EventHandler<MouseStateEventArgs> VideoMouseUp;
        public event EventHandler<MouseStateEventArgs> VideoMouseMove;
        public event EventHandler VideoMouseLeave;
        public event EventHandler<MouseWheelDeltaEventArgs> VideoMouseWheel;

        public MpvPlayerBase Player { get; set; }

        public System.Windows.Forms.Cursor VideoCursor
        {
            get => videoCursor;
            set
            {
                videoCursor = value;
                Cursor = value == System.Windows.Forms.Cursors.Arrow || value == null ? Cursors.Arrow : Cursors.None;
            }
        }

        protected override void OnRender(DrawingContext drawingContext) =>
            drawingContext.DrawRectangle(Brushes.Black, null, new Rect(RenderSize));

        protected override void OnMouseDown(MouseButtonEventArgs e) =>
            VideoMouseDown?.Invoke(this, new MouseStateEventArgs(ToInput(e.ChangedButton), e.ClickCount, e.GetPosition(this)));

        protected override void OnMouseUp(MouseButtonEventArgs e) =>
            VideoMouseUp?.Invoke(this, new MouseStateEventArgs(ToInput(e.ChangedButton), e.ClickCount, e.GetPosition(this)));

        protected override void OnMouseMove(MouseEventArgs e) =>
            VideoMouseMove?.Invoke(this, new MouseStateEventArgs(MouseInput.None, 0, e.GetPosition(this)));

        protected override void OnMouseLeave(MouseEventArgs e) => VideoMouseLeave?.Invoke(this, EventArgs.Empty);

        protected override void OnMouseWheel(MouseWheelEventArgs e) => VideoMouseWheel?.Invoke(this, new MouseWheelDeltaEventArgs(e.Delta));

        private static MouseInput ToInput(MouseButton button) => button switch
        {
            MouseButton.Left => MouseInput.Left,
            MouseButton.Right => MouseInput.Right,
            _ => MouseInput.None
        };
    }
}
