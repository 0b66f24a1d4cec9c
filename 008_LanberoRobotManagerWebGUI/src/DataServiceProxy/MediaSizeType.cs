/*
 * A blank medium size (CD, DVD, ...) (client side of the server's MediaSizeType entity).
 */
namespace Lanbero.RobotManager.WebGUI.DataServiceProxy
{
    using System;
    using System.ComponentModel;
    using System.Data.Services.Client;
    using System.Data.Services.Common;

    [EntitySetAttribute("MediaSizeTypes")]
    [DataServiceKeyAttribute("MediumSizeTypeId")]
    public partial class MediaSizeType : INotifyPropertyChanged
    {
        /// <summary>
        /// Key of the entity. The property is MediumSizeTypeId while the class is MediaSizeType,
        /// and the DataServiceKey string above must keep that exact spelling.
        /// </summary>
        private int _MediumSizeTypeId;
        public int MediumSizeTypeId
        {
            get { return _MediumSizeTypeId; }
            set
            {
                _MediumSizeTypeId = value;
                OnPropertyChanged("MediumSizeTypeId");
            }
        }

        private string _Description;
        public string Description
        {
            get { return _Description; }
            set
            {
                _Description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// A plain int with no range check here; an unset size reads as zero.
        /// </summary>
        private int _SizeInMb;
        public int SizeInMb
        {
            get { return _SizeInMb; }
            set
            {
                _SizeInMb = value;
                OnPropertyChanged("SizeInMb");
            }
        }

        /// <summary>
        /// An empty collection not bound to any DataServiceContext (TrackingMode.None), so edits to
        /// it are not sent to the server. Replacing it through the setter notifies bindings.
        /// </summary>
        private DataServiceCollection<AETitle> _AETitles = new DataServiceCollection<AETitle>(null, TrackingMode.None);
        public DataServiceCollection<AETitle> AETitles
        {
            get { return _AETitles; }
            set
            {
                _AETitles = value;
                OnPropertyChanged("AETitles");
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the event delegate to a local before the null check, so an unsubscribe in between
        /// cannot make the call fail.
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
