/*
 * View model for a study node between a patient and its series, holding study-level DICOM
 * attributes tagged with their DicomField tags. Like the series item, it starts with the shared
 * dummy child, so the tree shows an expander before any series are loaded. Assigning Patient also
 * sets the base Parent, which copies the patient's selection state, and ToString reads the patient
 * name back through Parent.
 */
using System;
using ClearCanvas.Dicom;
using Lanbero.RobotManager.ActiveMediaCreator.Dicom;

namespace Lanbero.RobotManager.ActiveMediaCreator.ViewModels
{
    /// <summary>
    /// Indentifiziert einen Patienten auf Level-Study.
    /// </summary>
    public class StudyItemViewModel : ItemViewModel, IStudyIdentifier
    {
        #region Public Fields

        [DicomField(DicomTags.StudyInstanceUid)]
        public string StudyInstanceUid
        {
            get;
            set;
        }

        [DicomField(DicomTags.StudyId)]
        public string StudyId
        {
            get;
            set;
        }

        [DicomField(DicomTags.StudyDescription)]
        public string StudyDescription
        {
            get;
            set;
        }

        [DicomField(DicomTags.StudyDate)]
        public DateTime? StudyDate
        {
            get;
            set;
        }

        [DicomField(DicomTags.StudyTime)]
        public DateTime? StudyTime
        {
            get;
            set;
        }

        [DicomField(DicomTags.AccessionNumber)]
        public string AccessionNumber
        {
            get;
            set;
        }

        [DicomField(DicomTags.ReferringPhysiciansName)]
        public string ReferringPhysiciansName
        {
            get;
            set;
        }

        [DicomField(DicomTags.ModalitiesInStudy)]
        public string ModalitiesInStudy
        {
            get;
            set;
        }

        [DicomField(DicomTags.NumberOfStudyRelatedInstances)]
        public int? NumberOfStudyRelatedInstances
        {
            get;
            set;
        }

        /// <summary>
        /// The property name is shortened, but the attribute names the NumberOfStudyRelatedSeries
        /// tag.
        /// </summary>
        [DicomField(DicomTags.NumberOfStudyRelatedSeries)]
        public int? NoOfStudyRelatedSeries
        {
            get;
            set;
        }
        
        /// <summary>
        /// Runs from the base constructor; the base class removes the placeholder on the first
        /// expansion.
        /// </summary>
        protected override void InitializeChildrenCollection()
        {
            this.Children.Add(DummyItem);
        }

        /// <summary>
        /// Gibt eine string-Repräsentation der Studie zurück.
        /// </summary>
        /// <returns>Eine string-Repräsentation der Studie.</returns>
        public override string ToString()
        {
            // With no Parent the name part is empty, so the text starts with a space; a null
            // StudyDate prints as nothing, and a set date uses DateTime's default current-culture
            // format.
            return String.Format("{0} {1} {2}", this.Parent != null ? (this.Parent as PatientItemViewModel).PatientsName : string.Empty, this.StudyDate, this.StudyDescription);
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initialisiert eine neue Instanz von der Klasse <see cref="StudyItemViewModel"/>.
        /// </summary>
        public StudyItemViewModel() 
            : base()
        {
        }

        #endregion

        public PatientItemViewModel Patient
        {
            get
            {
                return this._Patient;
            }

            set
            {
                if (value != this._Patient)
                {
                    this._Patient = value;
                    // Patient already holds the new value here, so Parent receives it and copies
                    // its IsSelected into this study.
                    this.Parent = Patient;
                    this.OnPropertyChanged("Patient");
                }
            }
        }

        /// <summary>
        /// Interface view of Patient; null while Patient is unset.
        /// </summary>
        public IPatientIdentifier PatientIdentifier
        {
            get { return this.Patient; }
        }
        private PatientItemViewModel _Patient;
    }
}
