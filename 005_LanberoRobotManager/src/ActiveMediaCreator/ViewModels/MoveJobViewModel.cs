/*
 * Turns a study, series or single image picked in the archive view into a move job that asks the
 * remote archive to send it to the robot's AE title. Create checks the item's runtime type, builds
 * a job through the private constructor and adds exactly one UID to the StudyRootMoveScu it owns.
 * Move runs the transfer. Status, status text and the sub-operation counters come from that
 * MoveScu, either through its StatusChanged and PropertyChanged events or by reading it directly.
 * Callers must use Create, call Move to run the transfer, and may call Cancel while it is running.
 */
using System;
using System.ComponentModel;
using MVVMFramework;
using ClearCanvas.Dicom.Network.Scu;
using Lanbero.RobotManager.ActiveMediaCreator.Dicom;
using System.Windows;


namespace Lanbero.RobotManager.ActiveMediaCreator.ViewModels
{
    /// <summary>
    /// Hands the MoveScu to the base class as its wrapped object, so the job view model sits over
    /// one transfer operation.
    /// </summary>
    public class MoveJobViewModel : WrappedObject
    {
        #region Private Fields
        private bool _IsCanceled;
		private ScuStatus _Status;
        private string _StatusText;
		private DateTime _StartedAt;
        private MoveType _MoveType;
        private string _FormattedPatientname;
        private DateTime? _ContentDatetime;
        private string _ContentDescription;
        private int? _NumberOfSopInstances;
        private DateTime? _PatientsBirthdate;
        #endregion // Private Fields

        #region Public Helper
        /// <summary>
        /// Takes year, month and day from date and hour, minute and second from time, giving a
        /// Local value with no milliseconds. If only one part exists, it is returned unchanged, so
        /// a time-only value keeps whatever date part it carries. Both null gives null.
        /// </summary>
        private static DateTime? CombineDateAndTime(DateTime? date, DateTime? time)
        {
            if (date.HasValue && time.HasValue)
            {
                return new DateTime(date.Value.Year, date.Value.Month, date.Value.Day, time.Value.Hour, time.Value.Minute, time.Value.Second, DateTimeKind.Local);
            }
            if (date.HasValue)
            {
                return date;
            }
            if (time.HasValue)
            {
                return time;
            }
            return null;
        }
        #endregion // Public Helper
        #region Factory
        /// <summary>
        /// Picks a branch by the item's runtime type. A null item throws ArgumentNullException and
        /// an unknown type throws NotSupportedException. Missing patients and empty descriptions
        /// are shown as "-".
        /// </summary>
        public static MoveJobViewModel Create(string localAe, string remoteAe, string remoteHost, int remotePort, string destinationAe, ItemViewModel itemToMove)
        {
            if(itemToMove == null) {throw new ArgumentNullException("itemToMove");}
            if (itemToMove is StudyItemViewModel) 
            {
                var study = itemToMove as StudyItemViewModel;
                var job = new MoveJobViewModel(localAe, remoteAe, remoteHost, remotePort, destinationAe);
                job.MoveType = MoveType.AllSeriesOfStudy;
                // Only the study UID is added, so the archive is asked for every series of that
                // study.
                job.MoveScu.AddStudyInstanceUid(study.StudyInstanceUid);
                job.FormattedPatientname = study.Patient != null ? PersonNameEx.Format(study.Patient.PatientsName) : "-";
                job.ContentDatetime = CombineDateAndTime(study.StudyDate, study.StudyTime);
                job.ContentDescription = String.IsNullOrEmpty(study.StudyDescription) ? "-" : study.StudyDescription;
                job.NumberOfSopInstances = study.NumberOfStudyRelatedInstances;
                return job;
            } 
            else 
            {
                if (itemToMove is SeriesItemViewModel) 
                {
                    var serie = itemToMove as SeriesItemViewModel;
                    var job = new MoveJobViewModel(localAe, remoteAe, remoteHost, remotePort, destinationAe);
                    job.MoveType = MoveType.AllSopInstancesOfSerie;
                    // A study-root move below study level names the study too.
                    job.MoveScu.AddStudyInstanceUid(serie.Study.StudyInstanceUid);
                    job.MoveScu.AddSeriesInstanceUid(serie.SeriesInstanceUid);
                    // serie.Study must be set, because only Patient is checked for null along this
                    // chain.
                    job.FormattedPatientname = serie.Study.Patient != null ? PersonNameEx.Format(serie.Study.Patient.PatientsName) : "-";
                    job.ContentDatetime = CombineDateAndTime(serie.SeriesDate, serie.SeriesTime);
                    job.ContentDescription = String.IsNullOrEmpty(serie.SeriesDescription) ? "-" : serie.SeriesDescription;
                    job.NumberOfSopInstances = serie.NumberOfSeriesRelatedInstances;
                    return job;
                } 
                else 
                {
                    if (itemToMove is SopInstanceItemViewModel) 
                    {
                        var sopInstance = itemToMove as SopInstanceItemViewModel;
                        var job = new MoveJobViewModel(localAe, remoteAe, remoteHost, remotePort, destinationAe);
                        job.MoveType = MoveType.SingleSopInstance;
                        job.MoveScu.AddStudyInstanceUid(sopInstance.Series.Study.StudyInstanceUid);
                        job.MoveScu.AddSeriesInstanceUid(sopInstance.Series.SeriesInstanceUid);
                        job.MoveScu.AddSopInstanceUid(sopInstance.SopInstanceUid);
                        job.FormattedPatientname = sopInstance.Series.Study.Patient != null ? PersonNameEx.Format(sopInstance.Series.Study.Patient.PatientsName) : "-";
                        // A single image is dated by its acquisition date and time, not by its
                        // study or series date.
                        job.ContentDatetime = CombineDateAndTime(sopInstance.AcquisitionDate, sopInstance.AcquisitionTime);
                        // The instance number stands in for a description, because an image has no
                        // description field here.
                        job.ContentDescription = String.IsNullOrEmpty(sopInstance.InstanceNumber) ? "-" : sopInstance.InstanceNumber;
                        job.NumberOfSopInstances = 1;
                        return job;
                    } 
                    else
                    {
                        throw new NotSupportedException(String.Format("Type of item is not supported. ({0})", itemToMove.GetType()));
                    }
                }
            }
        }
        #endregion // Factories

        #region Private Properties
        /// <summary>
        /// Created once in the constructor and never replaced, so the event handlers and counter
        /// properties always refer to the same operation.
        /// </summary>
        private MoveScuBase MoveScu { get; set; }
        #endregion // Private Properties
        
		#region Constructor
		/// <summary>
		/// Only reachable through Create. remotePort must be 1 to 65535, so 0 or 70000 throws.
		/// remoteHost and destinationAe must be non-empty, while localAe and remoteAe are not
		/// checked.
		/// </summary>
		private MoveJobViewModel(string localAe, string remoteAe, string remoteHost, int remotePort, string destinationAe)
		{
            if (String.IsNullOrEmpty(remoteHost)) { throw new InvalidOperationException("RemoteHost is not assigned."); }
            if (String.IsNullOrEmpty(destinationAe)) { throw new InvalidOperationException("Destination AE is not assigned."); }
            if (remotePort < 1) { throw new ArgumentOutOfRangeException("remotePort", "Remote Port must be in the range 0..65535,"); }
            if (remotePort > 65535) { throw new ArgumentOutOfRangeException("remotePort", "Remote Port must be in the range 0..65535,"); }

            CreatedAt = DateTime.Now;
            DestinationAETitle = destinationAe;
            RemoteAeTitle = remoteAe;

            // Always uses a study-root move. The level of the request (study, series or image)
            // depends only on which UID Create adds.
            MoveScu = new StudyRootMoveScu(localAe, remoteAe, remoteHost, remotePort, destinationAe);
            MoveScu.StatusChanged += MoveScuStatusChanged;
            MoveScu.PropertyChanged += MoveScuPropertyChanged;
		    // StartedAt is only ever set here, so it matches the moment the job was built, not
		    // when Move is called.
		    StartedAt = DateTime.Now;
		    Status = ScuStatus.NotRunning;
		    InternalWrappedObject = MoveScu;
		}
        #endregion // Constructor

        #region Private Methods
        /// <summary>
        /// Passes the SCU's status text through to this view model so bound views update.
        /// </summary>
        private void MoveScuPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "StatusText")
            {
                 StatusText = (sender as StudyRootMoveScu).StatusText;
            }
        }

        /// <summary>
        /// Maps each ScuOperationStatus to the ScuStatus of the same name. A value with no case
        /// here leaves Status as it was.
        /// </summary>
        private void MoveScuStatusChanged(object sender, EventArgs e)
        {
            var diff = sender as StudyRootMoveScu;
            switch (diff.Status)
            {
                case ScuOperationStatus.NotRunning: Status = ScuStatus.NotRunning; break;
                case ScuOperationStatus.Running: Status = ScuStatus.Running; break;
                case ScuOperationStatus.TimeoutExpired: Status = ScuStatus.TimeoutExpired; break;
                case ScuOperationStatus.Canceled: Status = ScuStatus.Canceled; break;
                case ScuOperationStatus.Failed: Status = ScuStatus.Failed; break;
                case ScuOperationStatus.ConnectFailed: Status = ScuStatus.ConnectFailed; break;
                case ScuOperationStatus.AssociationRejected: Status = ScuStatus.AssociationRejected; break;
                case ScuOperationStatus.NetworkError: Status = ScuStatus.NetworkError; break;
                case ScuOperationStatus.UnexpectedMessage: Status = ScuStatus.UnexpectedMessage; break;
            }
        }
        #endregion
        #region Public Methods
        public void Move()
        {
            try
            {
                // Set before the call so that the job shows as running for the whole transfer.
                Status = ScuStatus.Running;
                MoveScu.Move();
                // A MoveScu that has returned and reports NotRunning is taken as success. Any
                // other end state keeps the value that MoveScuStatusChanged already set.
                if (MoveScu.Status == ScuOperationStatus.NotRunning)
                {
                    Status = ScuStatus.SuccessfullyCompleted;
                }
            }
            catch (Exception ex)
            {
                // The exception is never rethrown. If the SCU has already left Running, the status
                // mapped by MoveScuStatusChanged stands and the exception message is dropped.
                if (MoveScu.Status == ScuOperationStatus.Running)
                {
                    // The error occured outside the actuall MoveScu operation. For example during connection
                    // So we set the status as failed
                    Status = ScuStatus.Failed;
                    StatusText =  String.Format("Move failed - {0}", ex.Message);
                }
            }
        }

        /// <summary>
        /// Marks the job as canceled and passes the request to the SCU. The resulting Canceled
        /// status arrives later through MoveScuStatusChanged.
        /// </summary>
        public void Cancel()
        {
            IsCanceled = true;
            MoveScu.Cancel();
        }
        #endregion // Public Methods

        #region Public Properties
        public string RemoteAeTitle { get; private set; }
        public string DestinationAETitle { get; private set; }

        /// <summary>
        /// These counters are read live from the SCU, and this class raises no change notification
        /// for them, so views must refresh them on their own.
        /// </summary>
        public int RemainingSubOperations { get { return MoveScu.RemainingSubOperations; } }
        public int SuccessSubOperations { get { return MoveScu.SuccessSubOperations; } }
        public int TotalSubOperations { get { return MoveScu.TotalSubOperations; } }
        public int WarningSubOperations { get { return MoveScu.WarningSubOperations; } }
        public int FailureSubOperations { get { return MoveScu.FailureSubOperations; } }

		/// <summary>
		/// Like the other setters here, it raises PropertyChanged only when the value actually
		/// changes.
		/// </summary>
		public ScuStatus Status
		{
			get { return _Status; }
			set { if (value != _Status) { _Status = value; OnPropertyChanged("Status"); } }
		}

        public string StatusText
        {
            get { return _StatusText; }
            set { if (value != _StatusText) { _StatusText = value; OnPropertyChanged("StatusText"); } }
        }

        public bool IsCanceled
        {
            get { return _IsCanceled; }
            private set { if (value != _IsCanceled) { _IsCanceled = value; OnPropertyChanged("IsCanceled"); } }
        }

		public DateTime CreatedAt { get; private set; }

        public DateTime StartedAt
        {
            get { return _StartedAt; }
            private set { if (value != _StartedAt) { _StartedAt = value; OnPropertyChanged("StartedAt"); } }
        }

        public MoveType MoveType
        {
            get { return _MoveType; }
            set { if (value != _MoveType) { _MoveType = value; OnPropertyChanged("MoveType"); } }
        }

        public string FormattedPatientname
        {
            get { return _FormattedPatientname; }
            set { if (value != _FormattedPatientname) { _FormattedPatientname = value; OnPropertyChanged("FormattedPatientname"); } }
        }

        public DateTime? PatientsBirthdate
        {
            get { return _PatientsBirthdate; }
            set { if (value != _PatientsBirthdate) { _PatientsBirthdate = value; OnPropertyChanged("PatientsBirthdate"); } }
        }

        public string ContentDescription
        {
            get { return _ContentDescription; }
            set { if (value != _ContentDescription) { _ContentDescription = value; OnPropertyChanged("ContentDescription"); } }
        }

        public DateTime? ContentDatetime
        {
            get { return _ContentDatetime; }
            set { if (value != _ContentDatetime) { _ContentDatetime = value; OnPropertyChanged("ContentDatetime"); } }
        }

        public int? NumberOfSopInstances
        {
            get { return _NumberOfSopInstances; }
            set { if (value != _NumberOfSopInstances) { _NumberOfSopInstances = value; OnPropertyChanged("NumberOfSopInstances"); } }
        }

		#endregion
    }
}
