/*
 * Writes a complete burn job for one medium and closes it. JobID and VolumeName both come from
 * VolumeId. The data path, label file, verify choice and target bin come from the caller, while
 * copies, disc closing, file deletion and the blank check are fixed values.
 */
namespace Lanbero.RobotDevice.Primera
{
    public class PrimeraMediumJobFile : PrimeraJobCommandFile
    {
        #region Constructor
        /// <summary>
        /// Initialize a Plate Print or Quality Check .JRQ file
        /// </summary>
        public PrimeraMediumJobFile(string thisSharedFolder, 
                                    MediumJobDTO medium, 
                                    int FinalBinID)
            : base(thisSharedFolder, medium.VolumeId)
        {
            _Data.Value = medium.DataPath;
            _PrintLabel.Value = medium.LabelFilePath;
            _VolumeName.Value = medium.VolumeId;
            _Copies.Value = "1";
            _CloseDisc.Value = "Yes";
            _DeleteFiles.Value = "NO";
            if (medium.VerifyDisc == true)
            {
                _VerifyDisc.Value = "YES";
            }
            else
            {
                _VerifyDisc.Value = "NO";
            }
            _RejectIfNotBlank.Value = "YES";
            _BinID.Value = FinalBinID.ToString();

            // Calls this class's Commit, so these fields follow the base header of ClientID and
            // JobID.
            Commit();
            JobFile.Close();
        }
        #endregion

        #region Public functions
        public new void Commit()
        {
            // SimulationMode 1 adds TESTRECORD=YES and omits PrintLabel; only 0 writes the label,
            // so a value such as 2 gets neither the test line nor the label.
            if (Properties.PrimeraSettings.Default.SimulationMode == 1)
            {
                JobFile.WriteLine("TESTRECORD=YES");
            }
            WriteField(_Data);
            if (Properties.PrimeraSettings.Default.SimulationMode == 0)
            {
                WriteField(_PrintLabel);
            }
            WriteField(_DeleteFiles);
            WriteField(_CloseDisc);
            WriteField(_Copies);
            WriteField(_VolumeName);
            WriteField(_VerifyDisc);
            WriteField(_RejectIfNotBlank);
            WriteField(_BinID);
        }
        #endregion

        #region Private functions
        /// <summary>
        /// Maps CD, DVD and BD; every other disc type falls back to CDR.
        /// </summary>
        private string ResolvePrimeraDiscType(MediumJobDTO medium)
        {
            // one of { "CDR, DVD, BD, LWBD" }
            switch (medium.DiscType)
            {
                case (RobotDeviceDiscTypes.CD):
                    {
                        return "CDR";
                    }

                case (RobotDeviceDiscTypes.DVD):
                    {
                        return "DVD";
                    }

                case (RobotDeviceDiscTypes.BD):
                    {
                        return "BD";
                    }

                default:
                    {
                        return "CDR";
                    }
            }
        }
        #endregion
    }
}
