/*
 * A named setting the server keeps (client side of the server's Values entity).
 */
namespace Lanbero.RobotManager.WebGUI.DataServiceProxy
{
    using System;
    using System.ComponentModel;
    using System.Data.Services.Client;
    using System.Data.Services.Common;

    [EntitySetAttribute("Values")]
    [DataServiceKeyAttribute("ValueId")]
    public partial class Values : INotifyPropertyChanged
    {
        /// <summary>
        /// ValueId is the DataServiceKey. Name is not a key, so nothing in this class prevents two
        /// entities from having the same Name.
        /// </summary>
        private int _ValueId;
        public int ValueId
        {
            get { return _ValueId; }
            set
            {
                _ValueId = value;
                OnPropertyChanged("ValueId");
            }
        }

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Always a string: callers that need a number or flag must parse it, and null stays null.
        /// </summary>
        private string _Value;
        public string Value
        {
            get { return _Value; }
            set
            {
                _Value = value;
                OnPropertyChanged("Value");
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called after each field write. The local copy guards against a concurrent unsubscribe
        /// leaving a null delegate.
        /// </summary>
        protected virtual void OnPropertyChanged(string property)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
