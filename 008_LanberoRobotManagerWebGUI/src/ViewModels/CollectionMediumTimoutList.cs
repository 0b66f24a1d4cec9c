/*
 * Fixed timeout choices for collection media, filled by the constructor with eight entries running
 * from 10 to 600 seconds, the same values the other two lists use.
 */
using System.Collections.Generic;

namespace Lanbero.RobotManager.WebGUI.ViewModels
{
    public class CollectionMediumTimoutList: List<TimeoutItem>
    {
        public CollectionMediumTimoutList()
        {
            // Index 0 is the shortest timeout; the order of the Add calls is the order the choices
            // appear to anything that enumerates the list.
            Add(new TimeoutItem() { Description = "10 Seconds", TimeoutInSeconds = 10 });
            Add(new TimeoutItem() { Description = "20 Seconds", TimeoutInSeconds = 20 });
            Add(new TimeoutItem() { Description = "30 Seconds", TimeoutInSeconds = 30 });
            Add(new TimeoutItem() { Description = "1 Minute", TimeoutInSeconds = 60 });
            Add(new TimeoutItem() { Description = "2 Minutes", TimeoutInSeconds = 120 });
            Add(new TimeoutItem() { Description = "3 Minutes", TimeoutInSeconds = 180 });
            Add(new TimeoutItem() { Description = "5 Minutes", TimeoutInSeconds = 300 });
            Add(new TimeoutItem() { Description = "10 Minutes", TimeoutInSeconds = 600 });
        }
    }
}
