/*
 * Loads an existing task by Id, or starts a new one, and exposes its fields for the task page to
 * bind. From, To, Note, Booked and Location read and write the task object directly. The project
 * is held apart in SelectedProject and copied onto the task only in Save, which passes the task to
 * the base class's SaveRow together with a TasksEditedMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using time_tracker.Controller;
using time_tracker.Global;
using time_tracker.Models;

namespace time_tracker.ViewModel
{
    /// <summary>
    /// Backs the task page: a new, edited or copied time.
    /// </summary>
    public class TaskPageViewModel : DialogPageViewModel
    {
        /// <summary>
        /// Created once in the constructor; it loads the task here and stores it again when Save
        /// calls SaveRow.
        /// </summary>
        private TaskController taskController;
        private Task task;

        public TaskPageViewModel(DialogWindowOpenOptions options) : base(options, "Zeit")
        {
            taskController = new TaskController();
            // An Id below zero means a new task. Its From and To both start at the current time,
            // so the page opens on a zero-length span.
            if (options.Id < 0)
            {
                task = new Task() { From = DateTime.Now, To = DateTime.Now };
            }
            else
            {
                task = taskController.GetSingle(options.Id);
            }

            // The active projects, after the empty entry for a time without a project.
            Projects = new ProjectController().GetAll(ProjectController.ProjectStatus.Active);
            Projects.Insert(0, new ProjectEmtpy());
            SelectedProject = Projects.First();
            if (task.Project != null)
            {
                // A project that is no longer active stays the task's project.
                SelectedProject = Projects.FirstOrDefault(p => p.ID == task.Project.ID);
                // FirstOrDefault matches by ID, so null means the task's project is not among the
                // active ones. That project is then appended at the end and selected, and the list
                // still offers it.
                if (SelectedProject == null)
                {
                    Projects.Add(task.Project);
                    SelectedProject = task.Project;
                }
            }

            Locations = taskController.GetLocations();
            ShowLocation = new SettingController().getBoolParameter(SettingController.TASK_SHOW_LOCATION);
        }

        public DateTime From
        {
            get { return task.From; }
            set { task.From = value; }
        }

        public DateTime To
        {
            get { return task.To; }
            set { task.To = value; }
        }

        public List<Project> Projects { get; private set; }

        public Project SelectedProject { get; set; }

        public string Note
        {
            get { return task.Note; }
            set { task.Note = value; }
        }

        public bool Booked
        {
            // Booked is stored as an int. Only the value 1 reads as true, and writing maps true
            // and false to 1 and 0.
            get { return task.Booked == 1; }
            set { task.Booked = value ? 1 : 0; }
        }

        public List<string> Locations { get; private set; }

        public string Location
        {
            get { return task.Location; }
            set { task.Location = value; }
        }

        public bool ShowLocation { get; private set; }

        protected override void Save()
        {
            // A selection whose ID is zero or less is stored as no project. Until this line the
            // task keeps the project it was loaded with.
            task.Project = SelectedProject.ID > 0 ? SelectedProject : null;
            SaveRow(taskController, task, new TasksEditedMessage());
        }
    }
}
