/*
 * Checks that EventController reads events by whole days, newest first, and resolves each category
 * through Param. Rows whose category Param does not know are dropped from both range and unranged
 * reads. It also checks that Delete reports the removed row.
 */
using System;
using System.Linq;
using time_tracker.Controller;
using time_tracker.Global;
using time_tracker.Models;
using Xunit;

namespace time_tracker.Tests
{
    public class EventControllerTests : DbTest
    {
        private readonly EventController events = new EventController();

        private int Add(DateTime on, int category)
        {
            return events.Insert(new Event() { On = on, Category = new EventCategory() { ID = category }, Note = "" });
        }

        [Fact]
        public void GetAllInRangeSkipsUnknownCategory()
        {
            int first = Add(new DateTime(2026, 3, 1, 15, 30, 0), 2);
            int last = Add(new DateTime(2026, 3, 5), 3);
            Add(new DateTime(2026, 3, 10), 4);
            Add(new DateTime(2026, 3, 2), 99);

            // The bounds fall at 12:00 and 08:00, yet events on both end days come back, so whole
            // days are compared. The event on 10 March lies outside, and the one with category 99
            // is skipped.
            var inRange = events.GetAll(new DateTime(2026, 3, 1, 12, 0, 0), new DateTime(2026, 3, 5, 8, 0, 0));
            // Newest first, so the 5 March event comes before the 1 March one.
            Assert.Equal(new[] { last, first }, inRange.Select(e => e.ID));
            // Stored as its day, and the category comes from Param.
            Assert.Equal(new DateTime(2026, 3, 1), inRange[1].On);
            Assert.Equal("Urlaub", inRange[1].Category.Name);
            // Four rows are stored, but only three come back, because category 99 is missing here
            // too.
            Assert.Equal(3, events.GetAll().Count);
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => Param.getEventCategory(99));
        }

        [Fact]
        public void Delete()
        {
            int id = Add(new DateTime(2026, 3, 1), 3);
            // Delete returns the number of rows removed.
            Assert.Equal(1, events.Delete(new Event() { ID = id }));
            Assert.Null(events.GetSingle(id));
        }
    }
}
