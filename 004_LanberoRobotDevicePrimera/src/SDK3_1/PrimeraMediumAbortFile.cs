/*
 * Job file for a medium, named by its VolumeId, holding only the base ClientID and JobID lines.
 */
namespace Lanbero.RobotDevice.Primera.SDK3_1
{
    public class PrimeraMediumAbortFile : PrimeraJobCommandFile
    {
        public PrimeraMediumAbortFile(string Hotfolder, MediumJobDTO medium)
            : base(Hotfolder, medium.VolumeId)
        { 
        }
    }
}
