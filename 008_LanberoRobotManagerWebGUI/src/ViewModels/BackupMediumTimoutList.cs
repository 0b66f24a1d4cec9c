/*
 * Fixed timeout choices for backup media, holding the same eight label and seconds pairs as the
 * patient and collection lists, added in ascending order.
 */
using System.Collections.Generic;

namespace Lanbero.RobotManager.WebGUI.ViewModels
{
    public class BackupMediumTimoutList: List<TimeoutItem>
    {
        public BackupMediumTimoutList()
        {
            Add(new TimeoutItem() { Description = "10 Seconds", TimeoutInSeconds = 10 });
            Add(new TimeoutItem() { Description = "20 Seconds", TimeoutInSeconds = 20 });
            Add(new TimeoutItem() { Description = "30 Seconds", TimeoutInSeconds = 30 });
            Add(new TimeoutItem() { Description = "1 Minute", TimeoutInSeconds = 60 });
            Add(new TimeoutItem() { Description = "2 Minutes", TimeoutInSeconds = 120 });
            Add(new TimeoutItem() { Description = "3 Minutes", TimeoutInSeconds = 180 });
            Add(new TimeoutItem() { Description = "5 Minutes", TimeoutInSeconds = 300 });
            // Labels are plain English strings, not localized resources, so each must be kept in
            // step with its seconds value by hand.
            Add(new TimeoutItem() { Description = "10 Minutes", TimeoutInSeconds = 600 });
        }
    }
}
