/*
 * View model for a single SOP instance node, holding instance-level DICOM attributes tagged with
 * their DicomField tags and a link to its series. It keeps the base class's empty child collection
 * because it does not override InitializeChildrenCollection. Its attribute properties are plain
 * auto-properties that raise no change notifications.
 */
using System;
using ClearCanvas.Dicom;
using Lanbero.RobotManager.ActiveMediaCreator.Dicom;

namespace Lanbero.RobotManager.ActiveMediaCreator.ViewModels
{
    /// <summary>
    /// Indentifiziert einen Patienten auf Level-SopInstance.
    /// </summary>
    public class SopInstanceItemViewModel : ItemViewModel, ISopInstanceIdentifier
    {
        #region Public Fields

        [DicomField(DicomTags.SopInstanceUid)]
        public string SopInstanceUid
        {
            get;
            set;
        }

        [DicomField(DicomTags.SopClassUid)]
        public string SopClassUid
        {
            get;
            set;
        }

        [DicomField(DicomTags.InstanceNumber)]
        public string InstanceNumber
        {
            get;
            set;
        }

        [DicomField(DicomTags.AcquisitionDate)]
        public DateTime? AcquisitionDate
        {
            get;
            set;
        }

        [DicomField(DicomTags.AcquisitionTime)]
        public DateTime? AcquisitionTime
        {
            get;
            set;
        }
                /// <summary>
        /// Gibt eine string-Repräsentation der Instanz zurück.
        /// </summary>
        /// <returns>Eine string-Repräsentation der Instanz.</returns>
        public override string ToString()
        {
            // InstanceNumber "7" gives "InstanceNumber: 7"; a null number gives "InstanceNumber:
            // ".
            return String.Format("InstanceNumber: {0}", this.InstanceNumber);
        }

        /// <summary>
        /// Only stores and notifies; this setter does not assign the base Parent, so no selection
        /// state is copied from the series.
        /// </summary>
        public SeriesItemViewModel Series
        {
            get
            {
                return this._Series;
            }
            set
            {
                if (value != this._Series)
                {
                    this._Series = value;
                    this.OnPropertyChanged("Series");
                }
            }
        }
        #endregion

        /// <summary>
        /// Interface view of Series; null while Series is unset.
        /// </summary>
        public ISeriesIdentifier SeriesIdentifier
        {
            get { return this.Series; }
        }

        
        #region Constructor

        /// <summary>
        /// Initialisiert eine neue Instanz von der Klasse <see cref="SopInstanceItemViewModel"/>.
        /// </summary>
        public SopInstanceItemViewModel() 
            : base()
        {
        }

        #endregion

        private SeriesItemViewModel _Series;    
    }
}
