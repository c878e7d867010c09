/*
 * Base class that gives derived objects a helper for raising PropertyChanged so bound views
 * refresh.
 */
using System.ComponentModel;

namespace time_tracker.Base
{
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local so the null check and the call see the same
            // delegate.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
