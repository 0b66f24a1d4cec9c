/*
 * View model for a patient node in the item tree, holding patient-level DICOM attributes, with
 * each property tagged by DicomField with the DICOM tag it maps to. Setting PatientsName also
 * recomputes FormatedPatientsName through PersonNameEx.Format, so bindings to the display name
 * update together with the raw value. It does not override InitializeChildrenCollection, so unlike
 * the study and series items a new patient starts with no dummy child. ItemViewModel.DummyItem is
 * itself an instance of this class.
 */
using System;
using ClearCanvas.Dicom;
using Lanbero.RobotManager.ActiveMediaCreator.Dicom;

namespace Lanbero.RobotManager.ActiveMediaCreator.ViewModels
{
    /// <summary>
    /// Indentifiziert einen Patienten auf Level-Patient.
    /// </summary>
    public class PatientItemViewModel : ItemViewModel, IPatientIdentifier
    {
        #region Public Fields

        [DicomField(DicomTags.PatientsName)]
        public string PatientsName
        {
            get 
            {
                return this._PatientsName;
            }

            set
            {
                if (value != this._PatientsName)
                {
                    this._PatientsName = value;
                    // The formatted name is set before the PatientsName notification, so a handler
                    // for PatientsName already sees the new display value.
                    this.FormatedPatientsName = PersonNameEx.Format(value);
                        
                    this.OnPropertyChanged("PatientsName");
                }
            }
        }
        
        /// <summary>
        /// Can only be set inside this class; the PatientsName setter keeps it in step.
        /// </summary>
        public string FormatedPatientsName
        {
            get
            {
                return this._FormatedPatientsName;
            }            
            
            private set
            {
                if (value != this._FormatedPatientsName)
                {
                    this._FormatedPatientsName = value;
                    this.OnPropertyChanged("FormatedPatientsName");
                }
            }
        }
        
        /// <summary>
        /// Plain auto-property, like the remaining attributes: changing it raises no
        /// PropertyChanged, unlike PatientsName.
        /// </summary>
        [DicomField(DicomTags.PatientId)]
        public string PatientId
        {
            get;
            set;
        }

        [DicomField(DicomTags.PatientsBirthDate)]
        public DateTime? PatientsBirthDate
        {
            get;
            set;
        }

        [DicomField(DicomTags.PatientsSex)]
        public string PatientsSex
        {
            get;
            set;
        }

        [DicomField(DicomTags.NumberOfPatientRelatedStudies)]
        public int? NumberOfPatientRelatedStudies
        {
            get;
            set;
        }

        [DicomField(DicomTags.NumberOfPatientRelatedSeries)]
        public int? NumberOfPatientRelatedSeries
        {
            get;
            set;
        }

        [DicomField(DicomTags.NumberOfPatientRelatedInstances)]
        public int? NumberOfPatientRelatedInstances
        {
            get;
            set;
        }        
        #endregion
        
        #region Constructor

        /// <summary>
        /// Initialisiert eine neue Instanz von der Klasse <see cref="PatientItemViewModel"/>.
        /// </summary>
        public PatientItemViewModel() 
            : base()
        {
        }

        #endregion
        
        #region Object Overrides

        /// <summary>
        /// Gibt eine string-Repräsentation des Patienten zurück.
        /// </summary>
        /// <returns>
        /// Eine string-Repräsentation des Patienten.
        /// </returns>
        public override string ToString()
        {
            bool hasName = !String.IsNullOrEmpty(PatientsName);
            bool hasId = !String.IsNullOrEmpty(PatientId);

            
            // Name and ID give "formatted name / id", a name alone gives just the formatted name,
            // and otherwise the ID is returned even when it is null or empty; with ID "123" and a
            // name, the result ends in " / 123".
            if (hasName && hasId)
            {
                return String.Format("{0} / {1}", PersonNameEx.Format(this.PatientsName), this.PatientId);
            }
            else if (hasName)
            {
                return PersonNameEx.Format(this.PatientsName);
            }
            else
            {
                return this.PatientId;
            }
        }

        #endregion
        #region Private Fields

        /// <summary>
        /// Enthält den "roh" übergebenen PatientsName.
        /// </summary>
        private string _PatientsName;
        
        /// <summary>
        /// Enthält den für die normale Anzeige formatierten PatientsName.
        /// </summary>
        private string _FormatedPatientsName;

        #endregion
    }
}
