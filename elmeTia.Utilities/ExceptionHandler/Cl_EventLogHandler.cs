/*
 * Writes an exception's full text to the Windows event log with the program's name as source, as a
 * warning for InvalidOperationException and as an error otherwise. Before writing, it makes sure
 * the source is registered to a log named after the shortened program name, and re-registers it if
 * it points elsewhere. Any failure along the way is itself written once through a plain EventLog
 * with the same source, and a failure of that second write is swallowed.
 */
using System;
using System.Diagnostics;
using ExceptionHandler = elmeTia.Utilities.ExceptionHandler;

namespace elmeTia.Utilities.ExceptionHandler
{
    /// <summary>
    /// Klasa zapisywanie do logu Windowsa.
    /// </summary>
    public class Cl_EventLogHandler : ExceptionHandler.I_HandleException
    {
        #region zmienne
        private I_ProgramName vrcProgramName;
        private Cl_ExceptionHelper vrcExceptionHelper = new Cl_ExceptionHelper();
        #endregion

        #region konstruktory
        public Cl_EventLogHandler(I_ProgramName vrpProgramName)
        {
            vrcProgramName = vrpProgramName;
        }
        #endregion

        #region metody
        public void HandleException(Exception vrpException)
        {
            try
            {
                if (CheckSourceExists(vrcProgramName.ProgramName, GetShortProgramName()))
                {
                    EventLog.WriteEntry(vrcProgramName.ProgramName, vrcExceptionHelper.GetStringFromException(vrpException), vrpException is InvalidOperationException ? EventLogEntryType.Warning : EventLogEntryType.Error);
                }
            }
            catch (Exception vrlEx)
            {
                try
                {
                    using (EventLog vrlEventLog = new EventLog())
                    {
                        vrlEventLog.Source = vrcProgramName.ProgramName;
                        vrlEventLog.WriteEntry(vrlEx.Message);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// When creating the source throws ArgumentException, the call retries with the log name
        /// prefixed by a dot, adding one more dot per failed attempt; the informational entry is
        /// written only for a log name without a leading dot.
        /// </summary>
        private bool CheckSourceExists(string vrpSource, string vrpProgramName)
        {
            if(EventLog.SourceExists(vrpSource))
            {
                using(EventLog vrlEventLog = new EventLog() { Source = vrpSource })
                {
                    if(vrlEventLog.Log != vrpProgramName)
                        EventLog.DeleteEventSource(vrpSource);
                }
            }
            
            if (!EventLog.SourceExists(vrpSource))
            {
                try
                {
                    EventLog.CreateEventSource(vrpSource, vrpProgramName);
                    if(!vrpProgramName.StartsWith("."))
                        EventLog.WriteEntry(vrpSource, String.Format("Event Log Created '{0}'/'{1}'",vrcProgramName.ProgramName, vrpSource), EventLogEntryType.Information);
                }
                catch (ArgumentException)
                {
                    return CheckSourceExists(vrpSource, "." + vrpProgramName);
                }
            }
            return EventLog.SourceExists(vrpSource);
        }

        private string GetShortProgramName()
        {
            string vrlShortProgramName = vrcProgramName.ProgramName;
            // Strips a recognized prefix by keeping the trimmed text after the first hyphen at or
            // beyond index 9, so either prefix followed by 'Faktury' leaves 'Faktury'.
            if (vrlShortProgramName.StartsWith("inDodatki NAV - ") || vrlShortProgramName.StartsWith("inDodatki - "))
            {
                vrlShortProgramName = vrlShortProgramName.Substring(vrlShortProgramName.IndexOf("-", 9) + 1).Trim();
            }
            return vrlShortProgramName;
        }
        #endregion
    }
}
