/*
 * Keeps LastModifiedDate current: any reported property change other than LastModifiedDate itself
 * restamps it with the local time, and skipping that name stops the restamp from recursing.
 */
using System;

namespace Lanbero.RobotManager.Server.Entities
{
    public partial class CoverFormat
    {
        protected override void OnPropertyChanged(string property)
        {
            base.OnPropertyChanged(property);
            if (property != "LastModifiedDate")
            {
                LastModifiedDate = DateTime.Now;
            }
        }

        public override string ToString()
        {
            return string.Format("Description: {0}  Path: {1}",
                            Description,
                            LabelFilePath);
        }
    }
}
