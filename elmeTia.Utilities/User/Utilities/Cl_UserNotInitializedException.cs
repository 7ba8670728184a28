/*
 * Exception type for a user object that has not been initialized. It is built like the system-user
 * variant: a fixed default message, message and inner-exception constructors, and a protected
 * constructor used to restore the exception during serialization.
 */
using System;
using System.Runtime.Serialization;

namespace elmeTia.Utilities.User.Utilities
{
    public class Cl_UserNotInitializedException : Exception
    {
        public Cl_UserNotInitializedException()
            : base("Nie zainicjalizowano obiektu użytkownika")
        { }

        public Cl_UserNotInitializedException(String vrpMessage)
            : base(vrpMessage)
        { }

        public Cl_UserNotInitializedException(String vrpMessage, Exception vrpInnerException)
            : base(vrpMessage, vrpInnerException)
        { }

        protected Cl_UserNotInitializedException(SerializationInfo vrpInfo, StreamingContext vrpContext)
            : base(vrpInfo,vrpContext)
        { }
    }
}
