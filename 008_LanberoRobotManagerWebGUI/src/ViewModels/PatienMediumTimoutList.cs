/*
 * Fixed timeout choices for patient media, built in the constructor in ascending order from 10
 * seconds to 10 minutes. Each entry pairs a display label with its value in seconds.
 */
using System.Collections.Generic;

namespace Lanbero.RobotManager.WebGUI.ViewModels
{
    public class PatienMediumTimoutList: List<TimeoutItem>
    {
        public PatienMediumTimoutList()
        {
            Add(new TimeoutItem() { Description = "10 Seconds", TimeoutInSeconds = 10 });
            Add(new TimeoutItem() { Description = "20 Seconds", TimeoutInSeconds = 20 });
            Add(new TimeoutItem() { Description = "30 Seconds", TimeoutInSeconds = 30 });
            // Minute entries are stored as seconds, e.g. "3 Minutes" is 3 × 60 = 180, so any new
            // entry must convert the same way.
            Add(new TimeoutItem() { Description = "1 Minute", TimeoutInSeconds = 60 });
            Add(new TimeoutItem() { Description = "2 Minutes", TimeoutInSeconds = 120 });
            Add(new TimeoutItem() { Description = "3 Minutes", TimeoutInSeconds = 180 });
            Add(new TimeoutItem() { Description = "5 Minutes", TimeoutInSeconds = 300 });
            Add(new TimeoutItem() { Description = "10 Minutes", TimeoutInSeconds = 600 });
        }
    }
}
