using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace Lanbero.RobotManager.Server.DataService
{
    public static class Extensions
    {
        #region Serialization

        public static string DataContractSerialize<T>(this T objectToSerialize)
        {
            //Create a stream to serialize the object to.  
            DataContractSerializer serializer = new DataContractSerializer(typeof(T));

            MemoryStream memoryStream = new MemoryStream();

            // Serializer the object to the stream.  
            serializer.WriteObject(memoryStream, objectToSerialize);

            return Encoding.UTF8.GetString(memoryStream.ToArray());
        }

        #endregion
    }
}
