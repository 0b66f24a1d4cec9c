/*
 * Event data that hands one selected AE title view model to handlers; the title is set at
 * construction and cannot be replaced afterwards.
 */
using System;
using Lanbero.RobotDevice;
using Lanbero.Library;

#region NAMESPACE RobotManager.ViewModels

namespace Lanbero.RobotManager.WebGUI.ViewModels
{
    public class AETitleEventArgs : EventArgs
    {
        public AETitleEventArgs(AETitleViewModel aeTitle)
        {
            AETitle = aeTitle;
        }
        public AETitleViewModel AETitle { get; private set; }
    }
}

#endregion
