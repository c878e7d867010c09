using System;
using System.Globalization;

namespace time_tracker.Helper
{
    public static class TimeCalc
    {
        /// <summary>
        /// The calendar week after ISO 8601: weeks start on Monday, and week 1 holds the year's
        /// first Thursday.
        /// </summary>
        public static int getWeek(DateTime date)
        {
            Calendar calendar = CultureInfo.InvariantCulture.Calendar;
            DayOfWeek day = calendar.GetDayOfWeek(date);
            // Monday to Wednesday lie in the same week as the Thursday after them.
            if (day >= DayOfWeek.Monday && day <= DayOfWeek.Wednesday)
            {
                date = date.AddDays(3);
            }
            return calendar.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        }

        /// <summary>
        /// The German name of a month, 1 = Januar.
        /// </summary>
        public static string getMonthStr(int month)
        {
            return new CultureInfo("de-DE").DateTimeFormat.GetMonthName(month);
        }
    }
}
