using System;
using System.Linq;
using Xunit;

namespace belreren.Tests
{
    // EventScheduler is static: every test that schedules belongs to this collection.
    [Collection("EventScheduler")]
    public class EventSchedulerTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this clears the shared static scheduler
        /// before each one. Without it, events left by an earlier test would change the sorted
        /// positions and the removal counts.
        /// </summary>
        public EventSchedulerTests()
        {
            EventScheduler.Clear();
        }

        [Fact]
        public void EventsAreSortedByTimeAndTheEarliestComesNext()
        {
            DateTime now = DateTime.Now;
            // Scheduled out of order on purpose, so the result comes from sorting and not from
            // insertion order.
            EventScheduler.Schedule(now.AddHours(2), now.AddHours(3));
            // A null second time adds one event only. The first time of a schedule becomes an
            // Alarm and the second a Clock, as the kind checks below expect.
            EventScheduler.Schedule(now.AddHours(1), null);

            var sorted = EventScheduler.GetSortedEvents();

            Assert.Equal(new[] { now.AddHours(1), now.AddHours(2), now.AddHours(3) }, sorted.Select(task => task.GetDueTime()));
            Assert.Equal(new[] { EventKind.Alarm, EventKind.Alarm, EventKind.Clock }, sorted.Select(task => task.GetKind()));
            Assert.Same(sorted[0], EventScheduler.PeekNext());
            Assert.True(EventScheduler.HasEvents());
        }

        [Fact]
        public void TakeDueRemovesOnlyAnEventWhoseTimeHasCome()
        {
            DateTime now = DateTime.Now;
            // Only the first time lies in the past, so only that Alarm is due.
            EventScheduler.Schedule(now.AddMinutes(-1), now.AddHours(1));

            Assert.Equal(EventKind.Alarm, EventScheduler.TakeDue());
            // The Clock is still an hour away, so a second call finds nothing due.
            Assert.Equal(EventKind.None, EventScheduler.TakeDue());
            Assert.Equal(EventKind.Clock, EventScheduler.PeekNext().GetKind());
        }

        [Fact]
        public void RemovalByIdTakesBothEventsOfASchedule()
        {
            DateTime now = DateTime.Now;
            EventScheduler.Schedule(now.AddHours(1), now.AddHours(2));
            EventScheduler.Schedule(now.AddHours(3), null);
            // Both events of the first schedule share this id, so removing by it takes two.
            Guid first = EventScheduler.PeekNext().GetId();

            Assert.Equal(2, EventScheduler.RemoveById(first));
            Assert.Equal(now.AddHours(3), EventScheduler.PeekNext().GetDueTime());
        }

        [Fact]
        public void RemovalByKindKeepsTheOtherKind()
        {
            DateTime now = DateTime.Now;
            EventScheduler.Schedule(now.AddHours(1), now.AddHours(2));
            EventScheduler.Schedule(now.AddHours(3), now.AddHours(4));

            // Each schedule gave one Alarm, so two are removed. The repeat call finds none left
            // and returns 0.
            Assert.Equal(2, EventScheduler.RemoveByKind(EventKind.Alarm));
            Assert.All(EventScheduler.GetSortedEvents(), task => Assert.Equal(EventKind.Clock, task.GetKind()));
            Assert.Equal(0, EventScheduler.RemoveByKind(EventKind.Alarm));
        }

        [Fact]
        public void EventsFormatTheirStartStopOrEmptySchedule()
        {
            // Fixed times, not Now, so the formatted text can be compared literally.
            DateTime start = new DateTime(2030, 5, 6, 20, 15, 0);
            DateTime stop = new DateTime(2030, 5, 6, 22, 0, 0);
            EventScheduler.Schedule(start, stop);

            var sorted = EventScheduler.GetSortedEvents();

            Assert.Equal("Recording starts at 05/06/2030 20:15:00", sorted[0].ToString());
            Assert.Equal("Recording stops at 05/06/2030 22:00:00", sorted[1].ToString());
            Assert.Equal("No recording scheduled", new SessionRecord().ToString());
            EventScheduler.Clear();
            // After Clear, PeekNext gives null rather than throwing.
            Assert.Null(EventScheduler.PeekNext());
            Assert.False(EventScheduler.HasEvents());
        }
    }
}
