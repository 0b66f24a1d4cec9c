namespace Lanbero.RobotDevice.Primera
{
    /// <summary>
    /// Lists the job file endings, numbered from one, so no ending has the value zero.
    /// </summary>
    public enum PrimeraJobFileEnding
    {
        JRQ = 1,
        QRJ = 2,
        INP = 3,
        DON = 4,
        ERR = 5,
    }
}
