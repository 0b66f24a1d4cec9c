/*
 * The study query's filter values as the query view edits them and MultiSourceFindScu reads them:
 * patient name, patient ID, accession number, modalities, referring physician and a study date
 * range whose ends may each be left open (null).
 */
using System;
using MVVMFramework;

namespace Lanbero.RobotManager.ActiveMediaCreator.Dicom
{
    public class QueryParameters : NotifyingObject
    {
        public QueryParameters()
        {
            StudyDate = new DateRange();
        }

        public string PatientsName { get; set; }
        public string PatientId { get; set; }
        public string AccessionNumber { get; set; }
        public string ModalitiesInStudy { get; set; }
        public string ReferringPhysiciansName { get; set; }
        public DateRange StudyDate { get; private set; }
    }

    public class DateRange : NotifyingObject
    {
        public DateTime? Start { get; set; }
        public DateTime? End { get; set; }
    }
}
