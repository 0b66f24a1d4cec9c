/*
 * Writes a read job for discs from one bin into a target folder: the constructor fills the fields,
 * writes them after the base header and closes the file.
 */
namespace Lanbero.RobotDevice.Primera
{
    /// <summary>
    /// A special class for producing a Read Everything Job file
    /// </summary>
    public class PrimeraReadAllMediaJobFile: PrimeraJobCommandFile
    {
        #region Constructors
        public PrimeraReadAllMediaJobFile(string thisSharedFolder,
                                             string thisJobID, 
                                             int PrimeraBinID, 
                                             string Path_Where_To)
            : base(thisSharedFolder, thisJobID)
        {
            _Importance.Value = "2";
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

        #endregion

        #region Protected functions
        /// <summary>
        /// Hides the base Commit, so the constructor's call binds here and writes these six fields
        /// in this order, with DriveID 0 and CreateSubFolders YES.
        /// </summary>
        protected new void Commit()
        {
            WriteField(_NotifyClient);
            WriteField(_ReadDataFormat);
            WriteField(_ReadDataTo);
            WriteField(_CreateSubFolders);
            WriteField(_BinID);
            WriteField(_DriveID);
        }
        #endregion
    }
}
