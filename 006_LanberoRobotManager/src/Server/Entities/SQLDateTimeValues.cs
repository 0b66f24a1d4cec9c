/*
 * Provides SQL Server's minimum datetime plus twelve hours as a shared DateTime, set once by the
 * static constructor.
 */
using System;
using System.Data.SqlTypes;

namespace Lanbero.RobotManager.Server.Entities
{
    public static class SQLDateTimeValues
    {
        public static DateTime MinValue;

        static SQLDateTimeValues()
        {
            SqlDateTime sddMinValue = SqlDateTime.MinValue;
            MinValue = sddMinValue.Value.AddHours(12);
        }
    }
}
