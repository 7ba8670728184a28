/*
 * Exception type for a system user object that has not been initialized. The parameterless
 * constructor supplies a fixed default message, the others pass the message and inner exception to
 * Exception, and the protected constructor restores the exception during serialization.
 */
using System;
using System.Runtime.Serialization;

namespace elmeTia.Utilities.User.Utilities
{
    public class Cl_SystemUserNotInitializedException : Exception
    {
        public Cl_SystemUserNotInitializedException()
            : base("Nie zainicjalizowano obiektu użytkownika systemowego")
        { }

        public Cl_SystemUserNotInitializedException(String vrpMessage)
            : base(vrpMessage)
        { }

        public Cl_SystemUserNotInitializedException(String vrpMessage, Exception vrpInnerException)
            : base(vrpMessage, vrpInnerException)
        { }

        protected Cl_SystemUserNotInitializedException(SerializationInfo vrpInfo, StreamingContext vrpContext)
            : base(vrpInfo, vrpContext)
        { }
    }
}
