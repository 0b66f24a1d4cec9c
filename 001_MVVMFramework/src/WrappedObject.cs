/*
 * A notifying view model that sits over one other object (the wrapped model), kept in
 * InternalWrappedObject.
 */
namespace MVVMFramework
{
    public class WrappedObject : NotifyingObject
    {
        private object _InternalWrappedObject;

        protected object InternalWrappedObject
        {
            get { return _InternalWrappedObject; }
            set
            {
                if (value != _InternalWrappedObject)
                {
                    _InternalWrappedObject = value;
                    OnPropertyChanged("InternalWrappedObject");
                }
            }
        }
    }
}
