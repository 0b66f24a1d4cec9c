/*
 * Exposes a patient's name, patient ID and a birth date that may be null.
 */
using System;

namespace Lanbero.RobotManager.ActiveMediaCreator.Dicom
{
    public interface IPatientIdentifier
    {
        string PatientsName { get; }
        string PatientId { get; }
        DateTime? PatientsBirthDate { get; }
    }
}
