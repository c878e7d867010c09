/*
 * Serves the edit window with filtered tasks, the project and event lists, statistics and
 * settings, and turns its buttons into messenger messages that open dialogs or close the window.
 * Filter setters raise "Tasks", so a bound view reads the Tasks getter again, which queries
 * TaskController with every filter field and selects the first row. The task, project and event
 * list getters each move their selection to the first entry on every read. Messages about edited
 * tasks, projects or events reload the matching lists. The delete commands remove the selected
 * item through its controller and then reload.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using time_tracker.Base;
using time_tracker.Controller;
using time_tracker.Global;
using time_tracker.Helper;
using time_tracker.Helper.Functions;
using time_tracker.Models;
using time_tracker.Pages;
using RelayCommand = GalaSoft.MvvmLight.CommandWpf.RelayCommand;

namespace time_tracker.ViewModel
{
    public class EditViewModel : ViewModelBase  
    {
        /// <summary>
        /// The settings properties go through this controller on every get and set. No setting
        /// value is cached in this class.
        /// </summary>
        private SettingController settings;

        /* TASK */
        private DateTime _tasksFrom;
        private DateTime _tasksTo;
        private TaskController taskController;
        private Task _SelectedTask;

        /* PROJECT */
        private Project _SelectedProject;

        /* FILTER TASK */
        private bool _onlyProjectTimes;
        private bool _onlyNotBookedTimes;
        /// <summary>
        /// Stays empty until Filter_Locations is read, which sets it to the leading "Alle" entry.
        /// </summary>
        private string _FilterLocation = string.Empty;
        private ProjectController projectController;

        /* Events */
        private EventController eventController;
        private Event _SelectedEvent;


        /* Statistik */
        private StatsController statsController;
        /// <summary>
        /// Filled once in the constructor and never replaced, so the group labels are fixed for the
        /// life of this view model.
        /// </summary>
        private List<string> _StatsGroups;
        /// <summary>
        /// Serves as an index into _StatsGroups and is also compared with the STATS_GROUP values in
        /// Stats. The order of Param.getStatsGroups must therefore match the enum values for the
        /// shown label and the chosen view to agree.
        /// </summary>
        private int _SelectedStatsGroup;

        /// <summary>
        /// Null until Filter_Projects is read, which sets it to the inserted ProjectEmtpy entry.
        /// </summary>
        private Project _FilterProject;


        /// <summary>
        /// Only controllers, commands, messenger handlers and the filter dates are set up here. No
        /// list is queried until the view first reads Tasks, Projects, Events or Stats.
        /// </summary>
        public EditViewModel()
        {
            settings = new SettingController();
            taskController = new TaskController();
            projectController = new ProjectController();
            eventController = new EventController();
            statsController = new StatsController();

            /* Commands */
            OkCommand = new RelayCommand(() => OkClick());
            // New, edit and copy each share one handler and differ only in the page passed in. The
            // page picks both the dialog to open and the selection whose ID is sent.
            NewTaskCommand = new RelayCommand(() => NewButtonClick(PageRepository.Page.Task));
            NewProjectCommand = new RelayCommand(() => NewButtonClick(PageRepository.Page.Project));
            NewEventCommand = new RelayCommand(() => NewButtonClick(PageRepository.Page.Event));

            EditTaskCommand = new RelayCommand(() => EditButtonClick(PageRepository.Page.Task));
            EditProjectCommand = new RelayCommand(() => EditButtonClick(PageRepository.Page.Project));
            EditEventCommand = new RelayCommand(() => EditButtonClick(PageRepository.Page.Event));

            CopyTaskCommand = new RelayCommand(() => CopyButtonClick(PageRepository.Page.Task));
            CopyProjectCommand = new RelayCommand(() => CopyButtonClick(PageRepository.Page.Project));
            CopyEventCommand = new RelayCommand(() => CopyButtonClick(PageRepository.Page.Event));

            // The cell edit arguments are ignored. The handler toggles the flag of whatever task
            // is in SelectedTask when the edit ends.
            TaskBookedCellEditEndingCommand = new RelayCommand<DataGridCellEditEndingEventArgs>((args) => TaskEditBookedValue(), false);

            DivideTaskCommand = new RelayCommand(() => DivideTaskButtonClick(), false);

            /* Messenger */
            Messenger.Default.Register<TasksEditedMessage>(this, (m) => refreshTasks());
            // Edited projects only reload the Projects list. Tasks and statistics are left as they
            // are.
            Messenger.Default.Register<ProjectsEditedMessage>(this, (m) => RaisePropertyChanged("Projects"));
            Messenger.Default.Register<EventsEditedMessage>(this, (m) => refreshEvents());

            /* Init DateTimes of Filter */
            _tasksFrom = DateTime.Now.AddMonths(-1);
            // The task filter starts at the range from one month before construction up to
            // construction time, and both bounds carry the current time of day.
            _tasksTo = DateTime.Now;

            /* Init DateTimes of Statistik */
            _StatsGroups = Param.getStatsGroups();
            _SelectedStatsGroup = (int)HelperEnums.STATS_GROUP.WEEKLY; // Woche als default setzen
        }


        public string WindowTitle
        {
            get
            {
                return "Time-Tracker - Version " + AssemblyInfo.AssemblyVersionPrettyPrint;
            }
        }

        /// <summary>
        /// Each change of either bound reloads the tasks at once, so moving both bounds runs two
        /// queries.
        /// </summary>
        public DateTime TasksFrom
        {
            get
            {
                return _tasksFrom;
            }
            set
            {
                _tasksFrom = value;
                RaisePropertyChanged("TasksFrom");
                RaisePropertyChanged("Tasks");
            }
        }

        public DateTime TasksTo
        {
            get
            {
                return _tasksTo;
            }
            set
            {
                _tasksTo = value;
                RaisePropertyChanged("TasksTo");
                RaisePropertyChanged("Tasks");
            }
        }


        public TaskCollection Tasks
        {
            get
            {
                UiServices.SetBusyState();
                // If Tasks is read before the filter lists, _FilterProject is still null and
                // _FilterLocation still empty, and the controller receives them that way.
                TaskCollection tasks = taskController.GetAll(_tasksFrom, _tasksTo, _onlyProjectTimes, _onlyNotBookedTimes, _FilterProject, _FilterLocation);
                // On an empty result the previous SelectedTask is left in place. Otherwise the
                // first row is selected, which also raises IsTaskSelected.
                if (tasks.Count > 0)
                {
                    SelectedTask = tasks.First();
                }
                return tasks;
            }
        }

        public Task SelectedTask
        {
            get
            {
                return _SelectedTask;
            }
            set
            {
                _SelectedTask = value;
                RaisePropertyChanged("SelectedTask");
                RaisePropertyChanged("IsTaskSelected");
            }
        }

        public bool IsTaskSelected
        {
            get
            {
                if (_SelectedTask == null)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Like the date bounds, each change of a filter flag makes the Tasks getter run a fresh
        /// query.
        /// </summary>
        public bool Filter_OnlyProjectTimes
        {
            get
            {
                return _onlyProjectTimes;
            }
            set
            {
                _onlyProjectTimes = value;
                RaisePropertyChanged("Filter_OnlyProjectTimes");
                RaisePropertyChanged("Tasks");
            }
        }

        public bool Filter_OnlyNotBookedTimes
        {
            get
            {
                return _onlyNotBookedTimes;
            }
            set
            {
                _onlyNotBookedTimes = value;
                RaisePropertyChanged("Filter_OnlyNotBookedTimes");
                RaisePropertyChanged("Tasks");
            }
        }

        public List<Project> Filter_Projects
        {
            get
            {
                var projects = projectController.GetAll(ProjectController.ProjectStatus.Active);
                projects.Insert(0, new ProjectEmtpy()); // Leeres Default Project hinzufügen
                // After the insert the list always holds at least the empty project, so each read
                // sets Filter_Project to that entry. Its setter raises "Tasks", so reading this
                // list also reloads the task grid.
                if (projects.Count > 0)
                {
                    Filter_Project = projects.First();
                }
                return projects;
            }
        }

        public Project Filter_Project
        {
            get
            {
                return _FilterProject;
            }
            set
            {
                _FilterProject = value;
                RaisePropertyChanged("Filter_Project");
                RaisePropertyChanged("Tasks");
            }
        }


        public List<string> Filter_Locations
        {
            get
            {
                var locations = taskController.GetLocations();
                // Works like Filter_Projects: "Alle" at index 0 is selected on each read, and
                // setting Filter_Location raises "Tasks". Reloading this list therefore resets the
                // location filter and reloads the tasks.
                locations.Insert(0, "Alle");
                if (locations.Count > 0)
                {
                    Filter_Location = locations.First();
                }
                return locations;
            }
        }

        public string Filter_Location
        {
            get
            {
                return _FilterLocation;
            }
            set
            {
                _FilterLocation = value;
                RaisePropertyChanged("Filter_Location");
                RaisePropertyChanged("Tasks");
            }
        }


        /* INTERACTION PROJECTS */
        public List<Project> Projects
        {
            get
            {
                UiServices.SetBusyState();
                // Unlike Filter_Projects, this lists projects of all statuses and adds no empty
                // entry. Each read selects the first project.
                var projects = projectController.GetAll(ProjectController.ProjectStatus.All);
                if (projects.Count > 0)
                {
                    SelectedProject = projects.First();
                }
                return projects;
            }
        }

        public Project SelectedProject
        {
            get
            {
                return _SelectedProject;
            }
            set
            {
                _SelectedProject = value;
                RaisePropertyChanged("SelectedProject");
                RaisePropertyChanged("IsProjectSelected");
            }
        }

        public bool IsProjectSelected
        {
            get
            {
                if (_SelectedProject == null)
                {
                    return false;
                }
                return true;
            }
        }

        /* INTERACTION Events */
        public List<Event> Events
        {
            get
            {
                UiServices.SetBusyState();
                var events = eventController.GetAll();
                if (events.Count > 0)
                {
                    SelectedEvent = events.First();
                }
                return events;
            }
        }

        public Event SelectedEvent
        {
            get
            {
                return _SelectedEvent;
            }
            set
            {
                _SelectedEvent = value;
                RaisePropertyChanged("SelectedEvent");
            }
        }

        /// <summary>
        /// The statistics range is stored in statsController, not in this class, and its daily,
        /// weekly and monthly views are read from there. Setting either bound raises "Stats" so
        /// bindings fetch the views again.
        /// </summary>
        public DateTime StatsFrom
        {
            get
            {
                return statsController.From;
            }
            set
            {
                statsController.From = value;
                RaisePropertyChanged("StatsFrom");
                RaisePropertyChanged("Stats");
            }
        }

        public DateTime StatsTo
        {
            get
            {
                return statsController.To;
            }
            set
            {
                statsController.To = value;
                RaisePropertyChanged("StatsTo");
                RaisePropertyChanged("Stats");
            }
        }

        public List<string> StatsGroups
        {
            get
            {
                return _StatsGroups;
            }
        }

        public int SelectedStatsGroup
        {
            get
            {
                return _SelectedStatsGroup;
            }
            set
            {
                _SelectedStatsGroup = value;
                RaisePropertyChanged("SelectedStatsGroup");
                RaisePropertyChanged("SelectedStatsGroupStr");
                RaisePropertyChanged("Stats");
            }
        }

        /// <summary>
        /// ElementAt throws when _SelectedStatsGroup lies outside the list, so the index must stay
        /// within the groups from Param.getStatsGroups. For example, with three groups only 0, 1
        /// and 2 are valid.
        /// </summary>
        public string SelectedStatsGroupStr
        {
            get
            {
                return _StatsGroups.ElementAt(_SelectedStatsGroup);
            }
        }

        /// <summary>
        /// Picks the daily, weekly or monthly view of statsController by the selected group. Any
        /// other index leaves the result null.
        /// </summary>
        public StatCollection Stats
        {
            get
            {
                StatCollection stats = null;

                switch (SelectedStatsGroup)
                {
                    case (int)HelperEnums.STATS_GROUP.DAILY:
                        stats = statsController.DailyView;
                        break;
                    case (int)HelperEnums.STATS_GROUP.WEEKLY:
                        stats = statsController.WeeklyView;
                        break;
                    case (int)HelperEnums.STATS_GROUP.MONTHLY:
                        stats = statsController.MonthlyView;
                        break;
                }
                
                return stats;
            }
        }

        /* INTERACTION SETTINGS */

        public int Lunchtime
        {
            // Each get reads the stored value again and each set stores it at once, with no range
            // check here. DailyWorkingTime, OpenAtStart and TaskShowLocation work the same way.
            get
            {
                return settings.getIntParameter(SettingController.LUNCH_TIME);
            }
            set
            {
                settings.setIntParameter(SettingController.LUNCH_TIME, value);
                RaisePropertyChanged("Lunchtime");
            }
        }

        public int DailyWorkingTime
        {
            get
            {
                return settings.getIntParameter(SettingController.DAILY_WORKING_TIME);
            }
            set
            {
                settings.setIntParameter(SettingController.DAILY_WORKING_TIME, value);
                RaisePropertyChanged("DailyWorkingTime");
            }
        }

        public bool OpenAtStart
        {
            get
            {
                return settings.getBoolParameter(SettingController.OPEN_AT_START);
            }
            set
            {
                settings.setBoolParameter(SettingController.OPEN_AT_START, value);
                RaisePropertyChanged("OpenAtStart");
            }
        }

        public bool TaskShowLocation
        {
            get
            {
                return settings.getBoolParameter(SettingController.TASK_SHOW_LOCATION);
            }
            set
            {
                settings.setBoolParameter(SettingController.TASK_SHOW_LOCATION, value);
                RaisePropertyChanged("TaskShowLocation");
            }
        }

        /* COMMANDS  */

        public ICommand OkCommand { get; private set; }
        public ICommand NewTaskCommand { get; private set; }
        public ICommand NewProjectCommand { get; private set; }
        public ICommand NewEventCommand { get; private set; }
        public ICommand EditTaskCommand { get; private set; }
        public ICommand EditProjectCommand { get; private set; }
        public ICommand EditEventCommand { get; private set; }
        public ICommand CopyTaskCommand { get; private set; }
        public ICommand CopyProjectCommand { get; private set; }
        public ICommand CopyEventCommand { get; private set; }

        /* EVENTS COMMANDS */
        public RelayCommand<DataGridCellEditEndingEventArgs> TaskBookedCellEditEndingCommand { get; private set; }

        /* EVENTS COMMANDS */
        public ICommand DivideTaskCommand { get; private set; }


        /// <summary>
        /// Unlike the commands built in the constructor, the three delete commands are created on
        /// first read. They use time_tracker.Base.RelayCommand with a can-execute check on the
        /// matching selection.
        /// </summary>
        private time_tracker.Base.RelayCommand _deleteProjectCommand;
        public ICommand DeleteProjectCommand
        {
            get
            {
                if (_deleteProjectCommand == null)
                {
                    _deleteProjectCommand = new time_tracker.Base.RelayCommand(
                        param => this.deleteProject(),
                        param => this.canDeleteProject());
                }

                return _deleteProjectCommand;
            }
        }

        private time_tracker.Base.RelayCommand _deleteTaskCommand;
        public ICommand DeleteTaskCommand
        {
            get
            {
                if (_deleteTaskCommand == null)
                {
                    _deleteTaskCommand = new time_tracker.Base.RelayCommand(
                        param => this.deleteTask(),
                        param => this.canDeleteTask());
                }

                return _deleteTaskCommand;
            }
        }

        private time_tracker.Base.RelayCommand _deleteEventCommand;
        public ICommand DeleteEventCommand
        {
            get
            {
                if (_deleteEventCommand == null)
                {
                    _deleteEventCommand = new time_tracker.Base.RelayCommand(
                        param => this.deleteEvent(),
                        param => this.canDeleteEvent());
                }

                return _deleteEventCommand;
            }
        }

        /* EVENT HANDLER  */

        private void OkClick()
        {
            base.MessengerInstance.Send(new EditWindowCloseMessage());
        }

        /// <summary>
        /// A new item gets no ID in its options. Edit and copy add the selected ID, and copy also
        /// sets IsCopy.
        /// </summary>
        private void NewButtonClick(PageRepository.Page page)
        {
            base.MessengerInstance.Send(new DialogWindowOpenMessage(new DialogWindowOpenOptions() { Page = page}));
        }

        private void EditButtonClick(PageRepository.Page page)
        {
            base.MessengerInstance.Send(new DialogWindowOpenMessage(new DialogWindowOpenOptions() { Page = page, Id = GetSelectedId(page) }));
        }

        private void CopyButtonClick(PageRepository.Page page)
        {
            base.MessengerInstance.Send(new DialogWindowOpenMessage(new DialogWindowOpenOptions() { Page = page, Id = GetSelectedId(page), IsCopy = true }));
        }

        /// <summary>
        /// The divide dialog gets the selected task's ID through the TaskDivide case of
        /// GetSelectedId.
        /// </summary>
        private void DivideTaskButtonClick()
        {
            base.MessengerInstance.Send(new DialogWindowOpenMessage(new DialogWindowOpenOptions() { Page = PageRepository.Page.TaskDivide, Id = GetSelectedId(PageRepository.Page.TaskDivide) }));
        }

        /* COMMAND HANDLER */

        private int GetSelectedId(PageRepository.Page page)
        {
            int taskId = -1;
            // Task and TaskDivide both read SelectedTask, and any page not listed returns -1. For
            // example, Page.Event with a selected event of ID 7 gives 7.
            switch (page)
            {
                case PageRepository.Page.Task:
                    taskId = SelectedTask.ID;
                    break;
                case PageRepository.Page.Project:
                    taskId = SelectedProject.ID;
                    break;
                case PageRepository.Page.Event:
                    taskId = SelectedEvent.ID;
                    break;
                case PageRepository.Page.TaskDivide:
                    taskId = SelectedTask.ID;
                    break;
            }
            return taskId;
        }

        private void deleteProject()
        {
            projectController.Delete(_SelectedProject);
            // The reload keeps the old selection when no project is left, so it is cleared here.
            SelectedProject = null;
            RaisePropertyChanged("Projects");
        }

        private bool canDeleteProject()
        {
            if (_SelectedProject != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unlike deleteProject, this goes through refreshTasks, so the location list, project list
        /// and statistics are reloaded as well.
        /// </summary>
        private void deleteTask()
        {
            taskController.Delete(_SelectedTask);
            // The reload keeps the old selection when the filter shows no task, so it is cleared here.
            SelectedTask = null;
            refreshTasks();
        }

        private bool canDeleteTask()
        {
            if (_SelectedTask != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// refreshEvents reloads only the events and the statistics.
        /// </summary>
        private void deleteEvent()
        {
            eventController.Delete(_SelectedEvent);
            // The reload keeps the old selection when no event is left, so it is cleared here.
            SelectedEvent = null;
            refreshEvents();
        }

        private bool canDeleteEvent()
        {
            if (_SelectedEvent != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The flag is toggled rather than taken from the cell: 1 becomes 0, and any other value,
        /// such as 0 or 2, becomes 1. The task is then saved through Update.
        /// </summary>
        private void TaskEditBookedValue()
        {
            if (SelectedTask != null)
            {
                int booked = SelectedTask.Booked;
                if (SelectedTask.Booked == 1)
                {
                    SelectedTask.Booked = 0;
                }
                else
                {
                    SelectedTask.Booked = 1;
                }

                try
                {
                    taskController.Update(SelectedTask);
                } catch (System.Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                    // The flag was not stored: the old value is put back and the error goes on to
                    // the message box of the start.
                    SelectedTask.Booked = booked;
                    throw;
                }
            }
        }


        /// <summary>
        /// Runs on TasksEditedMessage and after a task delete. Raising "Filter_Locations" and
        /// "Projects" makes their getters run again, which resets the location filter to "Alle" and
        /// the project selection to the first entry.
        /// </summary>
        private void refreshTasks()
        {
            /* Refresh Values */
            UiServices.SetBusyState();
            RaisePropertyChanged("Tasks");
            RaisePropertyChanged("Filter_Locations");
            RaisePropertyChanged("Projects");
            // Assigning StatsFrom to itself leaves statsController's range unchanged. Its setter
            // still raises "StatsFrom" and "Stats", which makes bindings read the statistics
            // again.
            StatsFrom = StatsFrom;
        }

        private void refreshEvents()
        {
            UiServices.SetBusyState();
            RaisePropertyChanged("Events");
            // Uses the same self-assignment as refreshTasks to reload the statistics after events
            // change.
            StatsFrom = StatsFrom;
        }
    }

}
