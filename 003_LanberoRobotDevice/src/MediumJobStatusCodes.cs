using System;
using Lanbero.Library;

namespace Lanbero.RobotDevice
{
    public enum MediumJobStatusCodes
    {
        /// <summary>
        /// Default-Value; will never be seen in job-table.
        /// </summary>
        [EnumDescription("None.")]
        None = 0,

        /// <summary>
        /// Status of 'Job Applied'.
        /// </summary>
        [EnumDescription("Job request was sent.")]
        Requested = 10,

        /// <summary>
        /// Status of 'Job recognized'.
        /// </summary>
        [EnumDescription("Job request was read by robot control.")]
        Was_Read = 20,

        /// <summary>
        /// Status of 'Job in Progress'.
        /// </summary>
        [EnumDescription("Job is in progress.")]
        In_Progress = 30,

        /// <summary>
        /// Status of 'Loading Disc'.
        /// </summary>
        [EnumDescription("Loading disc")]
        Loading_Disc = 40,

        /// <summary>
        /// Status of 'Burning'.
        /// </summary>
        [EnumDescription("Recording disc")]
        Recording = 50,

        /// <summary>
        /// Status of 'Burnt'.
        /// </summary>
        [EnumDescription("Disc has been recorded.")]
        Recorded = 60,

        /// <summary>
        /// Status of 'Verification started'.
        /// </summary>
        [EnumDescription("Verifying disc")]
        Verifying = 70,

        /// <summary>
        /// Status of 'Verification happened'.
        /// </summary>
        [EnumDescription("Disc has been verified.")]
        Verified = 80,

        /// <summary>
        /// Status of 'Print started'.
        /// </summary>
        [EnumDescription("Printing the disc-label")]
        Printing = 90,

        /// <summary>
        /// Status of 'Discprint happened'.
        /// </summary>
        [EnumDescription("Label was printed.")]
        Printed = 100,

        /// <summary>
        /// Status of 'Job done'.
        /// </summary>
        [EnumDescription("Job was successfully done.")]
        Done = 110,

        /// <summary>
        /// Status of 'Diskitem ejected'.
        /// </summary>
        [EnumDescription("Disc ejected")]
        Disc_Ejected = 120,

        /// <summary>
        /// Not really used in PP-Package.
        /// </summary>
        [EnumDescription("Waiting for roboter")]
        Waiting_For_Roboter = 130,

        /// <summary>
        /// Status of 'Unloading Disc'.
        /// </summary>
        [EnumDescription("Unloading disc")]
        Unloading = 140,

        /// <summary>
        /// Status of 'Pause Job'.
        /// </summary>
        [EnumDescription("Job is paused")]
        Paused = 150,

        /// <summary>
        /// Problem has occurred and there is no further work to do. 
        /// </summary>
        [EnumDescription("Error")]
        Error = 175,

        /// <summary>
        /// Sthg. gone wrong, but we might be able to go on with work. 
        /// For instance: Waste-ink absorber cleared up, and that's it; we can go on from there with burning next disc now.
        /// </summary>
        [EnumDescription("Failed")]
        Failed = 185,

        // The same states under the names that the Primera device and the server use.
        UNDEFINED = None,
        WAITING_IN_QUEUE = Requested,
        JOB_COMMITTED_TO_PRIMERA_PLUGIN = Was_Read,
        WAITING_FOR_BINCHECK = In_Progress,
        WAITINGFOR_COPYRECORDER = Waiting_For_Roboter,
        LOADING = Loading_Disc,
        WRITING_ON_RECORDER = Recording,
        VERIFYING_ON_RECORDER = Verifying,
        PRINTING_ON_TRAY = Printing,
        UNLOADING = Unloading,
        COMPLETED = Done,
        Success = Done,
        ERROR = Error,
        BurnJobFailed = Error,
        CreateMediumFailed = Failed
    }
}
