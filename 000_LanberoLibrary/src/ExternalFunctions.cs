/*
 * Windows functions the programs call directly: ShellExecute opens a file with the program the
 * shell associates with it (show command 5 = SW_SHOW).
 */
using System;
using System.Runtime.InteropServices;

namespace Lanbero.Library
{
    public static class ExternalFunctions
    {
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr ShellExecute(int hwnd, string operation, string file, string parameters, string directory, int showCommand);
    }
}
