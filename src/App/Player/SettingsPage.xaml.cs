/*
 * Binds a WPF settings page to the shared MainWindow2.Settings store. Each backing field starts
 * with the stored value, and each property setter copies a new value back into the store and
 * raises PropertyChanged, so a bound control edits the settings directly. The constructor builds
 * the XAML tree and then runs LoadSettings, which reassigns the properties from the store and
 * fills defaults for the timezone and the recording and snapshot folders. Theme changes go through
 * ThemeSelectedItem, which resolves the name and swaps the application resources behind a brief
 * busy page. The three folder buttons open a folder dialog, create missing folders and store the
 * choice; the config folder choice also moves two files and is written to RegistryStore.
 */
using belreren.Themes;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

#pragma warning disable CS1591

namespace App.Player
{
    /// <summary>
    /// Interaction logic for SettingsPage.xaml
    /// </summary>
    public sealed partial class SettingsPage : Page, INotifyPropertyChanged
    {
        /// <summary>
        /// Field initializers run before this body, so the fields already hold the stored values;
        /// LoadSettings then reassigns them through the setters once the XAML tree exists, raising
        /// PropertyChanged for most properties.
        /// </summary>
        public SettingsPage()
        {
            InitializeComponent();

            LoadSettings();
        }

        #region Properties

        //---------------- Player ----------------

        public bool IsAutoUpdate
        {
            get => _isAutoUpdate;
            // Pattern shared by the setters below: store the field, write the same value into
            // MainWindow2.Settings.Instance, then notify. There is no equality check, so assigning
            // the current value still rewrites the store and raises PropertyChanged.
            set
            {
                _isAutoUpdate = value;
                MainWindow2.Settings.Instance.AutoUpdate = _isAutoUpdate;
                RaisePropertyChanged("IsAutoUpdate");
            }
        }

        public bool IsLogging
        {
            get => _isLogging;
            set
            {
                _isLogging = value;
                MainWindow2.Settings.Instance.IsLogging = _isLogging;
                RaisePropertyChanged("IsLogging");
            }
        }

        public bool IsLogos
        {
            get => _isLogos;
            set
            {
                _isLogos = value;
                MainWindow2.Settings.Instance.IsLogo = _isLogos;
                RaisePropertyChanged("IsLogos");
            }
        }

        public bool IsAutohidePlaylist
        {
            get => _isAutohidePlaylist;
            set
            {
                _isAutohidePlaylist = value;
                MainWindow2.Settings.Instance.AutohidePlaylist = _isAutohidePlaylist;
                RaisePropertyChanged("IsAutohidePlaylist");
            }
        }

        public bool IsOsd
        {
            get => _isOsd;
            set
            {
                _isOsd = value;
                MainWindow2.Settings.Instance.IsOsd = _isOsd;
                RaisePropertyChanged("IsOsd");
            }
        }

        public string PlayerUserAgent
        {
            get => _playerUserAgent;
            set
            {
                _playerUserAgent = value;
                MainWindow2.Settings.Instance.PlayerUserAgent = _playerUserAgent;
                RaisePropertyChanged("PlayerUserAgent");
            }
        }

        public string StbUserAgent
        {
            get => _stbUserAgent;
            set
            {
                _stbUserAgent = value;
                MainWindow2.Settings.Instance.StbUserAgent = _stbUserAgent;
                RaisePropertyChanged("StbUserAgent");
            }
        }

        public string HeaderFields
        {
            get => _headerFields;
            set
            {
                _headerFields = value;
                MainWindow2.Settings.Instance.HeaderFields = _headerFields;
                RaisePropertyChanged("HeaderFields");
            }
        }

        public bool IsDigitalClock
        {
            get => _isDigitalClock;
            set
            {
                _isDigitalClock = value;
                MainWindow2.Settings.Instance.IsDigitalClock = _isDigitalClock;
                RaisePropertyChanged("IsDigitalClock");
            }
        }

        public string Timezone
        {
            get => _timezone;
            set
            {
                _timezone = value;
                MainWindow2.Settings.Instance.Timezone = _timezone;
                RaisePropertyChanged("Timezone");
            }
        }

        public string ConfigLocation
        {
            get => _configLocation;
            set
            {
                _configLocation = value;
                // Unlike the other setters, this writes the static RoamingDir on
                // MainWindow2.Settings rather than a member of Instance, and it does not touch the
                // registry; ButtonConfigLocation_Click writes RegistryStore itself.
                MainWindow2.Settings.RoamingDir = _configLocation;
                RaisePropertyChanged("ConfigLocation");
            }
        }

        public string RecLocation
        {
            get => _recLocation;
            set
            {
                _recLocation = value;
                MainWindow2.Settings.Instance.RecordingLocation = _recLocation;
                RaisePropertyChanged("RecLocation");
            }
        }

        public string PicturesLocation
        {
            get => _picturesLocation;
            set
            {
                _picturesLocation = value;
                MainWindow2.Settings.Instance.SnapshotsLocation = _picturesLocation;
                RaisePropertyChanged("PicturesLocation");
            }
        }

        public string Referrer
        {
            get => _referrer;
            set
            {
                _referrer = value;
                MainWindow2.Settings.Instance.Referrer = _referrer;
                RaisePropertyChanged("Referrer");
            }
        }

        public int NetworkTimeout
        {
            get => _networkTimeout;
            set
            {
                _networkTimeout = value;
                MainWindow2.Settings.Instance.NetworkTimeout = _networkTimeout;
                RaisePropertyChanged("NetworkTimeout");
            }
        }

        public double PlaylistWidth
        {
            get => _playlistWidth;
            set
            {
                _playlistWidth = value;
                MainWindow2.Settings.Instance.PlaylistWidth = _playlistWidth;
                RaisePropertyChanged("PlaylistWidth");
            }
        }

        public double PlaylistFontSize
        {
            get => _playlistFontSize;
            set
            {
                _playlistFontSize = value;
                MainWindow2.Settings.Instance.PlaylistFontSize = _playlistFontSize;
                RaisePropertyChanged("PlaylistFontSize");
            }
        }

        public double LogoSize
        {
            get => _logoSize;
            set
            {
                _logoSize = value;
                MainWindow2.Settings.Instance.LogoSize = _logoSize;
                RaisePropertyChanged("LogoSize");
            }
        }

        /// <summary>
        /// Item list for a selector; replacing it only notifies and stores nothing, because the
        /// chosen entry is kept through MagSelectedItem.
        /// </summary>
        public ObservableCollection<string> MagSource
        {
            get => _magSource;
            set
            {
                _magSource = value;
                RaisePropertyChanged("MagSource");
            }
        }

        public string MagSelectedItem
        {
            get => _magSelectedItem;
            set
            {
                // Because of the equality check, an unchanged value neither rewrites StbModel nor
                // raises a notification, so the LoadSettings assignment of the already loaded
                // value does nothing here.
                if (_magSelectedItem != value)
                {
                    _magSelectedItem = value;
                    MainWindow2.Settings.Instance.StbModel = _magSelectedItem;
                    RaisePropertyChanged("MagSelectedItem");
                }
            }
        }

        /// <summary>
        /// Fixed list of four theme names; ThemeSelectedItem accepts only names for which
        /// Theme.FromName returns a theme.
        /// </summary>
        public ObservableCollection<string> ThemeSource
        {
            get => _themeSource;
            set
            {
                _themeSource = value;
                RaisePropertyChanged("ThemeSource");
            }
        }

        public string ThemeSelectedItem
        {
            get => _themeSelectedItem;
            set
            {
                if (_themeSelectedItem != value)
                {
                    // A name that Theme.FromName cannot resolve (a null result) is ignored: the
                    // field, the stored Theme and the bindings all keep the old value.
                    var newTheme = Theme.FromName(value);

                    if (newTheme != null)
                    {
                        // The field and the store are updated before ChangeTheme runs, and
                        // listeners are notified last. The field initializer already holds the
                        // stored theme, so the LoadSettings call during construction passes the
                        // same string and skips this block; opening the page does not re-apply the
                        // theme.
                        _themeSelectedItem = value;
                        MainWindow2.Settings.Instance.Theme = _themeSelectedItem;
                        ChangeTheme(newTheme);
                        RaisePropertyChanged("ThemeSelectedItem");
                    }
                }
            }
        }

        public string SerialNumber
        {
            get => _serialNumber;
            set
            {
                _serialNumber = value;
                MainWindow2.Settings.Instance.SerialNumber = _serialNumber;
                RaisePropertyChanged("SerialNumber");
            }
        }

        #endregion

        #region Private Members

        //---------------- Player ----------------

        private bool _isAutoUpdate = MainWindow2.Settings.Instance.AutoUpdate;

        /// <summary>
        /// Like every backing field here, this is read from the store when the page object is
        /// created, before the constructor body runs; later changes to the store reach the field
        /// only when the property is assigned again.
        /// </summary>
        private bool _isLogging = MainWindow2.Settings.Instance.IsLogging;

        private bool _isLogos = MainWindow2.Settings.Instance.IsLogo;

        private bool _isAutohidePlaylist = MainWindow2.Settings.Instance.AutohidePlaylist;

        private bool _isOsd = MainWindow2.Settings.Instance.IsOsd;

        private string _playerUserAgent = MainWindow2.Settings.Instance.PlayerUserAgent;

        private string _stbUserAgent = MainWindow2.Settings.Instance.StbUserAgent;

        private string _headerFields = MainWindow2.Settings.Instance.HeaderFields;

        private bool _isDigitalClock = MainWindow2.Settings.Instance.IsDigitalClock;

        private string _timezone = MainWindow2.Settings.Instance.Timezone;

        /// <summary>
        /// Reads the static RoamingDir, matching what the ConfigLocation setter writes.
        /// </summary>
        private string _configLocation = MainWindow2.Settings.RoamingDir;

        private string _recLocation = MainWindow2.Settings.Instance.RecordingLocation;

        private string _picturesLocation = MainWindow2.Settings.Instance.SnapshotsLocation;

        private string _referrer = MainWindow2.Settings.Instance.Referrer;

        private int _networkTimeout = MainWindow2.Settings.Instance.NetworkTimeout;

        private double _playlistWidth = MainWindow2.Settings.Instance.PlaylistWidth;

        private double _playlistFontSize = MainWindow2.Settings.Instance.PlaylistFontSize;

        private double _logoSize = MainWindow2.Settings.Instance.LogoSize;

        /// <summary>
        /// Selector entries are resolved strings, kept in the order listed here.
        /// </summary>
        private ObservableCollection<string> _magSource = new ObservableCollection<string>()
        {
            StringResolver.ResolveString(2108067365),
            StringResolver.ResolveString(2108067384),
            StringResolver.ResolveString(2108067407),
            StringResolver.ResolveString(2108067421),
            StringResolver.ResolveString(2108077282),
            StringResolver.ResolveString(2108067408),
            StringResolver.ResolveString(2108067431),
            StringResolver.ResolveString(2108067450),
            StringResolver.ResolveString(2108067465),
            StringResolver.ResolveString(2108067484),
            StringResolver.ResolveString(2108067475),
            StringResolver.ResolveString(2108067494),
            StringResolver.ResolveString(2108067509),
            StringResolver.ResolveString(2108067528),
            StringResolver.ResolveString(2108067551),
            StringResolver.ResolveString(2108067538),
            StringResolver.ResolveString(2108067553),
            StringResolver.ResolveString(2108067572),
            StringResolver.ResolveString(2108067595),
        };

        /// <summary>
        /// Starts as the stored model; nothing here checks that it is one of the MagSource entries.
        /// </summary>
        private string _magSelectedItem = MainWindow2.Settings.Instance.StbModel;

        private ObservableCollection<string> _themeSource = new ObservableCollection<string>()
        {
            "Dark",
            "Black",
            "Blue",
            "Gray",
        };

        /// <summary>
        /// Starts as the stored theme name, so the ThemeSelectedItem setter sees no change when
        /// LoadSettings assigns that same name.
        /// </summary>
        private string _themeSelectedItem = MainWindow2.Settings.Instance.Theme;

        private string _serialNumber = MainWindow2.Settings.Instance.SerialNumber;

        #endregion

        #region Events 
        
        /// <summary>
        /// Builds a TextBindingState whose title is a resolved string and hands it to
        /// MainWindow2.ShowTitleBar.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            var item = new TextBindingState();
            item.SetTitle(StringResolver.ResolveString(2108067006));

            MainWindow2.ShowTitleBar(item);
        }

        #endregion

        #region Functions
        
        /// <summary>
        /// Reassigns the properties from the store after construction. Most assignments go through
        /// setters, so each writes its value back and raises PropertyChanged; PlaylistFontSize is
        /// assigned to its field directly and raises no notification here.
        /// </summary>
        private void LoadSettings()
        {
            ThemeSelectedItem = MainWindow2.Settings.Instance.Theme;
            ConfigLocation = MainWindow2.Settings.RoamingDir;
            PlayerUserAgent = MainWindow2.Settings.Instance.PlayerUserAgent;
            StbUserAgent = MainWindow2.Settings.Instance.StbUserAgent;
            HeaderFields = MainWindow2.Settings.Instance.HeaderFields;
            Referrer = MainWindow2.Settings.Instance.Referrer;
            // A null or empty stored timezone becomes Europe/Berlin, and the setter writes that
            // default back into the store.
            Timezone = string.IsNullOrEmpty(MainWindow2.Settings.Instance.Timezone) ? "Europe/Berlin" : MainWindow2.Settings.Instance.Timezone;
            MagSelectedItem = MainWindow2.Settings.Instance.StbModel;
            SerialNumber = MainWindow2.Settings.Instance.SerialNumber;

            NetworkTimeout = MainWindow2.Settings.Instance.NetworkTimeout;
            PlaylistWidth = MainWindow2.Settings.Instance.PlaylistWidth;
            _playlistFontSize = MainWindow2.Settings.Instance.PlaylistFontSize;
            LogoSize = MainWindow2.Settings.Instance.LogoSize;
            IsAutoUpdate = MainWindow2.Settings.Instance.AutoUpdate;
            IsLogging = MainWindow2.Settings.Instance.IsLogging;
            IsLogos = MainWindow2.Settings.Instance.IsLogo;
            IsAutohidePlaylist = MainWindow2.Settings.Instance.AutohidePlaylist;
            IsOsd = MainWindow2.Settings.Instance.IsOsd;
            IsDigitalClock = MainWindow2.Settings.Instance.IsDigitalClock;

            // A missing recording folder defaults to the Personal folder plus two resolved path
            // segments. It is written to the store first so that the RecLocation assignment below
            // picks it up; the folder itself is not created here.
            if (string.IsNullOrEmpty(MainWindow2.Settings.Instance.RecordingLocation))
                MainWindow2.Settings.Instance.RecordingLocation = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), StringResolver.ResolveString(2108077222), StringResolver.ResolveString(2108077477));

            // Snapshots get the same kind of default, sharing the first resolved segment and
            // differing only in the last one.
            if (string.IsNullOrEmpty(MainWindow2.Settings.Instance.SnapshotsLocation))
                MainWindow2.Settings.Instance.SnapshotsLocation = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), StringResolver.ResolveString(2108077222), StringResolver.ResolveString(2108077515));

            RecLocation = MainWindow2.Settings.Instance.RecordingLocation;
            PicturesLocation = MainWindow2.Settings.Instance.SnapshotsLocation;
        }

        /// <summary>
        /// Shows a LoadingPage, with its arcs hidden, as a cover while StyleManager swaps the theme
        /// in the application-wide resources. Because the method is async void, the calling setter
        /// returns before the cover is removed.
        /// </summary>
        private async void ChangeTheme(Theme theme)
        {
            var busy = new LoadingPage() { ArcsHost = { Visibility = Visibility.Hidden } };
            MainWindow2.ShowPage(busy);

            // Update the application theme
            StyleManager.SetAppTheme(Application.Current.Resources, theme);

            // Waits about 125 ms on a thread-pool thread, so the UI thread stays free to render
            // the new resources before the cover is taken away.
            await Task.Run(() => Thread.Sleep(125));
            busy.IsArcsActive = false;
            // Takes the busy page away with RemoveLastPage; InvalidateVisual then asks WPF to
            // redraw this page with the new resources.
            MainWindow2.RemoveLastPage();
            InvalidateVisual();
        }

        /// <summary>
        /// Lets the user pick the config folder. An empty ConfigLocation is first replaced by a
        /// folder under ApplicationData and saved to the store and the registry, which persists
        /// even if the dialog is then cancelled.
        /// </summary>
        private void ButtonConfigLocation_Click(object sender, RoutedEventArgs e)
        {
            string currentLoc = this.ConfigLocation;

            if (string.IsNullOrEmpty(currentLoc))
            {
                // Use the application data folder as fallback
                currentLoc = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "torvizo player");
                this.ConfigLocation = currentLoc;
                MainWindow2.Settings.RoamingDir = currentLoc;

                RegistryStore.WriteValue("ConfigLocation", currentLoc);
            }

            // The current folder is created if it is missing, so the dialog can open on it;
            // RoamingDir is set to it first.
            if (!Directory.Exists(currentLoc))
            {
                MainWindow2.Settings.RoamingDir = currentLoc;
                Directory.CreateDirectory(currentLoc);
            }

            // The dialog opens on currentLoc, is owned by the main window and uses its description
            // as the title.
            var dlg = new libmpv.VistaDialog.VistaFolderBrowserDialog()
            {
                Description = StringResolver.ResolveString(2108067035),
                UseDescriptionForTitle = true,
                SelectedPath = currentLoc
            };

            // Only a confirmed dialog changes anything further; cancelling keeps the current
            // location.
            if (dlg.ShowDialog(Application.Current.MainWindow).Value)
            {
                var selectedLoc = dlg.SelectedPath;
                this.ConfigLocation = selectedLoc;
                MainWindow2.Settings.RoamingDir = selectedLoc;

                var oldSetting = System.IO.Path.Combine(currentLoc, "settings.json");
                var newSetting = System.IO.Path.Combine(selectedLoc, "settings.json");

                var oldInfo = System.IO.Path.Combine(currentLoc, "info.txt");
                var newInfo = System.IO.Path.Combine(selectedLoc, "info.txt");

                // Each file moves only when it exists in the old folder and not in the new one, so
                // an existing file in the target folder is kept and the old copy stays in place.
                // Picking the same folder makes both paths equal, so nothing moves.
                if (File.Exists(oldSetting) && !File.Exists(newSetting))
                    File.Move(oldSetting, newSetting);

                if (File.Exists(oldInfo) && !File.Exists(newInfo))
                    File.Move(oldInfo, newInfo);

                // The registry gets the new path after the moves.
                RegistryStore.WriteValue("ConfigLocation", selectedLoc);
            }
        }

        /// <summary>
        /// Lets the user pick the recording folder, starting from the stored one, or from
        /// Personal\Record when it is empty.
        /// </summary>
        private void ButtonRecLocation_Click(object sender, RoutedEventArgs e)
        {
            string currentLoc = this.RecLocation;

            if (string.IsNullOrEmpty(currentLoc))
                currentLoc = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\Record";

            // Any exception while checking or creating the folder, such as a drive that is not
            // ready, switches the dialog's start to a fallback path under the Personal folder;
            // that fallback path is neither created nor stored.
            try // when the drive is not ready
            {
                if (!Directory.Exists(currentLoc))
                {
                    MainWindow2.Settings.Instance.RecordingLocation = currentLoc;
                    Directory.CreateDirectory(currentLoc);
                }
            }
            catch
            {
                currentLoc = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + StringResolver.ResolveString(2108077491);
            }

            var dlg = new libmpv.VistaDialog.VistaFolderBrowserDialog()
            {
                Description = StringResolver.ResolveString(2108067035),
                UseDescriptionForTitle = true,
                SelectedPath = currentLoc
            };

            // On confirm, the chosen path replaces RecLocation and the stored RecordingLocation; a
            // cancel leaves both as they were, apart from any value stored above.
            if (dlg.ShowDialog(Application.Current.MainWindow).Value)
            {
                var selectedLoc = dlg.SelectedPath;

                this.RecLocation = selectedLoc;
                MainWindow2.Settings.Instance.RecordingLocation = selectedLoc;
            }
        }

        /// <summary>
        /// Same flow as the recording button, but for the snapshots folder, with Personal\Snapshots
        /// as the default for an empty value and the same fallback on failure.
        /// </summary>
        private void ButtonPicturesLocation_Click(object sender, RoutedEventArgs e)
        {
            var currentLoc = this.PicturesLocation;

            if (string.IsNullOrEmpty(currentLoc))
                currentLoc = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\Snapshots";

            try // when the drive is not ready
            {
                if (!Directory.Exists(currentLoc))
                {
                    MainWindow2.Settings.Instance.SnapshotsLocation = currentLoc;
                    Directory.CreateDirectory(currentLoc);
                }
            }
            catch
            {
                currentLoc = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + StringResolver.ResolveString(2108077491);
            }

            var dlg = new libmpv.VistaDialog.VistaFolderBrowserDialog()
            {
                Description = StringResolver.ResolveString(2108067035),
                UseDescriptionForTitle = true,
                SelectedPath = currentLoc
            };

            if (dlg.ShowDialog(Application.Current.MainWindow).Value)
            {
                var selectedLoc = dlg.SelectedPath;

                this.PicturesLocation = selectedLoc;
                MainWindow2.Settings.Instance.SnapshotsLocation = selectedLoc;
            }
        }

        /// <summary>
        /// Opens the hyperlink's absolute URI through the shell, so the system's default handler
        /// for that scheme launches it; marking the event handled keeps WPF from also navigating to
        /// it.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri)
            {
                UseShellExecute = true
            });

            e.Handled = true;
        }
        
        #endregion
        
        #region INotifyPropertyChanged

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Property names are passed as literal strings, so a renamed property needs its literal
        /// updated or its bindings stop refreshing. The null-conditional call does nothing when
        /// there are no subscribers.
        /// </summary>
        protected void RaisePropertyChanged(String propertyName)
        {
            this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
