/*
 * Builds a fixed list of three priority entries, each pairing display text with an integer, once
 * when the type is first used. It exposes that list and its first and last entries through static
 * properties that only the static constructor assigns.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Lanbero.RobotManager.WebGUI.DataServiceProxy
{
    public class PriorityItem
    {
        //http://stackoverflow.com/questions/1219696/how-to-add-description-property-to-enum-values
        public string Description { get; set; }
        public int Value { get; set; }
    }

    /// <summary>
    /// Contains priority values.
    /// </summary>
    /// <remarks>
    /// These need to match up with values in the database.
    /// </remarks>
    public static class Priorities
    {
        static Priorities()
        {
            Items = new List<PriorityItem>()
            {
                new PriorityItem()
                {
                    Description = "Low",
                    Value = 1
                },
                new PriorityItem()
                {
                    Description = "Medium",
                    Value = 2
                },
                new PriorityItem()
                {
                    Description = "High",
                    Value = 3
                }
            };

            // Lowest and Highest are taken by position, so the list must stay in ascending Value
            // order (1, 2, 3), and index 2 must be updated if entries are added.
            Lowest = Items[0];
            Highest = Items[2];
        }

        public static List<PriorityItem> Items { get; private set; }
        public static PriorityItem Lowest { get; private set; }
        public static PriorityItem Highest { get; private set; }
    }
}
