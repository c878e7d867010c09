using System;
using System.IO;
using time_tracker.Controller;
using time_tracker.Global;
using time_tracker.Helper;
using time_tracker.Models;
using Xunit;

// The database path is static in Param, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace time_tracker.Tests
{
    /// <summary>
    /// Gives each test a new, empty database file, created as the program's start creates it.
    /// </summary>
    public abstract class DbTest : IDisposable
    {
        protected DbTest()
        {
            Param.DB_FILE = Path.Combine(Path.GetTempPath(), "time_tracker_test_" + Guid.NewGuid().ToString("N"), "time_tracker.sqlite");
            Sqlite.CreateDatabase();
        }

        /// <summary>
        /// Saves a finished task as the task page does.
        /// </summary>
        protected static int AddTask(DateTime from, DateTime to, Project project = null, int booked = 0, string location = null)
        {
            return new TaskController().Insert(new Task() { From = from, To = to, Project = project, Booked = booked, Location = location });
        }

        protected static Project AddProject(string name, int active = 1, int isPrivate = 0)
        {
            var project = new Project() { Name = name, Active = active, Private = isPrivate };
            project.ID = new ProjectController().Insert(project);
            return project;
        }

        public virtual void Dispose()
        {
            Directory.Delete(Path.GetDirectoryName(Param.DB_FILE), true);
        }
    }
}
