/*
 * Event arguments for a value change: the base class carries only the new value, and the derived
 * class adds the previous one. Both values are fixed at construction.
 */
using System;

namespace Lanbero.Library
{
    public class NewValueEventArgs<T> : EventArgs
    {
        private T _NewValue;

        public NewValueEventArgs(T newValue)
        {
            _NewValue = newValue;
        }

        public T NewValue
        {
            get
            {
                return _NewValue;
            }
            private set
            {
                _NewValue = value;
            }
        }
    }

    public class NewOldValueEventArgs<T> : NewValueEventArgs<T>
    {
        private T _OldValue;

        /// <summary>
        /// The old value comes first here, and the new value is stored by the base constructor.
        /// </summary>
        public NewOldValueEventArgs(T oldValue, T newValue)
            : base(newValue)
        {
            _OldValue = oldValue;
        }

        public T OldValue
        {
            get
            {
                return _OldValue;
            }
            private set
            {
                _OldValue = value;
            }
        }
    }
}
