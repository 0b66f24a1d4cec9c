namespace Lanbero.RobotDevice
{
    public class MediumJobDTO
    {
        /// <summary>
        /// Typ des Datenträgersd, der Rohling sowohl als auch der bedruckte Datenträger
        /// </summary>
        public RobotDeviceDiscTypes DiscType = RobotDeviceDiscTypes.CD;
        /// <summary>
        /// VolumeID, Label name of medium(CD-RW)
        /// </summary>
        public string VolumeId;
        /// <summary>
        /// Pfad zu den zu brennenden Datenträger
        /// </summary>
        public string DataPath;
        /// <summary>
        /// Dateiname des zu brennenden, zu lasernden Labels
        /// </summary>
        public string LabelFilePath;
        public int Bin_Where_From;
        public int Bin_Where_To;
        public int BinCount;
        public bool VerifyDisc;
    }
}
