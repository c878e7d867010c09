using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows.Input;
using time_tracker.Controller;
using time_tracker.Global;

namespace time_tracker.ViewModel
{
    /// <summary>
    /// Base of the dialog pages' view models: the options the page was opened with, and the
    /// Speichern and Abbrechen commands. Both close the dialog; only Speichern saves.
    /// </summary>
    public abstract class DialogPageViewModel : ViewModelBase
    {
        private string rowName;

        protected DialogPageViewModel(DialogWindowOpenOptions options, string rowName)
        {
            Options = options;
            this.rowName = rowName;
            SaveCommand = new RelayCommand(() => Save());
            CancelCommand = new RelayCommand(() => Close());
        }

        protected DialogWindowOpenOptions Options { get; private set; }

        /// <summary>
        /// A new row and a copy are saved with Insert, an edited row with Update.
        /// </summary>
        protected bool SavesNewRow
        {
            get
            {
                return Options.Id < 0 || Options.IsCopy;
            }
        }

        public virtual string Title
        {
            get
            {
                if (Options.Id < 0)
                {
                    return rowName + " anlegen";
                }
                return rowName + (Options.IsCopy ? " kopieren" : " bearbeiten");
            }
        }

        public ICommand SaveCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        protected abstract void Save();

        /// <summary>
        /// Saves the row, has the edit window reload its list with the message, and closes the
        /// dialog.
        /// </summary>
        protected void SaveRow<T, TMessage>(BaseController<T> controller, T row, TMessage editedMessage)
        {
            if (SavesNewRow)
            {
                controller.Insert(row);
            }
            else
            {
                controller.Update(row);
            }
            MessengerInstance.Send(editedMessage);
            Close();
        }

        protected void Close()
        {
            MessengerInstance.Send(new DialogWindowCloseMessage());
        }
    }
}
