/*
 * Drives the main window's stamp button. Stamping on inserts a task that starts now for the
 * selected project, and stamping off loads that task, sets its end time and optional note, and
 * saves it. The open task's ID is kept in the static Param.taskId, where -1 means no open task,
 * while the stamp state itself is read from the button text. Other commands show or close the
 * window or open the edit window through messenger messages. A finished stamp sends
 * TasksEditedMessage so listeners such as EditViewModel reload.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using time_tracker.Base;
using time_tracker.Controller;
using time_tracker.Global;
using time_tracker.Models;
using RelayCommand = GalaSoft.MvvmLight.CommandWpf.RelayCommand;

namespace time_tracker.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        // Task Controller
        private TaskController taskController;

        // Projects
        private ProjectController projectController;
        /// <summary>
        /// Filled only when Projects is read. Until then it is the empty list from the constructor,
        /// and CanStampClick returns false.
        /// </summary>
        private List<Project> _Projects;
        private Project _SelectedProject;

        // Buttons
        private static readonly Brush STAMP_ON_COLOR = Brushes.Green;
        private static readonly Brush STAMP_OFF_COLOR = Brushes.Red;
        private const string STAMP_ON_TEXT = "anstempeln";
        private const string STAMP_OFF_TEXT = "abstempeln";
        /// <summary>
        /// Doubles as the stamp state: IsStamped is true whenever this text differs from
        /// STAMP_ON_TEXT.
        /// </summary>
        private string stampText;
        private Brush stampBackgroundColor;

        // Notes
        private const string DEFAULT_NOTE = "Notiz ...";
        /// <summary>
        /// Holds DEFAULT_NOTE until the user types something. The placeholder itself is never saved
        /// as a note.
        /// </summary>
        private string note;

        // Commands
        private ICommand _leftClick;
        private ICommand _closeClick;
        private ICommand _stampClick;
        private ICommand _openEditWindowCommand;




        /// <summary>
        /// Sets the shared Param.taskId to -1, so a new instance starts stamped off with no open
        /// task.
        /// </summary>
        public MainViewModel()
        {
            // Task Controller
            taskController = new TaskController();

            // Projects
            projectController = new ProjectController();
            _Projects = new List<Project>();

            // Button
            stampText = STAMP_ON_TEXT;
            stampBackgroundColor = STAMP_ON_COLOR;

            // Task ID
            Param.taskId = -1;

            //Notes
            note = DEFAULT_NOTE;
        }


        public List<Project> Projects
        {
            get
            {
                // Each read reloads the active projects and selects the first one, which replaces
                // any earlier choice.
                _Projects = projectController.GetAll(ProjectController.ProjectStatus.Active);
                if (_Projects.Count > 0)
                {
                    SelectedProject = _Projects.First();
                }
                return _Projects;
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
            }
        }

        public string Note
        {
            get
            {
                return note;
            }
            set
            {
                note = value;
                RaisePropertyChanged("Note");
            }
        }

        /// <summary>
        /// The note field is shown only while a task is open.
        /// </summary>
        public Visibility Note_Visibility
        {
            get
            {
                if (IsStamped)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        public string Stamp_Text
        {
            get
            {
                return stampText;
            }
        }

        public Brush Stamp_BGColor
        {
            get
            {
                return stampBackgroundColor;
            }
        }

        public bool IsStamped
        {
            get
            {
                if (stampText.Equals(STAMP_ON_TEXT))
                {
                    return false;
                }
                return true;
            }
        }

        public bool IsNotStamped
        {
            get
            {
                return !IsStamped;
            }
        }

        /// <summary>
        /// Loads the task with ID Param.pcOnOffTaskId on every read and shows its From time in
        /// short time format.
        /// </summary>
        public string App_On_Text
        {
            get
            {
                var task = taskController.GetSingle(Param.pcOnOffTaskId);
                return string.Format("PC an seit {0} Uhr", task.From.ToShortTimeString());                
            }
        }


        public ICommand LeftClickCommand
        {
            get
            {
                if (_leftClick == null)
                {
                    _leftClick = new RelayCommand(() => LeftClick(), false);
                }

                return _leftClick;
            }
        }
        public ICommand CloseClickCommand
        {
            get
            {
                if (_closeClick == null)
                {
                    _closeClick = new RelayCommand(() => CloseClick(), false);
                }

                return _closeClick;
            }
        }
        public ICommand StampClickCommand
        {
            get
            {
                if (_stampClick == null)
                {
                    // This is the only command here whose can-execute depends on state, namely on
                    // _Projects having entries.
                    _stampClick = new RelayCommand(() => StampClick(), () => CanStampClick(), false);
                }

                return _stampClick;
            }
        }

        public ICommand OpenEditWindowCommand
        {
            get
            {
                if (_openEditWindowCommand == null)
                {
                    _openEditWindowCommand = new time_tracker.Base.RelayCommand(
                        param => this.OpenEditWindow(param), param => this.CanOpenEditWindow());
                }

                return _openEditWindowCommand;
            }
        }


        /// <summary>
        /// Shows the window. Projects are reloaded only when no task is open, so while a task runs
        /// its project stays selected.
        /// </summary>
        private void LeftClick()
        {
            base.MessengerInstance.Send(new WindowVisibleMessage(true));
            if (Param.taskId == -1)
            {
                RaisePropertyChanged("Projects");
            }
        }

        private void CloseClick()
        {
            base.MessengerInstance.Send(new AppCloseMessage());
        }

        private void StampClick()
        {
            // Button text, color and note change only after the insert or update returned, so any
            // exception below leaves the stamp state as it was.
            if (IsStamped == false)
            {
                // anstempeln
                if (Param.taskId == -1)
                {
                    // The new task gets only its start time and project here. Its end time is set
                    // when stamping off.
                    Task task = new Task();
                    task.From = DateTime.Now;
                    task.Project = _SelectedProject;
                    int taskId = taskController.Insert(task);

                    // Insert must return a positive ID. Zero or less is treated as an error code
                    // and is not kept, so the next stamp can try again.
                    if (taskId <= 0)
                    {
                        throw new Exception("Fehler beim Hinzufügen der Zeit! Fehler Code: " + taskId);
                    }
                    Param.taskId = taskId;
                }
                else
                {
                    // Stamping on is refused while Param.taskId holds anything other than -1.
                    throw new Exception("Es ist noch eine ungespeicherte Zeit vorhanden! Task ID: " + Param.taskId);
                }

                stampText = STAMP_OFF_TEXT;
                RaisePropertyChanged("Stamp_Text");
                stampBackgroundColor = STAMP_OFF_COLOR;
                RaisePropertyChanged("Stamp_BGColor");

                /* Hide Window */
                base.MessengerInstance.Send(new WindowVisibleMessage(false));
            } else
            {
                // abstempeln
                if (Param.taskId > 0)
                {
                    Task task = taskController.GetSingle(Param.taskId);
                    task.To = DateTime.Now;
                    // When the note still holds the placeholder, no note is assigned, so the task
                    // keeps whatever note it already has.
                    if (!note.Equals(DEFAULT_NOTE)) {
                        task.Note = note;
                    }
                    int taskId = taskController.Update(task);


                    // The return value of Update is checked the same way as the insert ID, and
                    // zero or less raises an error. The open task ID is kept for a retry.
                    if (taskId <= 0)
                    {
                        throw new Exception("Fehler beim Aktualisieren der Zeit! Fehler Code: " + taskId);
                    }

                    Param.taskId = -1;
                    // The placeholder returns for the next task.
                    note = DEFAULT_NOTE;
                } else
                {
                    throw new Exception("Es ist keine Zeit zum Abstempeln vorhanden! Task ID: " + Param.taskId);
                }

                stampText = STAMP_ON_TEXT;
                RaisePropertyChanged("Stamp_Text");
                stampBackgroundColor = STAMP_ON_COLOR;
                RaisePropertyChanged("Stamp_BGColor");

                // Only stamping off sends TasksEditedMessage. A newly opened task is not announced
                // to other views.
                base.MessengerInstance.Send(new TasksEditedMessage());
            }

            // These run for both branches, so the note field and the stamped bindings follow the
            // new button text.
            RaisePropertyChanged("IsStamped");
            RaisePropertyChanged("IsNotStamped");
            RaisePropertyChanged("Note");
            RaisePropertyChanged("Note_Visibility");
        }

        private bool CanStampClick()
        {
            if (_Projects.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The parameter is turned into an int through its string form; for example, "2" gives 2. A
        /// null parameter or text such as "abc" throws inside the try, and index 0 is used instead.
        /// </summary>
        private void OpenEditWindow(object parameter)
        {
            int selectedIndex = 0;
            try
            {
                selectedIndex = Convert.ToInt32(parameter.ToString());
            } catch(Exception)
            {
                selectedIndex = 0;
            }
            
            base.MessengerInstance.Send(new OpenEditWindowMessage(selectedIndex));
        }

        private bool CanOpenEditWindow()
        {
            return true;
        }
    }
}
