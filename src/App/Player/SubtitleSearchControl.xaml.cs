/*
 * A WPF user control that searches a subtitle supplier by phrase, filters the hits by a chosen
 * language, lists them, and downloads the picked entry into the temp folder. The search is handed
 * to the thread pool, and the list is changed only through the UI dispatcher: RunSearch clears it,
 * awaits SearchEntries, then adds each entry back one by one and sets StatusText for the no-result
 * and error cases. Selecting a listed entry downloads it and raises the bubbling DownloadFinished
 * routed event with the saved path. Clicking the overlay raises CancelSubDownloaderClick and
 * empties the list. Bindable properties report changes through INotifyPropertyChanged.
 */
using libmpv.Extensions;
using libmpv.OSDB;
using belreren.Controls.Subtitles;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace App.Player
{
    /// <summary>
    /// Interaction logic for SubtitleSearchControl.xaml
    /// </summary>
    public sealed partial class SubtitleSearchControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Registered as a bubbling routed event, so any ancestor element can handle the cancel
        /// click without a direct reference to this control.
        /// </summary>
        public static readonly System.Windows.RoutedEvent CancelSubDownloaderClickEvent = System.Windows.EventManager.RegisterRoutedEvent("CancelSubDownloaderClick", System.Windows.RoutingStrategy.Bubble, typeof(System.Windows.RoutedEventHandler), typeof(SubtitleSearchControl));
        /// <summary>
        /// Raised with StringRoutedEventArgs that carry the local path of the downloaded subtitle
        /// file.
        /// </summary>
        public static readonly System.Windows.RoutedEvent DownloadFinishedEvent = System.Windows.EventManager.RegisterRoutedEvent("DownloadFinished", System.Windows.RoutingStrategy.Bubble, typeof(DownloadedSubEventHandler), typeof(SubtitleSearchControl));
        /// <summary>
        /// Empty while results are on show; otherwise it holds a progress, no-result or exception
        /// message.
        /// </summary>
        private string mStatusText;
        /// <summary>
        /// Set through SubtitleList in the constructor. After that it is only cleared and refilled,
        /// so bindings keep the same collection instance.
        /// </summary>
        private ObservableCollection<SubtitleEntry> mSubEntries;
        /// <summary>
        /// Each option is built from two resolved strings. The string resolved from the first
        /// entry's first argument is also what SearchEntries treats as "no filter" when the
        /// selected code equals it.
        /// </summary>
        private ObservableCollection<SubtitleLanguage> mLanguages = new ObservableCollection<SubtitleLanguage>
        (
            new []
            {
                new SubtitleLanguage(StringResolver.ResolveString(2108071995), StringResolver.ResolveString(2108072013)),
                new SubtitleLanguage(StringResolver.ResolveString(2108072007), StringResolver.ResolveString(2108072025)),
                new SubtitleLanguage(StringResolver.ResolveString(2108072046), StringResolver.ResolveString(2108072032)),
                new SubtitleLanguage(StringResolver.ResolveString(2108072055), StringResolver.ResolveString(2108072073)),
                new SubtitleLanguage(StringResolver.ResolveString(2108072094), StringResolver.ResolveString(2108072080)),
                new SubtitleLanguage(StringResolver.ResolveString(2108072103), StringResolver.ResolveString(2108072121)),
                new SubtitleLanguage(StringResolver.ResolveString(2108072143), StringResolver.ResolveString(2108072129)),
                new SubtitleLanguage(StringResolver.ResolveString(2108072151), StringResolver.ResolveString(2108072169)),
                new SubtitleLanguage(StringResolver.ResolveString(2108072188), StringResolver.ResolveString(2108072182)),
                new SubtitleLanguage(StringResolver.ResolveString(2108072198), StringResolver.ResolveString(2108072216)),
                new SubtitleLanguage(StringResolver.ResolveString(2108072238), StringResolver.ResolveString(2108072224)),
                new SubtitleLanguage(StringResolver.ResolveString(2108072246), StringResolver.ResolveString(2108072264)),
                new SubtitleLanguage(StringResolver.ResolveString(2108072286), StringResolver.ResolveString(2108072272)),
                new SubtitleLanguage(StringResolver.ResolveString(2108072289), StringResolver.ResolveString(2108072315)),
                new SubtitleLanguage(StringResolver.ResolveString(2108072335), StringResolver.ResolveString(2108072321)),
                new SubtitleLanguage(StringResolver.ResolveString(2108072340), StringResolver.ResolveString(2108072366)),
                new SubtitleLanguage(StringResolver.ResolveString(2108072354), StringResolver.ResolveString(2108072372)),
                new SubtitleLanguage(StringResolver.ResolveString(2108072394), StringResolver.ResolveString(2108072412)),
                new SubtitleLanguage(StringResolver.ResolveString(2108072428), StringResolver.ResolveString(2108072422)),
                new SubtitleLanguage(StringResolver.ResolveString(2108072439), StringResolver.ResolveString(2108073481)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073503), StringResolver.ResolveString(2108073489)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073508), StringResolver.ResolveString(2108073534)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073551), StringResolver.ResolveString(2108073537)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073558), StringResolver.ResolveString(2108073576)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073599), StringResolver.ResolveString(2108073585)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073605), StringResolver.ResolveString(2108073631)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073618), StringResolver.ResolveString(2108073636)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073656), StringResolver.ResolveString(2108073650)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073666), StringResolver.ResolveString(2108073684)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073700), StringResolver.ResolveString(2108073726)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073737), StringResolver.ResolveString(2108073731)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073745), StringResolver.ResolveString(2108073771)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073784), StringResolver.ResolveString(2108073778)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073793), StringResolver.ResolveString(2108073819)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073839), StringResolver.ResolveString(2108073825)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073844), StringResolver.ResolveString(2108073870)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073884), StringResolver.ResolveString(2108073878)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073889), StringResolver.ResolveString(2108073915)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073927), StringResolver.ResolveString(2108073945)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073960), StringResolver.ResolveString(2108073954)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073974), StringResolver.ResolveString(2108072968)),
                new SubtitleLanguage(StringResolver.ResolveString(2108072984), StringResolver.ResolveString(2108072978)),
                new SubtitleLanguage(StringResolver.ResolveString(2108072994), StringResolver.ResolveString(2108073012)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073028), StringResolver.ResolveString(2108073054)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073068), StringResolver.ResolveString(2108073062)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073076), StringResolver.ResolveString(2108073102)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073117), StringResolver.ResolveString(2108073111)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073126), StringResolver.ResolveString(2108073144)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073181), StringResolver.ResolveString(2108073175)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073188), StringResolver.ResolveString(2108073214)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073228), StringResolver.ResolveString(2108073222)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073236), StringResolver.ResolveString(2108073262)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073278), StringResolver.ResolveString(2108073264)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073287), StringResolver.ResolveString(2108073305)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073321), StringResolver.ResolveString(2108073315)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073329), StringResolver.ResolveString(2108073355)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073369), StringResolver.ResolveString(2108073363)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073377), StringResolver.ResolveString(2108073403)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073422), StringResolver.ResolveString(2108073408)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073430), StringResolver.ResolveString(2108073448)),
                new SubtitleLanguage(StringResolver.ResolveString(2108073471), StringResolver.ResolveString(2108073457)),
                new SubtitleLanguage(StringResolver.ResolveString(2108074506), StringResolver.ResolveString(2108074524)),
                new SubtitleLanguage(StringResolver.ResolveString(2108074514), StringResolver.ResolveString(2108074532)),
                new SubtitleLanguage(StringResolver.ResolveString(2108074548), StringResolver.ResolveString(2108074574)),
                new SubtitleLanguage(StringResolver.ResolveString(2108074563), StringResolver.ResolveString(2108074581))
            }
        );

        /// <summary>
        /// Stays null until the user picks a language; a null selection means results are not
        /// filtered by language.
        /// </summary>
        private SubtitleLanguage mSelectedLanguage;
        /// <summary>
        /// Starts as an empty string rather than null, so bindings to SubSearchText never see null
        /// at first.
        /// </summary>
        private string mSearchPhrase = string.Empty;
        /// <summary>
        /// One supplier instance per control, used for both searching and downloading.
        /// </summary>
        private ISubtitleSupplier mSupplier = new OpenSubtitles();

        public SubtitleSearchControl()
        {
            // Builds the XAML tree first, so the property assignments below notify bindings that
            // already exist.
            InitializeComponent();

            // Assigned through the property, so PropertyChanged fires and the bound list picks up
            // the new collection.
            this.SubtitleList = new ObservableCollection<SubtitleEntry>();
            this.StatusText = string.Empty;
        }

        /// <summary>
        /// Each read of the property creates a new command object.
        /// </summary>
        public ICommand SearchClearCommand => new RelayCommand2(ClearSearchText);

        /// <summary>
        /// The bound command's string parameter becomes the phrase passed to SearchSubtitles.
        /// </summary>
        public ICommand SearchCommand => new RelayCommand<string>(SearchSubtitles);

        /// <summary>
        /// A CLR event wrapper over the routed event, so handlers can be attached from XAML or
        /// code.
        /// </summary>
        public event RoutedEventHandler CancelSubDownloaderClick
        {
            add { AddHandler(CancelSubDownloaderClickEvent, value); }
            remove { RemoveHandler(CancelSubDownloaderClickEvent, value); }
        }

        public event DownloadedSubEventHandler DownloadFinished
        {
            add { AddHandler(DownloadFinishedEvent, value); }
            remove { RemoveHandler(DownloadFinishedEvent, value); }
        }

        /// <summary>
        /// Replacing the collection raises PropertyChanged. Adding or removing items is reported by
        /// the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<SubtitleLanguage> AllLanguages
        {
            get { return mLanguages; }
            set
            {
                mLanguages = value;
                // Every setter here raises PropertyChanged unconditionally, even when the new
                // value equals the old one.
                OnPropertyChanged(StringResolver.ResolveString(2108074642));
            }
        }

        public ObservableCollection<SubtitleEntry> SubtitleList
        {
            get { return mSubEntries; }
            set
            {
                mSubEntries = value;
                OnPropertyChanged(StringResolver.ResolveString(2108074687));
            }
        }

        public string StatusText
        {
            get { return mStatusText; }
            // Set from thread-pool code in RunSearch as well as from the UI thread.
            set
            {
                mStatusText = value;
                OnPropertyChanged(StringResolver.ResolveString(2108074696));
            }
        }

        public string SubSearchText
        {
            get { return mSearchPhrase; }
            set
            {
                mSearchPhrase = value;
                OnPropertyChanged(StringResolver.ResolveString(2108074715));
            }
        }

        public SubtitleLanguage SelectedLanguage
        {
            get { return mSelectedLanguage; }
            set
            {
                mSelectedLanguage = value;
                OnPropertyChanged(StringResolver.ResolveString(2108074727));
            }
        }

        /// <summary>
        /// Goes through the property so a text box bound to SubSearchText is cleared too.
        /// </summary>
        public void ClearSearchText()
        {
            this.SubSearchText = StringExtensions.Empty;
        }

        /// <summary>
        /// An empty phrase does nothing. Because RunSearch is async void, the awaited task
        /// completes once RunSearch reaches its first pending await, not when the search and list
        /// filling have ended.
        /// </summary>
        public async void SearchSubtitles(string phrase)
        {
            if (phrase.Any())
            {
                await Task.Run(() => RunSearch(phrase));
            }
        }

        /// <summary>
        /// The order matters: the status is set and the old list is cleared on the UI thread,
        /// blocking until that is done, before any search result is added. A null result and an
        /// empty result give different status messages, and any exception's message replaces the
        /// status text.
        /// </summary>
        private async void RunSearch(string phrase)
        {
            try
            {
                this.StatusText = StringResolver.ResolveString(2108072918);
                // The list is bound to the UI, so it must be cleared on the dispatcher thread
                // rather than on this pool thread.
                global::UiDispatcher.InvokeBlocking(ClearSubtitles);

                List<SubtitleEntry> subs = await SearchEntries(phrase);

                if (subs == null)
                {
                    this.StatusText = StringResolver.ResolveString(2108072949);
                }
                else if(subs.Count == 0)
                {
                    this.StatusText = StringResolver.ResolveString(2108071953);
                }
                else
                {
                    // Each entry is added through AddSubtitleEntry, which marshals the Add onto
                    // the UI thread.
                    await subs.ForEachAsync(AddSubtitleEntry);
                    // Clears the status when at least one entry reached the list; otherwise it
                    // shows the same message as the empty-result branch.
                    this.StatusText = this.SubtitleList.Count > 0 ? string.Empty : StringResolver.ResolveString(2108071953);
                }
            }
            catch (Exception ex)
            {
                this.StatusText = ex.Message;
            }
        }

        /// <summary>
        /// Searches the supplier by phrase alone and applies the language filter afterwards on the
        /// returned items. For example, with selected code "abc", only items whose SubLanguageID is
        /// exactly "abc" are kept. Returns a new list, which is empty when nothing passes the
        /// filter.
        /// </summary>
        private async Task<List<SubtitleEntry>> SearchEntries(string phrase)
        {
            List<SubtitleEntry> entries = new List<SubtitleEntry>();

            /* -- Perform search */
            string languageCode = this.SelectedLanguage?.Code;
            // A null or empty code, or one equal to the resolved marker string, becomes empty,
            // which turns filtering off below.
            if (languageCode.IsNullOrEmpty() || languageCode == StringResolver.ResolveString(2108071995))
                languageCode = StringExtensions.Empty;

            IList<ISubtitleResultItem> subs = await this.mSupplier.SearchAsync(phrase);

            subs.ForEachEnumerable(x =>
            {
                // The comparison is exact and case-sensitive, so a supplier ID that differs only
                // in case is dropped.
                if (!languageCode.IsNullOrEmpty() && x.SubLanguageID != languageCode)
                    return;
                
                // The release name is shown as the file name, and the raw result item is kept so
                // the supplier can download it later.
                entries.Add(new SubtitleEntry()
                {
                    FileName = x.MovieReleaseName,
                    SubtitleData = x
                });
            });

            return entries;
        }

        /// <summary>
        /// Typing into the language combo box opens its drop-down so matches are visible while the
        /// user types.
        /// </summary>
        private void OnLanguagePreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (sender is ComboBox comboBox) 
                comboBox.IsDropDownOpen = true;
        }

        private void RaiseDownloadFinished(string subtitlePath)
        {
            // Raised from this control, so the event bubbles up from here to ancestors listening
            // for DownloadFinished.
            this.RaiseEvent(new StringRoutedEventArgs(DownloadFinishedEvent, subtitlePath));
        }

        private void OnOverlayMouseLeftButtonUp(object sender, System.Windows.RoutedEventArgs e)
        {
            // The event is raised before the list is cleared, so handlers run while the old
            // results are still present.
            this.RaiseEvent(new System.Windows.RoutedEventArgs(CancelSubDownloaderClickEvent, this));
            SubtitleList.Clear();
        }

        /// <summary>
        /// Only the first newly selected item is used, and deselection is ignored. The file is
        /// saved in the system temp folder, and the path the supplier returns is raised as
        /// DownloadFinished. A failed download shows its message in StatusText instead of raising
        /// the event.
        /// </summary>
        private async void OnSubtitleSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0 && e.AddedItems[0] is SubtitleEntry entry)
            {
                try
                {
                    RaiseDownloadFinished(await this.mSupplier.DownloadAsync(entry.SubtitleData, System.IO.Path.GetTempPath()));
                }
                catch (Exception ex)
                {
                    this.StatusText = ex.Message;
                }
            }
        }

        private void ClearSubtitles()
        {
            // Touches a bound collection, so it is only called through the UI dispatcher.
            SubtitleList.Clear();
        }

        /// <summary>
        /// Adds one entry on the UI thread, blocking until the Add is done, so entries appear in
        /// the order they are passed in.
        /// </summary>
        private async Task AddSubtitleEntry(SubtitleEntry entry)
        {
            global::UiDispatcher.InvokeBlocking(() => SubtitleList.Add(entry));
            // Awaits an empty pool task, so the method completes asynchronously after each Add.
            await Task.Run(() => { });
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event on the caller's thread, which can be a pool thread when a setter is
        /// called from RunSearch.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
