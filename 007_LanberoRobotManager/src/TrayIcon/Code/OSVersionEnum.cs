using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Lanbero.RobotManager.TrayIcon.Code {
    /// <summary>
    /// Defines a set of OS Version constants against which 
    /// this application can be tested.
    /// </summary>
    public enum OSVersionEnum {
        Unknown,
        Win95,
        Win98,
        WinME,
        WinNT4,
        Win2000,
        WinXP,
        Win2003,
        WinVista,
        Win7
    }
}
