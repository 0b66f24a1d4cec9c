/*
 * Writes a request file holding only ClientID and JobID, using the medium's VolumeId as the job
 * id, then closes it.
 */
namespace Lanbero.RobotDevice.Primera.SDK3_26
{
    public class PrimeraMediumAbortFile : PrimeraJobCommandFile
    {
        //cancel current job
        public PrimeraMediumAbortFile(string Hotfolder, MediumJobDTO medium)
            :base(Hotfolder, medium.VolumeId)
        {
            JobFile.Close();
        }
    }
}
