using time_tracker.Pages;

namespace time_tracker.Global
{
    // The messages the view models and windows exchange through MVVM Light's Messenger.

    /// <summary>
    /// Shows (true) or hides (false) the stamp window.
    /// </summary>
    public class WindowVisibleMessage
    {
        public WindowVisibleMessage(bool visible)
        {
            Visible = visible;
        }

        public bool Visible { get; private set; }
    }

    public class AppCloseMessage
    {
    }

    public class TasksEditedMessage
    {
    }

    public class ProjectsEditedMessage
    {
    }

    public class EventsEditedMessage
    {
    }

    /// <summary>
    /// Opens the edit window on the tab of this index.
    /// </summary>
    public class OpenEditWindowMessage
    {
        public OpenEditWindowMessage(int selectedIndex)
        {
            SelectedIndex = selectedIndex;
        }

        public int SelectedIndex { get; private set; }
    }

    public class EditWindowCloseMessage
    {
    }

    /// <summary>
    /// Closes the open dialog window, after Speichern or Abbrechen.
    /// </summary>
    public class DialogWindowCloseMessage
    {
    }

    public class DialogWindowOpenMessage
    {
        public DialogWindowOpenMessage(DialogWindowOpenOptions options)
        {
            Options = options;
        }

        public DialogWindowOpenOptions Options { get; private set; }
    }

    /// <summary>
    /// The page of a dialog and the row it shows; Id -1 means a new row, IsCopy saves the row
    /// as a new one.
    /// </summary>
    public class DialogWindowOpenOptions
    {
        public DialogWindowOpenOptions()
        {
            Id = -1;
        }

        public PageRepository.Page Page { get; set; }
        public int Id { get; set; }
        public bool IsCopy { get; set; }
    }
}
