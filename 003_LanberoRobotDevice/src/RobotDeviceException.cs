/*
 * Declares an exception type that adds no state or behaviour of its own. Each of its four
 * constructors passes its arguments unchanged to the matching Exception base constructor, so the
 * message, the inner cause and any serialized data are all held and restored by Exception itself.
 */
namespace Lanbero.RobotDevice
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Because this type derives from Exception, a catch clause for Exception also catches it, so a
    /// handler for this type must come before any general Exception handler. The constructor taking
    /// SerializationInfo and StreamingContext hands both to the base, which rebuilds the message
    /// and inner exception from that data.
    /// </summary>
    public class RobotDeviceException : Exception
    {
        // Constructors 
        public RobotDeviceException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the RobotDeviceException class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public RobotDeviceException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the RobotDeviceException class with serialized data.
        /// </summary>
        /// <param name="info">The SerializationInfo that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The StreamingContext that contains contextual information about the source or destination.</param>
        protected RobotDeviceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the RobotDeviceException class with a specified error message 
        /// and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception. If the innerException parameter is not a null reference (Nothing in Visual Basic), the current exception is raised in a catch block that handles the inner exception.</param>
        public RobotDeviceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
