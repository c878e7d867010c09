/*
 * Checks TaskController's full life of a task: insert without an end, update, read with each
 * GetAll filter, list locations, clean up open tasks and delete. Every test starts on an empty
 * database.
 */
using System;
using System.Linq;
using time_tracker.Controller;
using time_tracker.Models;
using Xunit;

namespace time_tracker.Tests
{
    public class TaskControllerTests : DbTest
    {
        private readonly TaskController tasks = new TaskController();

        [Fact]
        public void StampOnAndOff()
        {
            // As MainViewModel.StampClick: insert without an end, read it back, end it with a note.
            var project = AddProject("Kunde A");
            var from = new DateTime(2026, 3, 2, 8, 15, 0);
            // Insert returns the new row's id.
            int id = tasks.Insert(new Task() { From = from, Project = project });
            Assert.True(id > 0);

            var running = tasks.GetSingle(id);
            Assert.Equal(from, running.From);
            // A task saved without an end reads back with To as DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, running.To);
            Assert.Equal(project.ID, running.Project.ID);

            // Editing the note of a running entry keeps it open.
            running.Note = "Entwurf";
            tasks.Update(running);
            Assert.Equal(DateTime.MinValue, tasks.GetSingle(id).To);

            running.To = new DateTime(2026, 3, 2, 12, 45, 0);
            running.Note = "Workshop";
            // Update returns the task's id.
            Assert.Equal(id, tasks.Update(running));

            var stamped = tasks.GetSingle(id);
            Assert.Equal(new DateTime(2026, 3, 2, 12, 45, 0), stamped.To);
            Assert.Equal("Workshop", stamped.Note);
        }

        [Fact]
        public void GetAllFilters()
        {
            var p = AddProject("P");
            var q = AddProject("Q");
            int midnight = AddTask(new DateTime(2026, 3, 2), new DateTime(2026, 3, 2, 1, 0, 0));
            int inP = AddTask(new DateTime(2026, 3, 2, 9, 0, 0), new DateTime(2026, 3, 2, 10, 0, 0), p, 0, "Büro");
            int inQ = AddTask(new DateTime(2026, 3, 3, 9, 0, 0), new DateTime(2026, 3, 3, 10, 0, 0), q, 1, "Home");
            AddTask(new DateTime(2026, 3, 4, 9, 0, 0), new DateTime(2026, 3, 4, 10, 0, 0));
            tasks.Insert(new Task() { From = new DateTime(2026, 3, 2, 11, 0, 0) });

            DateTime from = new DateTime(2026, 3, 2, 14, 0, 0), to = new DateTime(2026, 3, 3, 8, 0, 0);
            // Whole days, newest first, the task from midnight of the first day included, the open one not.
            Assert.Equal(new[] { inQ, inP, midnight }, tasks.GetAll(from, to).Select(t => t.ID));
            // With the third argument true, the task without a project drops out.
            Assert.Equal(new[] { inQ, inP }, tasks.GetAll(from, to, true).Select(t => t.ID));
            // With the fourth argument true, the booked task inQ drops out.
            Assert.Equal(new[] { inP, midnight }, tasks.GetAll(from, to, false, true).Select(t => t.ID));
            Assert.Equal(new[] { inP }, tasks.GetAll(from, to, false, false, p).Select(t => t.ID));
            // The empty project works as no project filter, so all three tasks come back.
            Assert.Equal(3, tasks.GetAll(from, to, false, false, new ProjectEmtpy()).Count);
            Assert.Equal(new[] { inQ }, tasks.GetAll(from, to, false, false, null, "Home").Select(t => t.ID));
            // The location "Alle" also works as no filter.
            Assert.Equal(3, tasks.GetAll(from, to, false, false, null, "Alle").Count);
            // A range whose start lies after its end gives nothing.
            Assert.Empty(tasks.GetAll(to, from));
            // Only the distinct locations that are set come back, in sorted order.
            Assert.Equal(new[] { "Büro", "Home" }, tasks.GetLocations());
        }

        [Fact]
        public void BookedToggleIsSaved()
        {
            int id = AddTask(new DateTime(2026, 3, 2, 9, 0, 0), new DateTime(2026, 3, 2, 10, 0, 0));
            var task = tasks.GetSingle(id);
            task.Booked = 1;
            tasks.Update(task);
            Assert.Equal(1, tasks.GetSingle(id).Booked);
        }

        [Fact]
        public void DeleteAndCleanup()
        {
            int done = AddTask(new DateTime(2026, 3, 2, 9, 0, 0), new DateTime(2026, 3, 2, 10, 0, 0));
            int open = tasks.Insert(new Task() { From = new DateTime(2026, 3, 2, 11, 0, 0) });

            // CleanupTasks removes the open task and returns 1. The finished task stays for the
            // delete that follows.
            Assert.Equal(1, tasks.CleanupTasks());
            Assert.Null(tasks.GetSingle(open));

            Assert.Equal(1, tasks.Delete(new Task() { ID = done }));
            Assert.Null(tasks.GetSingle(done));
            // Deleting the same id again removes nothing and returns 0.
            Assert.Equal(0, tasks.Delete(new Task() { ID = done }));
        }
    }
}
