/*
 * Two WPF binding converters turn stored integers into display values: the 0/1 columns become
 * check box states, and signed TimeSpan tick counts become hours:minutes text for the statistics
 * and project times.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace time_tracker.Helper
{
    /// <summary>
    /// Shows the 0/1 columns (Booked, Active, Private) as check boxes.
    /// </summary>
    public class IntToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only exactly 1 is checked; 0 and any other number show unchecked.
            return System.Convert.ToInt32(value) == 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Writes the check box back as the 0/1 integer that the model properties hold.
            return (bool)value ? 1 : 0;
        }
    }

    /// <summary>
    /// Shows TimeSpan ticks as hours and minutes, e.g. 41:30.
    /// </summary>
    public class TicksToTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Negative ticks are formatted from their absolute value with a leading sign, so
            // minutes never show negative; -90 minutes gives "-1:30".
            long ticks = System.Convert.ToInt64(value);
            TimeSpan time = TimeSpan.FromTicks(Math.Abs(ticks));
            // TotalHours is truncated, so whole days count as hours: 41.5 hours (1,494,000,000,000
            // ticks) gives "41:30".
            return string.Format("{0}{1}:{2:00}", ticks < 0 ? "-" : "", (long)time.TotalHours, time.Minutes);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
