/*
 * A named list type for the rows of the statistics.
 */
using System.Collections.Generic;

namespace time_tracker.Models
{
    public class StatCollection : List<StatRow>
    {
    }
}
