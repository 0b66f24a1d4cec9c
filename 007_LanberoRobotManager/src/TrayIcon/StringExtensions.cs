/*
 * Turns DataContract XML text into a T by reading its UTF-8 bytes (the server's encoding) through
 * DataContractSerializer. One copy for the tray icon and the WebGUI (namespace Lanbero.RobotManager,
 * compiled into both).
 */
using System.Text;
using System.Runtime.Serialization;
using System.IO;

namespace Lanbero.RobotManager
{
    public static class StringExtensions
    {
        public static T DataContractDeserializeString<T>(this string theString)
        {
            var o = new DataContractSerializer(typeof(T));
            var buffer = Encoding.UTF8.GetBytes(theString);
            MemoryStream ms = new MemoryStream(buffer);

            return (T)o.ReadObject(ms);
        }
    }
}
