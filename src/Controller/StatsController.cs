/*
 * Builds daily, weekly and monthly time statistics for a date range from tasks, events and
 * settings. Construction, and each assignment to From or To, runs doDateChange. That method
 * reloads tasks and events for the range and rebuilds all three collections, so each assignment
 * costs a full reload and the views always match the latest bounds. generateViews first builds one
 * StatRow per day, from To back to From. It then folds those daily rows into weekly and monthly
 * rows by walking them in the same newest-first order. The three views are exposed read-only and
 * are replaced with new collections on every rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using time_tracker.Helper;
using time_tracker.Models;

namespace time_tracker.Controller
{
    public class StatsController
    {
        private SettingController settings;
        private TaskController taskController;
        private EventController eventController;

        private DateTime _from;
        private DateTime _to;

        // Datensatzhalter
        private List<time_tracker.Models.Task> _tasks;
        /// <summary>
        /// The per-day filters search these lists in memory, so no query runs per day. Both lists
        /// are reloaded whenever a bound changes.
        /// </summary>
        private List<time_tracker.Models.Event> _events;

        private StatCollection _statsByDay;
        private StatCollection _statsByWeek;
        private StatCollection _statsByMonth;

        public const int WORKDAYS = 5;
        public const int WEEKS = 4;

        public StatsController()
        {
            settings = new SettingController();
            taskController = new TaskController();
            eventController = new EventController();

            // To starts at this moment minus one day, keeping the time of day, and From one month
            // before it. Both endpoints' days get a daily row. When the previous month has 30
            // days, that makes 31 rows.
            _to = DateTime.Now.AddDays(-1);

            _from = To.AddMonths(-1);

            doDateChange();
        }

        public DateTime From
        {
            get
            {
                return _from;
            }
            set
            {
                // Each assignment reloads everything at once. Setting From and then To triggers
                // two reloads, and a From later than To in between produces empty views.
                _from = value;
                doDateChange();
            }
        }

        public DateTime To
        {
            get
            {
                return _to;
            }
            set
            {
                _to = value;
                doDateChange();
            }
        }

        /// <summary>
        /// Wenn sich die Daten oder das Datum ändern.
        /// </summary>
        private void doDateChange()
        {
            UiServices.SetBusyState();

            getTasks();

            getEvents();

            generateViews();

        }

        /// <summary>
        /// Holt die Tasks falls das Datum zu- oder abgewählt wird
        /// </summary>
        private void getTasks()
        {
            _tasks = taskController.GetAll(_from, _to, false, false);
        }

        /// <summary>
        /// Holt die Events falls das Datum zu- oder abgewählt wird
        /// </summary>
        private void getEvents()
        {
            _events = eventController.GetAll(_from, _to);
        }

        /// <summary>
        /// filter list of tasks by specified date
        /// </summary>
        /// <param name="workDate">stats date</param>
        /// <returns>list of filtered tasks</returns>
        private List<Models.Task> filterTasks(DateTime workDate)
        {
            // A task counts for a day only if both its From and its To fall on that date. A task
            // running past midnight therefore appears in no daily row.
            return (from t in _tasks
                    where t.From.Date == workDate.Date
                        && t.To.Date == workDate.Date
                    select t).ToList<Models.Task>();
        }

        /// <summary>
        /// filters list of events by speicified data
        /// </summary>
        /// <param name="workDate">stats date</param>
        /// <returns>single Event</returns>
        private Event filterEvents(DateTime workDate)
        {
            // SingleOrDefault returns null when the day has no event. It throws
            // InvalidOperationException if two or more events share the day, which aborts the
            // whole rebuild.
            return (from t in _events where t.On.Date == workDate.Date select t).SingleOrDefault<Event>();
        }

        /// <summary>
        /// generiert alle Stats views
        /// </summary>
        private void generateViews()
        {
            _statsByDay = new StatCollection();

            StatRow view = null;

            // c keeps _to's time of day and moves back exactly one day per pass, compared as a
            // full DateTime against _from. If _from is after _to, no rows are made and all three
            // views end up empty.
            DateTime c = _to;

            // details view
            while (c >= _from)
            {
                view = new StatRow();

                view.GroupKey = c.ToShortDateString();

                var dayTasks = filterTasks(c);

                for (int t = 0; t < dayTasks.Count; t++)
                {
                    var task = dayTasks.ElementAt(t);
                    // Tasks of a project whose Private equals 1 are skipped entirely. Tasks
                    // without a project add to OnOffTime, and all other tasks add to ProjectTime.
                    if(task.Project == null || task.Project.Private != 1)
                    {
                        if (task.Project == null)
                        {
                            view.OnOffTime += (task.To - task.From).Ticks;
                        }
                        else
                        {
                            view.ProjectTime += (task.To - task.From).Ticks;
                        }
                    }
                }

                var _event = filterEvents(c);
                if (_event != null)
                {
                    // Anwesenheitskategorie
                    switch (_event.Category.ID)
                    {
                        case 1: // Präsenz
                            break;
                        case 2: // Urlaub
                            TimeSpan urlaubT = new TimeSpan(settings.getIntParameter(SettingController.DAILY_WORKING_TIME), 0, 0);
                            view.EventTime += urlaubT.Ticks;
                            break;
                        case 5: // Sonderurlaub halbiert die Arbeit
                            TimeSpan urlaub2T = new TimeSpan(settings.getIntParameter(SettingController.DAILY_WORKING_TIME)/2, 0, 0);
                            view.EventTime += urlaub2T.Ticks;
                            break;
                        case 3: // Krank
                            TimeSpan krankT = new TimeSpan(settings.getIntParameter(SettingController.DAILY_WORKING_TIME), 0, 0);
                            view.EventTime += krankT.Ticks;
                            break;
                        case 4: // Fortbildung
                            TimeSpan fortbT = new TimeSpan(settings.getIntParameter(SettingController.DAILY_WORKING_TIME), 0, 0);
                            view.EventTime += fortbT.Ticks;
                            break;
                        case 6: // Elternzeit
                            TimeSpan elternT = new TimeSpan(settings.getIntParameter(SettingController.DAILY_WORKING_TIME), 0, 0);
                            view.EventTime += elternT.Ticks;
                            break;
                    }
                }
                else
                {
                    // Lunch is deducted only on a weekday with no event and some project-less
                    // time. For example, 9 hours of OnOffTime with LUNCH_TIME 1 leaves 8 hours. 30
                    // minutes would leave minus 30 minutes, since nothing clamps the result.
                    if (view.OnOffTime > 0
                        && c.DayOfWeek != DayOfWeek.Saturday
                        && c.DayOfWeek != DayOfWeek.Sunday)
                    {
                        TimeSpan pause = new TimeSpan(settings.getIntParameter(SettingController.LUNCH_TIME), 0, 0);
                        view.OnOffTime -= pause.Ticks;
                    }
                }

                view.Group = (int)HelperEnums.STATS_GROUP.DAILY;

                // Daily rows are added newest first. The week and month passes rely on this order
                // because they close a group whenever the next row's period differs.
                _statsByDay.Add(view);

                c = c.AddDays(-1);
            }

            // Week view
            _statsByWeek = new StatCollection();
            int lastWeek = 0;
            StatRow week = null;

            for (int i = 0; i < _statsByDay.Count; i++)
            {
                var row = _statsByDay.ElementAt(i);
                if (i == 0)
                {
                    // GroupKey is parsed back into a date here, so the text from ToShortDateString
                    // must read back through Convert.ToDateTime under the current culture.
                    lastWeek = TimeCalc.getWeek(Convert.ToDateTime(row.GroupKey));

                    week = new StatRow()
                    {
                        GroupKey = "KW " + lastWeek
                    };
                    week.OnOffTime += row.OnOffTime;
                    week.ProjectTime += row.ProjectTime;
                    week.EventTime += row.EventTime;
                }
                else
                {
                    // A new weekly row starts whenever TimeCalc.getWeek changes between
                    // consecutive days, and the finished row is added first. Weeks therefore
                    // appear newest first, and a range starting or ending mid-week yields partial
                    // weeks at its ends.
                    if (lastWeek != TimeCalc.getWeek(Convert.ToDateTime(row.GroupKey)))
                    {
                        // Die Woche wurde durch. Kommt die nächste
                        week.Group = (int)HelperEnums.STATS_GROUP.WEEKLY;
                        _statsByWeek.Add(week);

                        lastWeek = TimeCalc.getWeek(Convert.ToDateTime(row.GroupKey));
                        week = new StatRow()
                        {
                            GroupKey = "KW " + lastWeek
                        };
                    }
                    week.OnOffTime += row.OnOffTime;
                    week.ProjectTime += row.ProjectTime;
                    week.EventTime += row.EventTime;
                }
            }
            // week is null only when there were no daily rows. Otherwise the group still open
            // after the loop is added here.
            if (week != null)
            {
                week.Group = (int)HelperEnums.STATS_GROUP.WEEKLY;
                _statsByWeek.Add(week);
            }

            // month view
            _statsByMonth = new StatCollection();
            int lastMonth = 0;
            StatRow month = null;

            for (int i = 0; i < _statsByDay.Count; i++)
            {
                var row = _statsByDay.ElementAt(i);
                if (i == 0)
                {
                    // Grouping uses only the month number. Because the days are contiguous, a
                    // month change always falls between two neighbouring rows, so the same month
                    // of different years still forms separate rows.
                    lastMonth = Convert.ToDateTime(row.GroupKey).Month;

                    month = new StatRow()
                    {
                        GroupKey = TimeCalc.getMonthStr(lastMonth)
                    };

                    month.OnOffTime += row.OnOffTime;
                    month.ProjectTime += row.ProjectTime;
                    month.EventTime += row.EventTime;
                }
                else
                {
                    if (lastMonth != Convert.ToDateTime(row.GroupKey).Month)
                    {
                        // Der Monat wurde durch. Kommt der nächste
                        month.Group = (int)HelperEnums.STATS_GROUP.MONTHLY;
                        _statsByMonth.Add(month);

                        lastMonth = Convert.ToDateTime(row.GroupKey).Month;
                        month = new StatRow()
                        {
                            GroupKey = TimeCalc.getMonthStr(lastMonth)
                        };
                    }
                    month.OnOffTime += row.OnOffTime;
                    month.ProjectTime += row.ProjectTime;
                    month.EventTime += row.EventTime;
                }

            }
            // month is null only when there were no daily rows. Otherwise the last open month is
            // added here.
            if (month != null)
            {
                month.Group = (int)HelperEnums.STATS_GROUP.MONTHLY;
                _statsByMonth.Add(month);
            }
        }

        /// <summary>
        /// Each rebuild replaces these collections, so a caller holding an earlier one keeps the
        /// old data.
        /// </summary>
        public StatCollection DailyView { get { return _statsByDay; } }
        public StatCollection WeeklyView { get { return _statsByWeek; } }
        public StatCollection MonthlyView { get { return _statsByMonth; } }
    }
}
