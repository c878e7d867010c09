using System;
using time_tracker.Controller;
using time_tracker.Global;
using time_tracker.Models;

namespace time_tracker.ViewModel
{
    /// <summary>
    /// Backs the divide page: ends a task at a time and continues it in a second task from there
    /// to the old end.
    /// </summary>
    public class TaskDividePageViewModel : DialogPageViewModel
    {
        private TaskController taskController;
        private Task task;

        public TaskDividePageViewModel(DialogWindowOpenOptions options) : base(options, "Zeit")
        {
            taskController = new TaskController();
            task = taskController.GetSingle(options.Id);
            // The middle of the task, on the minute, is offered.
            DivideAt = task.From.AddMinutes((int)((task.To - task.From).TotalMinutes / 2));
        }

        public override string Title
        {
            get { return "Zeit teilen"; }
        }

        public DateTime From
        {
            get { return task.From; }
        }

        public DateTime To
        {
            get { return task.To; }
        }

        public DateTime DivideAt { get; set; }

        protected override void Save()
        {
            if (DivideAt <= task.From || DivideAt >= task.To)
            {
                throw new Exception("Die Zeit zum Teilen muss zwischen Von und Bis liegen!");
            }
            var second = new Task()
            {
                From = DivideAt,
                To = task.To,
                Project = task.Project,
                Note = task.Note,
                Booked = task.Booked,
                Location = task.Location
            };
            task.To = DivideAt;
            taskController.Update(task);
            taskController.Insert(second);
            MessengerInstance.Send(new TasksEditedMessage());
            Close();
        }
    }
}
