using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace App.Player
{
    /// <summary>
    /// Interaction logic for SearchPanel.xaml: the record schedule (the alarm starts recording, the clock stops it)
    /// </summary>
    public sealed partial class SearchPanel : UserControl
    {
        public static readonly RoutedEvent OkClickEvent = EventManager.RegisterRoutedEvent("OkClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SearchPanel));

        public static readonly RoutedEvent CancelClickEvent = EventManager.RegisterRoutedEvent("CancelClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SearchPanel));

        public SearchPanel()
        {
            // Must run first: the named boxes below stay null until it does.
            this.InitializeComponent();
            // Items run from zero, so SelectedIndex equals the value, e.g. index 7 is 7 o'clock.
            AlarmHourBox.ItemsSource = Enumerable.Range(0, 24).ToArray();
            AlarmMinuteBox.ItemsSource = Enumerable.Range(0, 60).ToArray();
            ClockHourBox.ItemsSource = Enumerable.Range(0, 24).ToArray();
            ClockMinuteBox.ItemsSource = Enumerable.Range(0, 60).ToArray();
            // Runs after ItemsSource is set, since the indices select into these lists.
            Reset();
        }

        public event RoutedEventHandler OkClick
        {
            add { AddHandler(OkClickEvent, value); }
            remove { RemoveHandler(OkClickEvent, value); }
        }

        public event RoutedEventHandler CancelClick
        {
            add { AddHandler(CancelClickEvent, value); }
            remove { RemoveHandler(CancelClickEvent, value); }
        }

        public bool IsAlarmEnabled() => AlarmCheckBox.IsChecked == true;

        public bool IsClockEnabled() => ClockCheckBox.IsChecked == true;

        /// <summary>
        /// An empty picker counts as today.
        /// </summary>
        public DateTime GetAlarmDate() => AlarmDatePicker.SelectedDate ?? DateTime.Today;

        public int GetAlarmHour() => AlarmHourBox.SelectedIndex;

        public int GetAlarmMinute() => AlarmMinuteBox.SelectedIndex;

        public DateTime GetClockDate() => ClockDatePicker.SelectedDate ?? DateTime.Today;

        public int GetClockHour() => ClockHourBox.SelectedIndex;

        public int GetClockMinute() => ClockMinuteBox.SelectedIndex;

        public void Reset()
        {
            // Read once so date, hour and minute all come from the same instant, even across
            // midnight.
            DateTime now = DateTime.Now;
            AlarmCheckBox.IsChecked = false;
            ClockCheckBox.IsChecked = false;
            AlarmDatePicker.SelectedDate = now.Date;
            ClockDatePicker.SelectedDate = now.Date;
            AlarmHourBox.SelectedIndex = now.Hour;
            AlarmMinuteBox.SelectedIndex = now.Minute;
            ClockHourBox.SelectedIndex = now.Hour;
            ClockMinuteBox.SelectedIndex = now.Minute;
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            // Bubbles from this panel, so a parent can handle OkClick without a reference to it.
            RaiseEvent(new RoutedEventArgs(OkClickEvent, this));
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(CancelClickEvent, this));
        }
    }
}
