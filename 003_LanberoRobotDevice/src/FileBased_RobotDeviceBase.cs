/*
 * Abstract robot device base for devices that work through files. It keeps a hot-folder path and a
 * status-file location for subclasses, and the constructor stores both and builds the full status
 * file path.
 */
namespace Lanbero.RobotDevice
{
    using System.IO;

    public abstract class FileBased_RobotDeviceBase : RobotDeviceBase
    {
        protected string HotFolderPath;
        protected string StatusFilePath;
        protected string StatusFilename;
        protected int RefreshTimer_Interval = 2500;

        public FileBased_RobotDeviceBase(string thisHotFolder, string thisStatusFilePath, string thisStatusFilename)
        {
            HotFolderPath = thisHotFolder;
            StatusFilePath = thisStatusFilePath;
            // StatusFilename ends up as the full path joined from StatusFilePath and the given
            // name, not the bare name.
            StatusFilename = Path.Combine(StatusFilePath, thisStatusFilename);
        }
    }
}
