/*
 * Writes and closes a burn job request for one medium: data path, label file, volume name and
 * target bin, with one copy, a closed disc and blank media required.
 */
namespace Lanbero.RobotDevice.Primera.SDK3_25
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
            if(medium.VerifyDisc) _VerifyDisc.Value = "YES";
            else _VerifyDisc.Value = "NO";
            _RejectIfNotBlank.Value = "YES";
            _BinID.Value = FinalBinID.ToString();
            // This Commit hides the base one, so these lines follow the ClientID and JobID lines
            // the base constructor already wrote.
            Commit();
            // Closing flushes the buffered lines to disk.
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
        /// <summary>
        /// Maps the disc type to the request's disc name; any type other than CD, DVD or BD falls
        /// back to CDR.
        /// </summary>
        private string ResolvePrimeraDiscType(MediumJobDTO medium)
        {
            switch (medium.DiscType)
            {
                case RobotDeviceDiscTypes.CD:
                    return "CDR";

                case RobotDeviceDiscTypes.DVD:
                    return "DVD";

                case RobotDeviceDiscTypes.BD:
                    return "BD";

                default:
                    return "CDR";
            }
        }
    
    }
}
