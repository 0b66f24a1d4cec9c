using System;
using ClearCanvas.Dicom;
using System.Globalization;

namespace Lanbero.RobotManager.ActiveMediaCreator.Dicom
{
    /// <summary>
    /// Choose equal comparison algoritm by assigning your own delegates to the AreSameX static objects.
    /// Class for easy comparison of IPatientIdentifier,  IStudyIdentifier, ISeriesIdentifier and ISopInstanceIdentifier objects
    /// </summary>
    public static class DicomComparer
    {
        public static Func<IPatientIdentifier, IPatientIdentifier, bool> AreSamePatients;
        public static Func<IStudyIdentifier, IStudyIdentifier, bool> AreSameStudies;
        public static Func<ISeriesIdentifier, ISeriesIdentifier, bool> AreSameSeries;
        public static Func<ISopInstanceIdentifier, ISopInstanceIdentifier, bool> AreSameSopInstances;

        static DicomComparer()
        {// set default comparison
            AreSamePatients = ComparePatientsById;
            AreSameStudies = CompareStudiesByInstanceUid;
            AreSameSeries = CompareSeriesByInstanceUid;
            AreSameSopInstances = CompareSopsByInstanceUid;
        }

        /// <summary>
        /// ASCII, ignore case, ignore leading/trailing white spaces
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool ComparePatientsByName(IPatientIdentifier a, IPatientIdentifier b)
        {
            if (a == null && b == null) return true;
            if (a == null || b == null) return false;

            return String.Compare(a.PatientsName.Trim(), b.PatientsName.Trim(), true, CultureInfo.InvariantCulture) == 0;
        }

        /// <summary>
        /// ASCII, ignore case, ignore leading/trailing white spaces
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool ComparePatientsById(IPatientIdentifier a, IPatientIdentifier b)
        {
            if (a == null && b == null) return true;
            if (a == null || b == null) return false;

            return String.Compare(a.PatientId.Trim(), b.PatientId.Trim(), true, CultureInfo.InvariantCulture) == 0;
        }

        /// <summary>
        /// ASCII, ignore case, ignore leading/trailing white spaces
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool ComparePatientByNameAndId(IPatientIdentifier a, IPatientIdentifier b)
        {
            if (a == null && b == null) return true;
            if (a == null || b == null) return false;

            bool isSameName = String.Compare(a.PatientsName.Trim(), b.PatientsName.Trim(), true, CultureInfo.InvariantCulture) == 0;
            bool isSameId = String.Compare(a.PatientId.Trim(), b.PatientId.Trim(), true, CultureInfo.InvariantCulture) == 0;

            if (isSameId)
                return isSameName;
            else
                return false;
        }

        /// <summary>
        /// ASCII, ignore case, ignore leading/trailing white spaces
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool CompareStudiesByInstanceUid(IStudyIdentifier a, IStudyIdentifier b)
        {
            if (a == null && b == null) return true;
            if (a == null || b == null) return false;

            return String.Compare(a.StudyInstanceUid.Trim(), b.StudyInstanceUid.Trim(), true, CultureInfo.InvariantCulture) == 0;
        }

        /// <summary>
        /// ASCII, ignore case, ignore leading/trailing white spaces
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool CompareSeriesByInstanceUid(ISeriesIdentifier a, ISeriesIdentifier b)
        {
            if (a == null && b == null) return true;
            if (a == null || b == null) return false;

            return String.Compare(a.SeriesInstanceUid.Trim(), b.SeriesInstanceUid.Trim(), true, CultureInfo.InvariantCulture) == 0;
        }

        /// <summary>
        /// ASCII, ignore case, ignore leading/trailing white spaces
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool CompareSopsByInstanceUid(ISopInstanceIdentifier a, ISopInstanceIdentifier b)
        {
            if (a == null && b == null) return true;
            if (a == null || b == null) return false;

            return String.Compare(a.SopInstanceUid.Trim(), b.SopInstanceUid.Trim(), true, CultureInfo.InvariantCulture) == 0;
        }
    }
}
