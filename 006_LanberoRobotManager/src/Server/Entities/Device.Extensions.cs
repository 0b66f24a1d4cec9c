/*
 * Gives a new Device creation and modification times of now, and keeps LastModifiedDate current on
 * every other reported property change, skipping its own name to avoid recursion.
 */
using System;

#pragma warning disable 1591 // disable missing XML comment warnings

namespace Lanbero.RobotManager.Server.Entities
{
    public partial class Device
    {
        public Device()
        {
            // Setting CreatedDate already restamps LastModifiedDate through the override below;
            // the next line stamps it again explicitly.
            CreatedDate = DateTime.Now;
            LastModifiedDate = DateTime.Now;
        }

        protected override void OnPropertyChanged(string property)
        {
            base.OnPropertyChanged(property);
            if (property != "LastModifiedDate")
            {
                LastModifiedDate = DateTime.Now;
            }
        }

        public override string  ToString()
        {
 	        return string.Format("Type: {0}  Description: {1}",
                            Type,
                            Description);
        }
    }
}
