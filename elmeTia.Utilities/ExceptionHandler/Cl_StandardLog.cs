/*
 * Handles an exception by showing its message to the user and then writing it to the Windows event
 * log under the given program name.
 */
using ExceptionHandler = elmeTia.Utilities.ExceptionHandler;
using System;

namespace elmeTia.Utilities.ExceptionHandler
{
    /// <summary>
    /// Podstawowa klasa do logowania wyjątków.
    /// </summary>
    public class Cl_StandardLog : ExceptionHandler.I_HandleException
    {
        #region zmienne
        protected Cl_EventLogHandler vrcLogHandler;
        protected Cl_SimpleMessageBoxHandler vrcMessageBoxHandler; 
        #endregion
        
        #region konstruktory
        public Cl_StandardLog(I_ProgramName vrpProgramName, Cl_ProgramMessages vrpProgramMessages)
        {
            vrcLogHandler = new Cl_EventLogHandler(vrpProgramName);
            vrcMessageBoxHandler = new Cl_SimpleMessageBoxHandler(vrpProgramMessages);
        }
        #endregion

        #region metody
        public void HandleException(Exception vrpException)
        {
            // The message box comes first, so the event-log entry is written only after it
            // returns, and an exception thrown by the message box prevents the log entry.
            vrcMessageBoxHandler.HandleException(vrpException);
            vrcLogHandler.HandleException(vrpException);
        }
        #endregion
    }
}
