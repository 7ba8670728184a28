/*
 * Gives lazy, replaceable access to a shared Cl_StandardLog. The log is built on first read from a
 * new Cl_ProgramName and the shared Cl_Message.Messages object.
 */
using elmeTia.Utilities.ExceptionHandler;
using elmeTia.Utilities.Utilities;

namespace elmeTia.Utilities
{
    class Cl_Log
    {
        static Cl_StandardLog vrcLog;

        public static Cl_StandardLog Log
        {
            get
            {
                if(vrcLog == null)
                {
                    vrcLog = new Cl_StandardLog(new Cl_ProgramName(), Cl_Message.Messages);
                }

                return vrcLog;
            }
            set
            {
                vrcLog = value;
            }
        }
    }
}
