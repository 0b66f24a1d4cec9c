/*
 * Holds the earliest DateTime used for SQL values, computed once at type initialization from
 * SqlDateTime.MinValue, whose range begins centuries after DateTime.MinValue.
 */
using System;
using System.Data.SqlTypes;

namespace Lanbero.RobotManager.WebGUI.DataServiceProxy
{
    //http://stackoverflow.com/questions/2046599/why-is-sqldatetime-min-value-different-than-system-datetime-min-value
    public static class SQLDateTimeValues
    {
        public static DateTime MinValue;

        static SQLDateTimeValues()
        {
            //From: http://www.dotnet247.com/247reference/msgs/9/48016.aspx
            //The SqlDateTime structure extends only to Jan 1 1753, to match
            //the SQL 2000 DateTime structure.  This is less than the .NET 
            //limit of Jan 1 0001

            SqlDateTime minSQLValue = SqlDateTime.MinValue;
            // Value gives a DateTime at midnight of that first day, and adding twelve hours stores
            // midday of that day instead.
            MinValue = minSQLValue.Value.AddHours(12);
        }
    }
}
