/*
 * Sets StatusFile to a new IniFile each time InitializeFile runs. Objects that make their own
 * backup first create a converted copy of the live status file and read that copy; other objects
 * read the live file directly.
 */
using Lanbero.Library.IniFiles;
using System;

namespace Lanbero.RobotDevice.Primera.SDK3_25
{
    public class SDK3_25PrimeraStatusFileObject : PrimeraStatusFileObject
    {
        public SDK3_25PrimeraStatusFileObject(String index, String ID, String filename, bool createBackupFile)
            : base(index, ID, filename, createBackupFile)
        {
        }
        public override void InitializeFile()
        {
            if (this._createsOwnBackupFile == true)
            {
                SetBackupFilePath();
                CreateAndConvertBackupFile(StatusFilename, StatusBackupFilename);
                this.StatusFile = new IniFile(this._StatusBackupFilename);
            }
            else
            {
                this.StatusFile = new IniFile(this._StatusFilename);
            }

        }
    }
}
