/*
 * Writes the burn-and-print request for one medium: its VolumeId serves as job id, file name and
 * volume name, and the data path and label file come from the medium. One copy is burned, the disc
 * is closed, source files are kept and a non-blank disc is rejected.
 */
namespace Lanbero.RobotDevice.Primera.SDK3_26
{
    public class PrimeraMediumJobFile : PrimeraJobCommandFile
    {
        public PrimeraMediumJobFile(string thisSharedFolder, MediumJobDTO medium, int FinalBinID)
			: base(thisSharedFolder, medium.VolumeId)
        {
            _Data.Value = medium.DataPath;
            _PrintLabel.Value = medium.LabelFilePath;
            _VolumeName.Value = medium.VolumeId;
            _Copies.Value = "1";
            _CloseDisc.Value = "Yes";
            _DeleteFiles.Value = "NO";

            // VerifyDisc follows the medium's flag and is written as YES or NO.
            if (medium.VerifyDisc)
            {
                _VerifyDisc.Value = "YES";
            }
            else
            {
                _VerifyDisc.Value = "NO";
            }


             
            _RejectIfNotBlank.Value = "YES";
            

            _BinID.Value = FinalBinID.ToString();
            // Appends this class's fields after the ClientID and JobID lines; the file is closed
            // right after, so no later writes are possible.
            Commit();
            JobFile.Close();
        }

		public void Commit()
		{
            WriteField(_Data);
            WriteField(_PrintLabel);
            WriteField(_DeleteFiles);
            WriteField(_CloseDisc);
            WriteField(_Copies);
            WriteField(_VolumeName);
            WriteField(_VerifyDisc);
            WriteField(_RejectIfNotBlank);
            WriteField(_BinID);
		}

        private string ResolvePrimeraDiscType(MediumJobDTO medium)
        {
            switch (medium.DiscType)
            {
                case RobotDeviceDiscTypes.CDR: 
                    return "CDR";
                case RobotDeviceDiscTypes.DVD:
                    return "DVD";
                case RobotDeviceDiscTypes.BDR:
                    return "BD";
                default:
                    return "CDR";
            }
        }

    }
}
