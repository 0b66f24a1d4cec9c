/*
 * Writes a request to read discs from the given bin back to Path_Where_To, using drive 0, with
 * subfolders created and client notification disabled; the file is closed once written.
 */
namespace Lanbero.RobotDevice.Primera.SDK3_26
{
    public class PrimeraReadAllMediaJobFile : PrimeraJobCommandFile
    {
		public PrimeraReadAllMediaJobFile(string thisSharedFolder, string thisJobID, int PrimeraBinID, string Path_Where_To)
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

        /// <summary>
        /// Appends these fields after ClientID and JobID, in this order.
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
