/*
 * Holds one absence row for the dialog page: a fresh one for a new entry, or the stored row for
 * editing and copying. The page binds to its pass-through properties, and Speichern hands the row
 * to the shared save path of the base class.
 */
using System;
using System.Collections.Generic;
using time_tracker.Controller;
using time_tracker.Global;
using time_tracker.Models;

namespace time_tracker.ViewModel
{
    /// <summary>
    /// Backs the absence page: a new, edited or copied absence.
    /// </summary>
    public class EventPageViewModel : DialogPageViewModel
    {
        private EventController eventController;
        private Event _event;

        public EventPageViewModel(DialogWindowOpenOptions options) : base(options, "Abwesenheit")
        {
            eventController = new EventController();
            if (options.Id < 0)
            {
                // A new absence starts on today at midnight with the first category, Präsenz.
                _event = new Event() { On = DateTime.Today, Category = Param.EventCategories[0] };
            }
            else
            {
                // A copy loads the same stored row; SaveRow then inserts it instead of updating
                // because IsCopy is set.
                _event = eventController.GetSingle(options.Id);
            }
        }

        public DateTime On
        {
            get { return _event.On; }
            set { _event.On = value; }
        }

        /// <summary>
        /// The shared static list is returned, so the selected Category matches one of these items
        /// by reference.
        /// </summary>
        public List<EventCategory> Categories
        {
            get { return Param.EventCategories; }
        }

        /// <summary>
        /// One of Categories: Param.getEventCategory hands out the same objects.
        /// </summary>
        public EventCategory Category
        {
            get { return _event.Category; }
            set { _event.Category = value; }
        }

        public string Note
        {
            get { return _event.Note; }
            set { _event.Note = value; }
        }

        protected override void Save()
        {
            // Inserts or updates, tells the edit window to reload its absences, and closes the
            // dialog.
            SaveRow(eventController, _event, new EventsEditedMessage());
        }
    }
}
