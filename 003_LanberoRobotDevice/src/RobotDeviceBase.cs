/*
 * Abstract base for robot devices that implements IRobotDevice. The job, status, polling and
 * connection members are left abstract, and the shared data properties are supplied here.
 * JobInfoList starts as an empty list and, like the brand, label and model properties, can be
 * replaced only by subclasses.
 */
namespace Lanbero.RobotDevice
{
    using System.Collections.Generic;

    public abstract class RobotDeviceBase : IRobotDevice
    {
        protected RobotDeviceBase()
        {
        }

        public abstract MediumJobInfoBase CommitMediumJob(MediumJobDTO medium);
        public abstract void AbortMediumJob(MediumJobDTO medium);
        public abstract MediumJobInfoBase CommitReadAllMedia(string JobName, int Bin_Where_From, int Bin_Where_To, int BinCount, string Path_Where_To);
        public abstract RobotDeviceSystemStatusBase GetSystemStatus();
        public abstract void Refresh();
        public abstract bool CanGetNewJob();

        /// <summary>
        /// The list is created at its declaration, so JobInfoList is not null before a subclass
        /// assigns it.
        /// </summary>
        private List<MediumJobInfoBase> _JobInfoList = new List<MediumJobInfoBase>();
        public List<MediumJobInfoBase> JobInfoList
        {
            get { return _JobInfoList; }
            protected set { _JobInfoList = value; }
        }
        public string BrandType { get; protected set; }
        public int LabelResolution { get; protected set; }
        public int LabelDpi { get; protected set; }
        public string LabelFileExtension { get; protected set; }
        public string LabelImageType { get; protected set; }
        /// <summary>
        /// Models has no initialiser and stays null until a subclass sets it.
        /// </summary>
        public List<RobotModelDescription> Models { get; protected set; }

        public abstract void StartPollingStatus();
        public abstract void StopPollingStatus();
        public abstract bool NeedsHotfolder { get; }
        public abstract void SetHotfolder(string newHotFolder);
        public abstract bool NeedsHost { get; }
        public abstract void SetHost(string host);
        public abstract void SetPortOnHost(string port);
    }
}
