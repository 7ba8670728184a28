/*
 * Flattens an exception and its chain of inner exceptions into one string for the log handlers.
 */
using System;
using System.Text;
using ExceptionHandler = elmeTia.Utilities.ExceptionHandler;

namespace elmeTia.Utilities.ExceptionHandler
{
    /// <summary>
    /// Pomocnicza klasa z zwracaniem wyjątków.
    /// </summary>
    public class Cl_ExceptionHelper
    {
        #region metody
        private void GetInnerExceptionString(Exception vrpEx, StringBuilder vrpSb)
        {
            if (vrpEx.InnerException != null)
            {
                vrpSb.Append(Environment.NewLine).Append(Environment.NewLine);
                GetException(vrpEx.InnerException, vrpSb);
                GetInnerExceptionString(vrpEx.InnerException, vrpSb);
            }
        }

        private void GetException(Exception vrpEx, StringBuilder vrpSb)
        {
            vrpSb.Append(vrpEx.Message + ":" + Environment.NewLine + vrpEx.StackTrace);
        }

        /// <summary>
        /// The outer exception comes first as its message, a colon, a line break and its stack
        /// trace; each inner exception follows after a blank line in the same form, walking
        /// InnerException until it is null.
        /// </summary>
        public string GetStringFromException(Exception vrpException)
        {
            StringBuilder vrlSb = new StringBuilder();
            GetException(vrpException, vrlSb);
            GetInnerExceptionString(vrpException, vrlSb);
            return vrlSb.ToString();
        }
        #endregion
    }
}
