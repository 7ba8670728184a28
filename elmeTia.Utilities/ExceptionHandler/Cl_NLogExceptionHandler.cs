/*
 * Sends an exception to an NLog logger, first passing it to an optional child handler so that
 * handlers can be chained.
 */
using System;
using NLog;
using ExceptionHandler = elmeTia.Utilities.ExceptionHandler;

namespace elmeTia.Utilities.ExceptionHandler
{
    /// <summary>
    /// Logger używający biblioteki NLog server.
    /// </summary>
    public class Cl_NLogExceptionHandler : I_HandleException 
    {
        #region zmienne
        private readonly I_HandleException vrcChildExceptionHandler;
        private readonly Logger vrcLogger = LogManager.GetCurrentClassLogger();
        #endregion

        #region konstruktory
        public Cl_NLogExceptionHandler()
        {
            vrcChildExceptionHandler = null;
        }

        public Cl_NLogExceptionHandler(I_HandleException vrpChildExceptionHandler)
        {
            vrcChildExceptionHandler = vrpChildExceptionHandler;
        }
        #endregion

        #region metody
        public void HandleException(Exception vrpException)
        {
            // The child runs before NLog logs, so an exception thrown by the child stops NLog from
            // logging.
            if (vrcChildExceptionHandler != null)
            {
                vrcChildExceptionHandler.HandleException(vrpException);
            }

            // InvalidOperationException is logged as a warning and anything else as an error, both
            // with an empty message and the exception attached.
            if(vrpException is InvalidOperationException)
                vrcLogger.WarnException(String.Empty, vrpException);
            else
                vrcLogger.ErrorException(String.Empty, vrpException);

        }
        #endregion
    }
}
