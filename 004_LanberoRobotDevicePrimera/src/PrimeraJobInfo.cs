/*
 * Public mutable fields hold one job's state codes and drive; the constructor runs the base
 * constructor, then stamps both times in local time.
 */
using System;

namespace Lanbero.RobotDevice.Primera
{
    public class PrimeraJobInfo : MediumJobInfoBase
    {
        public string CurrentStatus;
        public Int32 JobState;
        public PrimeraJobFileEnding PrimeraJobFileEnding;
        public Int32 LoadDiscState;

        public Int32 LoadDiscDrive;

        public String TimeCompleted;

        public String TimeStarted;

        public PrimeraJobInfo() : base()
        {
            CreatedAt = DateTime.Now;

            // A second DateTime.Now read, so this can trail CreatedAt by a few ticks.
            LastUpdatedAt = DateTime.Now;
        }
    }
}
