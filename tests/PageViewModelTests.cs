/*
 * Drives the task, project, event and divide pages through their SaveCommand and CancelCommand, as
 * a bound page would. Each test checks the rows left in the database. The constructor subscribes
 * this instance to the default Messenger so that the test can also check which messages a save or
 * cancel sends, and in what order.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using time_tracker.Controller;
using time_tracker.Global;
using time_tracker.Models;
using time_tracker.Pages;
using time_tracker.ViewModel;
using Xunit;

namespace time_tracker.Tests
{
    /// <summary>
    /// The dialog pages' saves, through their view models' commands as the pages bind them.
    /// </summary>
    public class PageViewModelTests : DbTest
    {
        /// <summary>
        /// Messages are added in the order received. Indexes into this list therefore count the
        /// earlier cancel's message as well.
        /// </summary>
        private readonly List<object> sent = new List<object>();

        public PageViewModelTests()
        {
            Messenger.Default.Register<TasksEditedMessage>(this, (m) => sent.Add(m));
            Messenger.Default.Register<DialogWindowCloseMessage>(this, (m) => sent.Add(m));
        }

        public override void Dispose()
        {
            // Messenger.Default is static and shared across tests. Unregistering stops later
            // tests' messages from landing in this instance's list.
            Messenger.Default.Unregister(this);
            base.Dispose();
        }

        [Fact]
        public void TaskPageSavesNewTaskOnlyOnSpeichern()
        {
            var project = AddProject("Kunde");
            // No Id is set, and the page treats this as a new task.
            var page = new TaskPageViewModel(new DialogWindowOpenOptions() { Page = PageRepository.Page.Task });
            page.From = new DateTime(2026, 3, 2, 8, 0, 0);
            page.To = new DateTime(2026, 3, 2, 9, 30, 0);
            // The page's list holds its own Project objects, so the matching entry is found by ID
            // rather than by reference.
            page.SelectedProject = page.Projects.Single(p => p.ID == project.ID);
            page.Note = "Planung";
            page.Booked = true;
            page.Location = "Büro";

            // Cancel stores nothing and sends only the close message.
            page.CancelCommand.Execute(null);
            Assert.Empty(new TaskController().GetAll(page.From, page.To));
            Assert.IsType<DialogWindowCloseMessage>(sent.Single());

            page.SaveCommand.Execute(null);
            var saved = new TaskController().GetAll(page.From, page.To).Single();
            Assert.Equal(new DateTime(2026, 3, 2, 9, 30, 0), saved.To);
            Assert.Equal(project.ID, saved.Project.ID);
            // Booked set to true reads back as 1.
            Assert.Equal(new object[] { "Planung", 1, "Büro" }, new object[] { saved.Note, saved.Booked, saved.Location });
            // The save sends TasksEditedMessage first, then closes the dialog. Entry 0 is the
            // cancel's close.
            Assert.IsType<TasksEditedMessage>(sent[1]);
            Assert.IsType<DialogWindowCloseMessage>(sent[2]);
        }

        [Fact]
        public void ProjectPageUpdatesEditedProject()
        {
            var project = AddProject("Alt");
            AddTask(new DateTime(2026, 3, 2, 8, 0, 0), new DateTime(2026, 3, 2, 9, 30, 0), project);
            var page = new ProjectPageViewModel(new DialogWindowOpenOptions() { Page = PageRepository.Page.Project, Id = project.ID });
            // 08:00 to 09:30 is 90 minutes, given in ticks.
            Assert.Equal(TimeSpan.FromMinutes(90).Ticks, page.TotalTime);

            page.Name = "Neu";
            page.Active = false;
            page.SaveCommand.Execute(null);

            var all = new ProjectController().GetAll(ProjectController.ProjectStatus.All);
            // A single project remains after the save, so the edited row was updated rather than a
            // new one inserted.
            Assert.Equal(new[] { "Neu" }, all.Select(p => p.Name));
            Assert.Equal(0, all[0].Active);
        }

        [Fact]
        public void EventPageSavesCopyAsNewRow()
        {
            var events = new EventController();
            int id = events.Insert(new Event() { On = new DateTime(2026, 3, 2), Category = Param.getEventCategory(2), Note = "Sommer" });
            // With IsCopy set, the page loads event id, but saving adds a new row and leaves the
            // original unchanged.
            var page = new EventPageViewModel(new DialogWindowOpenOptions() { Page = PageRepository.Page.Event, Id = id, IsCopy = true });
            page.On = new DateTime(2026, 3, 3);
            page.Category = page.Categories.Single(c => c.ID == 3);
            page.SaveCommand.Execute(null);

            var all = events.GetAll();
            Assert.Equal(new[] { new DateTime(2026, 3, 3), new DateTime(2026, 3, 2) }, all.Select(e => e.On));
            // Category 3 resolves to "Krank". The original, with category 2, keeps "Urlaub".
            Assert.Equal(new[] { "Krank", "Urlaub" }, all.Select(e => e.Category.Name));
            Assert.Equal("Sommer", all[0].Note);
        }

        [Fact]
        public void TaskDividePageSplitsTaskWithinItsTimes()
        {
            var project = AddProject("Kunde");
            int id = AddTask(new DateTime(2026, 3, 2, 8, 0, 0), new DateTime(2026, 3, 2, 12, 0, 0), project, 1, "Home");
            var page = new TaskDividePageViewModel(new DialogWindowOpenOptions() { Page = PageRepository.Page.TaskDivide, Id = id });
            // The divide point starts halfway: 08:00 and 12:00 give 10:00.
            Assert.Equal(new DateTime(2026, 3, 2, 10, 0, 0), page.DivideAt);

            page.DivideAt = new DateTime(2026, 3, 2, 12, 0, 0);
            // A divide point equal to To is rejected. The error may arrive wrapped, hence
            // GetBaseException.
            var error = Assert.ThrowsAny<Exception>(() => page.SaveCommand.Execute(null));
            Assert.Equal("Die Zeit zum Teilen muss zwischen Von und Bis liegen!", error.GetBaseException().Message);

            page.DivideAt = new DateTime(2026, 3, 2, 11, 0, 0);
            page.SaveCommand.Execute(null);
            var tasks = new TaskController().GetAll(new DateTime(2026, 3, 2), new DateTime(2026, 3, 2));
            // Splitting at 11:00 gives 08:00–11:00 and 11:00–12:00, newest first.
            Assert.Equal(new[] { new DateTime(2026, 3, 2, 11, 0, 0), new DateTime(2026, 3, 2, 8, 0, 0) }, tasks.Select(t => t.From));
            Assert.Equal(new[] { new DateTime(2026, 3, 2, 12, 0, 0), new DateTime(2026, 3, 2, 11, 0, 0) }, tasks.Select(t => t.To));
            Assert.All(tasks, t => Assert.Equal(new object[] { project.ID, 1, "Home" }, new object[] { t.Project.ID, t.Booked, t.Location }));
            // The original id keeps the earlier half. Both halves keep the project, Booked and
            // Location.
            Assert.Equal(id, tasks[1].ID);
        }
    }
}
