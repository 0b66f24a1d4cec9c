/*
 * Base class of the view models: raises INotifyPropertyChanged.PropertyChanged for a property name.
 */
using System.ComponentModel;

namespace MVVMFramework
{
    public class NotifyingObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
