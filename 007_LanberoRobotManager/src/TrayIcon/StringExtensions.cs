/*
 * Turns DataContract XML text into a T by reading its ASCII bytes through DataContractSerializer.
 */
using System.Text;
using System.Runtime.Serialization;
using System.IO;

namespace Lanbero.RobotManager.TrayIcon
{
    public static class StringExtensions
    {
        public static T DataContractDeserializeString<T>(this string theString)
        {
            var o = new DataContractSerializer(typeof(T));
            // Encoding.ASCII replaces any non-ASCII character with '?' before the XML is parsed.
            var buffer = Encoding.ASCII.GetBytes(theString);
            MemoryStream ms = new MemoryStream(buffer);

            return (T)o.ReadObject(ms);
        }
    }
}
