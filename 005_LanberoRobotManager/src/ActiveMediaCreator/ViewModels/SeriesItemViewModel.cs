/*
 * View model for a series node below a study, holding series-level DICOM attributes tagged with
 * their DicomField tags. It starts with the shared dummy child so the tree shows it as expandable,
 * and the base class removes the dummy and loads the real children on expansion. Assigning Study
 * also sets the base Parent, which copies the study's selection state onto this series.
 */
using System;
using ClearCanvas.Dicom;
using Lanbero.RobotManager.ActiveMediaCreator.Dicom;

namespace Lanbero.RobotManager.ActiveMediaCreator.ViewModels
{
    /// <summary>
    /// Indentifiziert einen Patienten auf Level-Series.
    /// </summary>
    public class SeriesItemViewModel : ItemViewModel, ISeriesIdentifier
    {
        #region Public Fields

        [DicomField(DicomTags.SeriesInstanceUid)]
        public string SeriesInstanceUid
        {
            get;
            set;
        }

        [DicomField(DicomTags.SeriesDescription)]
        public string SeriesDescription
        {
            get;
            set;
        }

        [DicomField(DicomTags.SeriesDate)]
        public DateTime? SeriesDate
        {
            get;
            set;
        }

        [DicomField(DicomTags.SeriesTime)]
        public DateTime? SeriesTime
        {
            get;
            set;
        }

        [DicomField(DicomTags.SeriesNumber)]
        public uint SeriesNumber
        {
            get;
            set;
        }

        [DicomField(DicomTags.NumberOfSeriesRelatedInstances)]
        public int? NumberOfSeriesRelatedInstances
        {
            get;
            set;
        }
        
        [DicomField(DicomTags.Modality)]
        public string Modality
        {
            get;
            set;
        }

        /// <summary>
        /// Called from the base constructor, before this class's constructor body runs; the base
        /// class removes the placeholder on the first expansion.
        /// </summary>
        protected override void InitializeChildrenCollection()
        {
            this.Children.Add(DummyItem);
        }

        /// <summary>
        /// Gibt eine string-Repräsentation der Serie zurück.
        /// </summary>
        /// <returns>Eine string-Repräsentation der Serie.</returns>
        public override string ToString()
        {
            // Description "CT Head" and UID "1.2.3" give "Serie: CT Head  1.2.3", with two spaces
            // between them.
            return String.Format("Serie: {0}  {1}", this.SeriesDescription, this.SeriesInstanceUid);
        }
        #endregion
        
        #region Constructor

        /// <summary>
        /// Initialisiert eine neue Instanz von der Klasse <see cref="SeriesItemViewModel"/>.
        /// </summary>
        public SeriesItemViewModel()
            : base()
        {
        }

        #endregion

        public StudyItemViewModel Study
        {
            get
            {
                return this._Study;
            }
            set 
            {
                if (value != this._Study)
                {
                    this._Study = value;
                    // The base Parent setter copies value.IsSelected into this item whenever value
                    // is not null.
                    this.Parent = value;
                    this.OnPropertyChanged("Study");
                }
            }
        }

        /// <summary>
        /// Exposes the study through its interface type; null while Study is unset.
        /// </summary>
        public IStudyIdentifier StudyIdentifier
        {
            get { return this.Study; }
        }
        private StudyItemViewModel _Study;
    }
}
