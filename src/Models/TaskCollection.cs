/*
 * A named list type holding Task rows, adding nothing else.
 */
using System.Collections.Generic;

namespace time_tracker.Models
{
    public class TaskCollection : List<Task>
    {
    }
}
