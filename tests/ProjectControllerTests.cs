/*
 * Checks how ProjectController filters and orders projects by their active flag, sums a project's
 * finished task time, and deletes a row.
 */
using System;
using System.Linq;
using time_tracker.Controller;
using time_tracker.Models;
using Xunit;

namespace time_tracker.Tests
{
    public class ProjectControllerTests : DbTest
    {
        private readonly ProjectController projects = new ProjectController();

        [Fact]
        public void GetAllByStatus()
        {
            AddProject("Zeta");
            AddProject("Alt", 0);
            AddProject("Alpha");

            // With no status given, only active projects come back, sorted by name.
            Assert.Equal(new[] { "Alpha", "Zeta" }, projects.GetAll().Select(p => p.Name));
            Assert.Equal(new[] { "Alt" }, projects.GetAll(ProjectController.ProjectStatus.Inactive).Select(p => p.Name));
            // All includes the inactive project as well.
            Assert.Equal(3, projects.GetAll(ProjectController.ProjectStatus.All).Count);
        }

        [Fact]
        public void TotalTimeCountsFinishedTasksOnly()
        {
            var project = AddProject("Kunde");
            AddTask(new DateTime(2026, 3, 2, 9, 0, 0), new DateTime(2026, 3, 2, 10, 30, 0), project);
            AddTask(new DateTime(2026, 3, 3, 9, 0, 0), new DateTime(2026, 3, 3, 9, 30, 0), project);
            AddTask(new DateTime(2026, 3, 3, 9, 0, 0), new DateTime(2026, 3, 3, 17, 0, 0));
            new TaskController().Insert(new Task() { From = new DateTime(2026, 3, 4, 9, 0, 0), Project = project });

            // 1.5 h plus 0.5 h gives 2 h. The 8 h task has no project, and the task with no end is
            // left out.
            Assert.Equal(TimeSpan.FromHours(2).Ticks, ProjectController.getTotalProjectTime(project.ID));
        }

        [Fact]
        public void Delete()
        {
            var project = AddProject("Weg");
            // Delete returns the number of rows removed, and GetSingle then gives null.
            Assert.Equal(1, projects.Delete(project));
            Assert.Null(projects.GetSingle(project.ID));
        }
    }
}
