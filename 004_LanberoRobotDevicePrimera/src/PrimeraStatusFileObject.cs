/*
 * Wraps one device status file that is read through IniFile. The constructor records the file
 * name, its folder, the index and ID, a number taken from the index, and the file's last write
 * time. InitializeFile must be called next, because StatusFile stays null until then. With backups
 * on, it builds a .bak name beside the status file, copies the file onto it and opens the copy, so
 * later reads go through the copy and not the live file.
 */
using System;
using System.Text;
using System.IO;

using Lanbero.Library.IniFiles;

using log4net;

namespace Lanbero.RobotDevice.Primera
{
    public class PrimeraStatusFileObject
    {
        #region fields for setup
        // Declarations
        protected string _StatusFilename;
        protected string _StatusBackupFilename;
        protected string _StatusFilePath;
        protected string _ID;
        protected string _Index;
        protected int _IDNumber;
        protected DateTime _FileChangedAt;
        protected bool _createsOwnBackupFile;

        protected IniFile StatusFile;

        #endregion

        #region Constructors
        /// <summary>
        /// Initialize the Tray status monitor object
        /// </summary>
        /// <param name="filename"></param>
        public PrimeraStatusFileObject(string index, string ID, string filename, bool createBackupFile)
        {
            // Only index and filename are checked; a null or empty ID is stored as given.
            if (String.IsNullOrEmpty(index))
            {
                throw new ArgumentNullException("index");
            }

            if (String.IsNullOrEmpty(filename))
            {
                throw new ArgumentNullException("filename");
            }

            _Index = index;
            _ID = ID;
            _StatusFilename = filename;
            // Both StatusFilePath and the backup name derive from this; for a bare file name with
            // no folder it is an empty string.
            _StatusFilePath = Path.GetDirectoryName(filename);

            _createsOwnBackupFile = createBackupFile;

            // IDNumber keeps the last run of digits found in index as a whole number: "Tray12"
            // sets 1, then 12, and ends at 12, while an index without digits leaves -1.
            _IDNumber = -1;
            int n;
            for (int i = 0; i < index.Length; i++)
            {
                if (int.TryParse(index.Substring(i, 1), out n))
                {
                    _IDNumber = (i > 0 && index[i - 1] >= '0' && index[i - 1] <= '9') ? _IDNumber * 10 + n : n;
                }
            }

            // Read once here and never refreshed, so StatusFileLastChange reports the time at
            // construction; for a missing file GetLastWriteTime returns a fixed placeholder time
            // instead of throwing.
            _FileChangedAt = File.GetLastWriteTime(_StatusFilename);
            return;
        }
        #endregion

        public virtual void InitializeFile()
        {
            if (_createsOwnBackupFile)
            {
                // SetBackupFilePath must run first, because CreateBackupFile skips the copy while
                // the backup name is still null.
                SetBackupFilePath();
                CreateBackupFile();
                // An IOException during the copy reaches the caller; only when the status file is
                // missing may this open a missing or older backup.
                StatusFile = new IniFile(_StatusBackupFilename);
            }
            else
            {
                StatusFile = new IniFile(_StatusFilename);
            }
        }

        #region Properties
        /// <summary>
        /// A string which represents the Index of this device in the Status Monitor -- this should correspond to the position in the LoadList
        /// </summary>
        public string Index { get { return _Index; } }

        /// <summary>
        /// A string representation of the ID of this device in the Status Monitor
        /// </summary>
        public string ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }

        /// <summary>
        /// The filename of the status monitor file
        /// </summary>
        public string StatusFilename { get { return _StatusFilename; } }

        public string StatusBackupFilename { get { return _StatusBackupFilename; } }

        /// <summary>
        /// The path to the status monitor file containing the Tray status information
        /// </summary>
        public string StatusFilePath { get { return _StatusFilePath; } }

        /// <summary>
        /// An integer representation of the index, which should be unique
        /// </summary>
        public int IDNumber
        {
            get { return _IDNumber; }
        }

        public DateTime StatusFileLastChange { get { return _FileChangedAt; } }
        #endregion

        protected void SetBackupFilePath()
        {
            // Example: "C:\Robot\Status.ini" gives "C:\Robot\Status.bak"; when the folder is null
            // the backup name stays null and no copy is made.
            if (StatusFilePath != null)
            {
                _StatusBackupFilename = Path.Combine(StatusFilePath, Path.GetFileNameWithoutExtension(StatusFilename));
                _StatusBackupFilename += ".bak";
            }
        }

        protected void CreateBackupFile()
        {
            // StatusFilename already includes its folder, so original is the status file itself.
            string original = StatusFilename;
            if (File.Exists(original) && (StatusBackupFilename != null))
            {
                // Overwrites any earlier backup; an IOException such as a sharing conflict
                // reaches the caller, as other exceptions do.
                File.Copy(original, StatusBackupFilename, true);
            }
        }

        protected void DeleteBackupFile()
        {
            // File.Exists returns false for a null path, so nothing happens when no backup name
            // was ever built.
            if (File.Exists(StatusBackupFilename))
            {
                File.Delete(StatusBackupFilename);
            }
        }

        protected void CreateAndConvertBackupFile(string originalFilename, string backupFilename)
        {
            if (File.Exists(originalFilename) && (backupFilename != null))
            {
                try
                {
                    Encoding ascii = Encoding.ASCII;
                    Encoding unicode = Encoding.Unicode;

                    byte[] originalBytes;
                    byte[] unicodeBytes;

                    // The read detects encoding from a byte order mark. Each line is then
                    // converted to ASCII, where any non-ASCII character becomes '?', so "Tür"
                    // becomes "T?r"; unicodeBytes holds the resulting ASCII bytes.
                    string[] originalStringList = File.ReadAllLines(originalFilename);
                    string[] modifiedStringList = new string[originalStringList.Length];

                    for (int i = 0; i < originalStringList.Length; i++)
                    {
                        originalBytes = unicode.GetBytes(originalStringList[i]);
                        unicodeBytes = Encoding.Convert(unicode, ascii, originalBytes);
                        char[] asciiChars = new char[ascii.GetCharCount(unicodeBytes, 0, unicodeBytes.Length)];
                        ascii.GetChars(unicodeBytes, 0, unicodeBytes.Length, asciiChars, 0);
                        string resultString = new string(asciiChars);
                        modifiedStringList[i] = resultString;
                    }

                    // Replaces backupFilename with the converted lines; an IOException while
                    // reading or writing is ignored.
                    File.WriteAllLines(backupFilename, modifiedStringList);
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
