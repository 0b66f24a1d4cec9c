/*
 * Status file base class in the SDK3_26 namespace that passes its settings to
 * PrimeraStatusFileObject and loads StatusFile from either a backup copy or the live file.
 */
namespace Lanbero.RobotDevice.Primera.SDK3_26
{
    using log4net;
    using Lanbero.Library.IniFiles;

    public class SDK3_26PrimeraStatusFileObject : PrimeraStatusFileObject
    {
        public SDK3_26PrimeraStatusFileObject(string index, string ID, string filename, bool createBackupFile)
            :base(index, ID, filename, createBackupFile)
        {
            
        }
        /// <summary>
        /// With a backup requested, opens the copy made by CreateAndConvertBackupFile; otherwise
        /// opens the live status file.
        /// </summary>
        public override void InitializeFile()
        {
            if (_createsOwnBackupFile)
            {
                SetBackupFilePath();
                CreateAndConvertBackupFile(StatusFilename, StatusBackupFilename);
                StatusFile = new IniFile(_StatusBackupFilename);
            }
            else
            {
                StatusFile = new IniFile(_StatusFilename);
            }
        }
    }
}
