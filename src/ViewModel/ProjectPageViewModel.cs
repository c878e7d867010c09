using time_tracker.Controller;
using time_tracker.Global;
using time_tracker.Models;

namespace time_tracker.ViewModel
{
    /// <summary>
    /// Backs the project page: a new, edited or copied project.
    /// </summary>
    public class ProjectPageViewModel : DialogPageViewModel
    {
        private ProjectController projectController;
        private Project project;

        public ProjectPageViewModel(DialogWindowOpenOptions options) : base(options, "Projekt")
        {
            projectController = new ProjectController();
            if (options.Id < 0)
            {
                project = new Project() { Name = string.Empty, Active = 1 };
            }
            else
            {
                project = projectController.GetSingle(options.Id);
            }
            // A new project and a copy have no time yet.
            TotalTime = SavesNewRow ? 0 : ProjectController.getTotalProjectTime(project.ID);
        }

        public string Name
        {
            get { return project.Name; }
            set { project.Name = value; }
        }

        public bool Active
        {
            get { return project.Active == 1; }
            set { project.Active = value ? 1 : 0; }
        }

        public bool Private
        {
            get { return project.Private == 1; }
            set { project.Private = value ? 1 : 0; }
        }

        /// <summary>
        /// The time of all finished tasks of the project, in ticks.
        /// </summary>
        public long TotalTime { get; private set; }

        protected override void Save()
        {
            SaveRow(projectController, project, new ProjectsEditedMessage());
        }
    }
}
