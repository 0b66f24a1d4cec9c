/*
 * Maps Environment.OSVersion to OSVersionEnum by testing the platform and the major/minor version
 * in order, returning the first match.
 */
using System;

namespace Lanbero.RobotManager.TrayIcon.Code
{
    public static class OSDetection
    {
        public static OSVersionEnum OSVersion
        {
            get
            {
                OperatingSystem os = Environment.OSVersion;
                // Win32Windows splits on the minor number: 4.0 gives Win95, 4.10 gives Win98
                // (minor 1 to 89), and 4.90 gives WinME.
                if (os.Platform == PlatformID.Win32Windows &&
                    os.Version.Major >= 4 &&
                    os.Version.Minor == 0)
                    return OSVersionEnum.Win95;

                if (os.Platform == PlatformID.Win32Windows &&
                    os.Version.Major >= 4 &&
                    os.Version.Minor > 0 && os.Version.Minor < 90)
                    return OSVersionEnum.Win98;

                if (os.Platform == PlatformID.Win32Windows &&
                    os.Version.Major >= 4 &&
                    os.Version.Minor >= 90)
                    return OSVersionEnum.WinME;

                // Any NT version with major 4 or lower, such as 3.51, counts as WinNT4.
                if (os.Platform == PlatformID.Win32NT &&
                    os.Version.Major <= 4)
                    return OSVersionEnum.WinNT4;

                // NT 5.0, 5.1 and 5.2 map to Win2000, WinXP and Win2003.
                if (os.Platform == PlatformID.Win32NT &&
                    os.Version.Major == 5 &&
                    os.Version.Minor == 0)
                    return OSVersionEnum.Win2000;

                if (os.Platform == PlatformID.Win32NT &&
                    os.Version.Major == 5 &&
                    os.Version.Minor == 1)
                    return OSVersionEnum.WinXP;

                if (os.Platform == PlatformID.Win32NT &&
                    os.Version.Major == 5 &&
                    os.Version.Minor == 2)
                    return OSVersionEnum.Win2003;

                // NT 6.0 is WinVista and 6.1 is Win7.
                if (os.Platform == PlatformID.Win32NT &&
                    os.Version.Major == 6 &&
                    os.Version.Minor == 0)
                    return OSVersionEnum.WinVista;

                if (os.Platform == PlatformID.Win32NT &&
                    os.Version.Major == 6 &&
                    os.Version.Minor == 1)
                    return OSVersionEnum.Win7;

                // Everything else, such as NT 6.2 or 10.0 or a non-Windows platform, is Unknown.
                return OSVersionEnum.Unknown;
            }
        }
    }
}
