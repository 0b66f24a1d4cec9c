/*
 * Declares the operations shared by status-file objects: loading and refreshing the file, finding
 * a job by name or ID, reading the error number and bin counts, and sending bin and kiosk
 * requests.
 */
using Lanbero.RobotDevice.Primera;

namespace Lanbero.RobotDevice.Primera
{
    public interface IPrimeraStatusFileObject
    {
        void Refresh();

        PrimeraJobInfo GetJobByName(string JobName);
        PrimeraJobInfo GetActiveJobByID(string JobID);
        PrimeraJobInfo GetCompletedJobByID(string JobID);

        void InitializeFile();



        int GetActualSystemErrorNumber();


        int GetDiscsInLeftBin();
        int GetDiscsInRightBin();


    	void CheckBins(string hotFolderPath);
    	void SetKioskMode(string hotFolderPath);
    	void ClearKioskMode(string hotFolderPath);
    }
}
