/*
 * Builds five days of tasks and events and checks StatsController's daily, weekly and monthly sums
 * of attendance, project and event time. Every sum is in ticks, and each view lists the newest
 * group first.
 */
using System;
using System.Linq;
using time_tracker.Controller;
using time_tracker.Models;
using Xunit;

namespace time_tracker.Tests
{
    public class StatsControllerTests : DbTest
    {
        /// <summary>
        /// Turns hours into ticks, the unit of every sum checked here.
        /// </summary>
        private static long Hours(double h)
        {
            return TimeSpan.FromHours(h).Ticks;
        }

        private static void AddEvent(DateTime on, int category)
        {
            new EventController().Insert(new Event() { On = on, Category = new EventCategory() { ID = category } });
        }

        [Fact]
        public void DailyWeeklyAndMonthlySums()
        {
            var project = AddProject("Kunde");
            var privat = AddProject("Privat", 1, 1);
            // Fri 27 Feb: 4 h attendance, less 1 h lunch.
            AddTask(new DateTime(2026, 2, 27, 8, 0, 0), new DateTime(2026, 2, 27, 12, 0, 0));
            // Sat 28 Feb: 2 h attendance, no lunch at the weekend.
            AddTask(new DateTime(2026, 2, 28, 8, 0, 0), new DateTime(2026, 2, 28, 10, 0, 0));
            // Sun 1 Mar: Sonderurlaub counts half a working day.
            AddEvent(new DateTime(2026, 3, 1), 5);
            // Mon 2 Mar: 6 h attendance less lunch, 2 h project, the private project left out.
            AddTask(new DateTime(2026, 3, 2, 8, 0, 0), new DateTime(2026, 3, 2, 14, 0, 0));
            AddTask(new DateTime(2026, 3, 2, 9, 0, 0), new DateTime(2026, 3, 2, 11, 0, 0), project);
            AddTask(new DateTime(2026, 3, 2, 11, 0, 0), new DateTime(2026, 3, 2, 12, 0, 0), privat);
            // Tue 3 Mar: Urlaub counts a working day; no lunch taken off the 2 h attendance.
            AddEvent(new DateTime(2026, 3, 3), 2);
            AddTask(new DateTime(2026, 3, 3, 8, 0, 0), new DateTime(2026, 3, 3, 10, 0, 0));

            var stats = new StatsController();
            stats.To = new DateTime(2026, 3, 3);
            stats.From = new DateTime(2026, 2, 27);

            // Rows run from 3 March back to 27 February. On 2 March, 6 h less 1 h lunch gives 5 h;
            // the tasks with a project add nothing to this sum.
            Assert.Equal(new[] { Hours(2), Hours(5), 0, Hours(2), Hours(3) }, stats.DailyView.Select(r => r.OnOffTime));
            Assert.Equal(new[] { 0, Hours(2), 0, 0, 0 }, stats.DailyView.Select(r => r.ProjectTime));
            // Urlaub gives 8 h on 3 March and Sonderurlaub 4 h on 1 March, so a working day counts
            // as 8 h here.
            Assert.Equal(new[] { Hours(8), 0, Hours(4), 0, 0 }, stats.DailyView.Select(r => r.EventTime));

            // Sunday 1 March falls in week 9 together with 27 and 28 February.
            Assert.Equal(new[] { "KW 10", "KW 9" }, stats.WeeklyView.Select(r => r.GroupKey));
            // KW 10 is 5 h plus 2 h. KW 9 is 3 h plus 2 h, with nothing for the Sunday.
            Assert.Equal(new[] { Hours(7), Hours(5) }, stats.WeeklyView.Select(r => r.OnOffTime));
            Assert.Equal(new[] { Hours(8), Hours(4) }, stats.WeeklyView.Select(r => r.EventTime));

            Assert.Equal(new[] { "März", "Februar" }, stats.MonthlyView.Select(r => r.GroupKey));
            Assert.Equal(new[] { Hours(7), Hours(5) }, stats.MonthlyView.Select(r => r.OnOffTime));
            Assert.Equal(new[] { Hours(2), 0 }, stats.MonthlyView.Select(r => r.ProjectTime));
            // March holds both events: 4 h plus 8 h.
            Assert.Equal(new[] { Hours(12), 0 }, stats.MonthlyView.Select(r => r.EventTime));
        }
    }
}
