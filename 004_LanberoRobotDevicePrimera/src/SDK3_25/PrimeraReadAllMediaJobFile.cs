/*
 * Writes and closes a read job request that reads discs from the given bin into Path_Where_To as
 * data, creates subfolders, uses drive 0 and disables client notification.
 */
namespace Lanbero.RobotDevice.Primera.SDK3_25
{
    public class PrimeraReadAllMediaJobFile : PrimeraJobCommandFile
    {        

        public PrimeraReadAllMediaJobFile(string thisSharedFolder, string thisJobID, int PrimeraBinID, string Path_Where_To)
            : base(thisSharedFolder, thisJobID)
        {
            _Importance.Value= "2";
            _Copies.Value = "2";          
            _NotifyClient.Value = "Disabled";
            _ReadDataFormat.Value = "ReadData";
            _ReadDataTo.Value = Path_Where_To;
            _CreateSubFolders.Value = "YES";            
            _BinID.Value = PrimeraBinID.ToString();
            _DriveID.Value = "0";            
            Commit();
            JobFile.Close();
        }

        /// <summary>
        /// Hides the base Commit and writes these lines after ClientID and JobID, in this order,
        /// skipping null values.
        /// </summary>
        protected void Commit()
        {          
            WriteField(_NotifyClient);            
            WriteField(_ReadDataFormat);            
            WriteField(_ReadDataTo);
            WriteField(_CreateSubFolders);            
            WriteField(_BinID);
            WriteField(_DriveID);
        }
       
    }
}
