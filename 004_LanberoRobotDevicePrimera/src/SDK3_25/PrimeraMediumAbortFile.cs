/*
 * Writes a job request file named by the medium's VolumeId that holds only the ClientID and JobID
 * lines.
 */
namespace Lanbero.RobotDevice.Primera.SDK3_25
{
    public class PrimeraMediumAbortFile: PrimeraJobCommandFile
    {
        public PrimeraMediumAbortFile(string Hotfolder, MediumJobDTO medium) : 
            base(Hotfolder, medium.VolumeId)
        {
        }
    }
}
