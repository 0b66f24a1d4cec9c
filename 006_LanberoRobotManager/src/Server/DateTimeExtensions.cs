/*
 * Formats dates with the configured short-date format. Two placeholder dates and a null value
 * become an empty string. The nullable overload delegates to the non-nullable one.
 */
using System;

namespace Lanbero.RobotManager.Server
{
    public static class DateTimeExtensions
    {
        public static string ToRobotManagerShortDate(this DateTime extendy)
        {
            // Equals compares the full value including time. So 1899-12-30 at midnight gives an
            // empty string, while 1899-12-30 08:00 is formatted normally.
            var zeroDate0 = new DateTime(1899, 12, 30);
            var zeroDate1 = new DateTime(1899, 12, 31);

            if (extendy.Equals(zeroDate0) || extendy.Equals(zeroDate1))
            {
                return string.Empty;
            }
            
            return extendy.ToString(Properties.Settings.Default.ShortDateFormat);
        }

        public static string ToRobotManagerShortDate(this DateTime? extendy)
        {
            if (extendy.HasValue)
            {
                return extendy.Value.ToRobotManagerShortDate();
            }

            return string.Empty;
        }
    }
}
