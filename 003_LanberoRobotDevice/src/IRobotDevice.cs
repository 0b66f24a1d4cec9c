/*
 * Contract every robot device implements: committing, aborting and read-all disc jobs, system
 * status, status polling, and label format details and model descriptions. Alongside the setter
 * for a hot folder and the setters for host and port sit the NeedsHotfolder and NeedsHost flags.
 */
namespace Lanbero.RobotDevice
{
    using System.Collections.Generic;

    public interface IRobotDevice
    {
        List<RobotModelDescription> Models { get; }
        void AbortMediumJob(MediumJobDTO medium);
        bool CanGetNewJob();
        MediumJobInfoBase CommitMediumJob(MediumJobDTO medium);
        /// <summary>
        /// Bin numbers are plain ints here rather than BinNames values, and the target path is a
        /// string.
        /// </summary>
        MediumJobInfoBase CommitReadAllMedia(string JobName, int Bin_Where_From, int Bin_Where_To, int BinCount, string Path_Where_To);
        RobotDeviceSystemStatusBase GetSystemStatus();
        List<MediumJobInfoBase> JobInfoList { get; }
        void Refresh();
        void StartPollingStatus();
        void StopPollingStatus();

        /// <summary>
        /// Markenbezeichnung des Druckers
        /// </summary>
        string BrandType { get; }

        /// Vormals SetEMMA4Verzeichnis
        bool NeedsHotfolder { get; }
        void SetHotfolder(string newHotFolder);

        /// Vormals SetEMMAEigenschaften
        bool NeedsHost { get; }
        void SetHost(string host);
        /// <summary>
        /// The port is taken as a string, not a number.
        /// </summary>
        void SetPortOnHost(string port);

        int LabelResolution { get; }
        int LabelDpi { get; }
        string LabelFileExtension { get; }
        string LabelImageType { get; }
    }
}
